/*
 * Serves the host program's patient requests for notifications. The batch methods take a list of
 * identification or creation requests and return one response per request, carrying that request's
 * id. The XML entry points wrap them: they deserialize a request list and serialize the responses
 * with XmlSerializer. Identification resolves a tax code to a patient id, loads the patient and
 * copies its data into the response. The connected user's patient codes, read through millepat,
 * also drive the clearing of the authorization registers, and the remaining methods build text or
 * XML extracts about a patient.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using Beans;
using Beans.Interface;
using Beans.Notifiche;

namespace DAO.Sylenor
{
    /// <summary>
    /// Identificazione e caricamento dei pazienti per le notifiche, fatti con le chiamate al programma ospite
    /// e coi metodi già presenti.
    /// </summary>
    public partial class Sylenor
    {
        /// <summary>
        /// Processes the requests in order. A tax code that resolves to no id yields a response
        /// with only id and errore set.
        /// </summary>
        public List<PazienteIdentificaPazientiResponse> IdentificaPazienti(List<PazienteIdentificaPazientiRequest> request)
        {
            List<PazienteIdentificaPazientiResponse> risposte = new List<PazienteIdentificaPazientiResponse>();
            foreach (PazienteIdentificaPazientiRequest richiesta in request)
            {
                PazienteIdentificaPazientiResponse risposta = new PazienteIdentificaPazientiResponse { id = richiesta.id };
                IdMwPatient idPaziente = IdMwPatient.GetIdMw(GetIdPazienteByCodiceFiscale(richiesta.codice_fiscale));
                // A null id and an id with an empty IdStr both count as not found.
                if (idPaziente == null || string.IsNullOrEmpty(idPaziente.IdStr))
                {
                    risposta.errore = "PAZIENTE_NON_TROVATO";
                    risposte.Add(risposta);
                    continue;
                }
                Paziente paziente = GetPaziente(idPaziente);
                risposta.idmw = idPaziente.IdStr;
                // Without a fonte no private identifier is fetched, so trovatoviaidentificativo
                // below is always false.
                risposta.identificativo = string.IsNullOrEmpty(richiesta.fonte) ? string.Empty : GetIdPrivatoMedTrackPaziente(richiesta.fonte, idPaziente.IdEsa);
                // The bool is sent as the text "true" or "false". It is true only when a non-empty
                // private identifier equals the one found.
                risposta.trovatoviaidentificativo = (!string.IsNullOrEmpty(richiesta.identificativo_privato) && richiesta.identificativo_privato == risposta.identificativo).ToString().ToLower();
                risposta.codice_fiscale = paziente.CodiceFiscale;
                risposta.codice_sanitario = paziente.CodiceTesseraSanitaria;
                risposta.cognome = paziente.Cognome;
                risposta.nome = paziente.Nome;
                risposta.data_nascita = paziente.DataNascita.HasValue ? paziente.DataNascita.Value.ToString("yyyy-MM-dd") : string.Empty;
                // Any Sesso other than Maschio is reported as F.
                risposta.sesso = paziente.Sesso == Sesso.Maschio ? "M" : "F";
                risposta.usermmg = paziente.CodiceRegionaleTitolare;
                risposta.errore = string.Empty;
                risposte.Add(risposta);
            }
            return risposte;
        }

        /// <summary>
        /// Returns the idmw of the first identified patient in request order, or empty when none
        /// matches. The whole batch is still processed before the first match is picked.
        /// </summary>
        public string IdentificaPaziente(List<PazienteIdentificaPazientiRequest> request)
        {
            foreach (PazienteIdentificaPazientiResponse risposta in IdentificaPazienti(request))
                if (!string.IsNullOrEmpty(risposta.idmw))
                    return risposta.idmw;
            return string.Empty;
        }

        /// <summary>
        /// I codici dei pazienti del titolare connesso, separati da "|"
        /// </summary>
        public string ElencoCodiciPazienti()
        {
            // Filters paziente on the connected user's IdEsa as titolare and reads only the
            // id_paziente_mw column.
            DataTable pazienti = millepat.LeggiDataTable("paziente", "codice=%|titolare=" + user.IdMw.IdEsa, new string[] { "id_paziente_mw" });
            List<string> codici = new List<string>();
            foreach (DataRow riga in pazienti.Rows)
                codici.Add(riga["id_paziente_mw"] as string);
            return string.Join("|", codici);
        }

        /// <summary>
        /// Creates one new patient per request, with no check here for an existing tax code. Each
        /// response pairs the request id with the result of CreaPaziente.
        /// </summary>
        public List<PazienteAggiungiPazientiResponse> AggiungiPazienti(List<PazienteAggiungiPazientiRequest> request)
        {
            List<PazienteAggiungiPazientiResponse> risposte = new List<PazienteAggiungiPazientiResponse>();
            foreach (PazienteAggiungiPazientiRequest richiesta in request)
            {
                Paziente paziente = new Paziente();
                paziente.Cognome = richiesta.cognome;
                paziente.Nome = richiesta.nome;
                // Only exactly "M" gives Maschio; lowercase, empty or any other text gives
                // Femmina.
                paziente.Sesso = richiesta.sesso == "M" ? Sesso.Maschio : Sesso.Femmina;
                // A null date, or one not in yyyy-MM-dd, throws and aborts the batch: patients
                // already created for earlier requests stay, but their responses are lost.
                paziente.DataNascita = DateTime.ParseExact(richiesta.dnascita, "yyyy-MM-dd", null);
                paziente.CodiceFiscale = richiesta.codice_fiscale;
                paziente.CodiceTesseraSanitaria = richiesta.codice_sanitario;
                paziente.IsSSN = true;
                // An empty or null useridtitolare falls back to the connected user's IdEsa.
                string titolare = string.IsNullOrEmpty(richiesta.useridtitolare) ? user.IdMw.IdEsa : richiesta.useridtitolare;
                risposte.Add(new PazienteAggiungiPazientiResponse { id = richiesta.id, codicemw = CreaPaziente(titolare, paziente) });
            }
            return risposte;
        }

        /// <summary>
        /// Toglie tutti i pazienti del titolare connesso dai registri delle autorizzazioni (registro vuoto: tutti)
        /// </summary>
        public void AzzeraRegistroAutorizzazioni()
        {
            // RemoveEmptyEntries skips the empty slots left by null codes.
            foreach (string codice in ElencoCodiciPazienti().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries))
                RimuoviDaRegistro(true, new IdMwPatient(codice), string.Empty);
        }

        /// <summary>
        /// Gli elementi con il tag dato nell'XML dell'integrazione generato per il paziente corrente
        /// </summary>
        public string GetMillexmlListaElementi(string integrazione, string tag)
        {
            XmlDocument xml = new XmlDocument();
            xml.LoadXml(millepat.GeneraXmlString(integrazione, ""));
            StringBuilder elementi = new StringBuilder();
            // Matches elements at any depth in document order, so an element nested inside another
            // match is emitted twice: once inside its ancestor and again on its own. The result
            // has no single root.
            foreach (XmlNode nodo in xml.GetElementsByTagName(tag))
                elementi.Append(nodo.OuterXml);
            return elementi.ToString();
        }

        /// <summary>
        /// Crea i pazienti della richiesta XML (lista di PazienteAggiungiPazientiRequest) e risponde in XML
        /// </summary>
        public string ScriviPazienti(string xmlrequest)
        {
            // Invalid XML or an unexpected root element makes XmlSerializer throw
            // InvalidOperationException before any patient is created.
            return Serializza(AggiungiPazienti(Deserializza<List<PazienteAggiungiPazientiRequest>>(xmlrequest)));
        }

        /// <summary>
        /// Identifica i pazienti della richiesta XML (lista di PazienteIdentificaPazientiRequest) e risponde in XML
        /// </summary>
        public string CaricaListaPazienti(string xmlrequest)
        {
            return Serializza(IdentificaPazienti(Deserializza<List<PazienteIdentificaPazientiRequest>>(xmlrequest)));
        }

        /// <summary>
        /// Nominativo, nascita, codice fiscale, problemi aperti, allergie e terapie continuative del paziente
        /// </summary>
        public string GetInfoEssenziali(IIdUser idPaziente)
        {
            Paziente paziente = GetPaziente(idPaziente);
            StringBuilder info = new StringBuilder();
            // A missing birth date leaves two spaces before the tax code.
            info.AppendLine(paziente.Cognome + " " + paziente.Nome + " " + (paziente.DataNascita.HasValue ? paziente.DataNascita.Value.ToString("dd/MM/yyyy") : "") + " " + paziente.CodiceFiscale);
            foreach (Problema problema in GetListaProblemiAperti(idPaziente))
                info.AppendLine("Problema: " + problema.Descrizione);
            foreach (Allergia allergia in GetListaAllergie(idPaziente, false))
                info.AppendLine("Allergia: " + (string.IsNullOrEmpty(allergia.Nome) ? allergia.Descrizione : allergia.Nome));
            foreach (Terapia terapia in GetTerapiePaziente(idPaziente, true))
                info.AppendLine("Terapia: " + terapia.Nome);
            return info.ToString();
        }

        private static T Deserializza<T>(string xml)
        {
            using (StringReader reader = new StringReader(xml))
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
        }

        private static string Serializza<T>(T valore)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(typeof(T)).Serialize(writer, valore);
                // A StringWriter reports UTF-16, so the XML declaration says utf-16 whatever
                // encoding the caller later uses.
                return writer.ToString();
            }
        }
    }
}
