/*
 * A client uses this contract to connect to Sylenor with credentials or an IUser and optional
 * DBConnectionParams, then read and write patient, prescription, exam, therapy, measurement and
 * option data. Most operations come in pairs: one takes an IIdUser, and a string-id twin is marked
 * [Obsolete] and names its replacement. Some members work on a patient kept by the implementation
 * between calls rather than on one passed in, namely SelectSingle, LeggiAttributo, the
 * GetUltimoPazienteSelezionato methods and SetCurrentPatient. The obsolete notes record the aim of
 * always passing the patient instead. Raw query members return rows as lists of strings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Elvetia.Queue.Consumer;
using Elvetia.Sylenor.Contract;
using Beans;
using Beans.Interface;
using Utility;

namespace Elvetia.Sylenor.Contract {

    public interface ISylenor {

        /// <summary>
        /// backEnd defaults to null, so callers may pass only the caller software, application id
        /// and credentials.
        /// </summary>
        void Connetti(string swChiamante, string idApplicazione, string username, string password, DBConnectionParams backEnd = null);

        /// <summary>
        /// Unlike the credential overload, backEnd has no default here and must be passed, even if
        /// null.
        /// </summary>
        void Connetti(string swChiamante, string idApplicazione, IUser user, DBConnectionParams backEnd);

        void Disconnetti();

        /// <summary>
        /// This property is read-only, so the connected user comes from Connetti and callers cannot
        /// set it.
        /// </summary>
        IUser User { get; }

        string UltimoUtente { get; }

        /// <summary>
        /// Url, ConnectedMode and MillenetActive have setters, so callers can change them after
        /// construction.
        /// </summary>
        string Url { get; set; }

        bool ConnectedMode { get; set; }

        bool MillenetActive { get; set; }

        /// <summary>
        /// Maps string keys to queue parameters from Elvetia.Queue.Consumer; the whole dictionary
        /// can be replaced through the setter.
        /// </summary>
        Dictionary<string, Queue.Consumer.QueueParameter> Dparameters { get; set; }

        /// <summary>
        /// In un futuro il paziente dovrà sempre essere passato all'interno dei metodi, per evitare il mantenimento dello stato da parte di Sylenor.cs
        /// </summary>
        [Obsolete("In un futuro il paziente dovrà sempre essere passato all'interno dei metodi, per evitare il mantenimento dello stato da parte di Sylenor.cs")]
        void SelectSingle(IIdUser idPaziente);

        /// <summary>
        /// This is the counterpart of SelectSingle(IIdUser) that carries no [Obsolete] mark.
        /// </summary>
        void SelectSingleLight(IIdUser idPaziente);

        /// <summary>
        /// The replacement this note names, SelectSingle(IIdUser), is itself marked obsolete.
        /// </summary>
        [Obsolete("Usare SelectSingle(IIdUser)")]
        void SelectSingle(string idPaziente);

        /// <summary>
        /// In futuro, dismettendo la SlelectSingle, si dovrà avere un metodo LeggiAttributo(IIdUser, String). 
        /// Meglio ancora sarebbe non usare affatto il metodo, ma averne uno che ritorni tutti gli attributi del 
        /// paziente, o almeno un subSet significativo.
        /// </summary>
        [Obsolete("In futuro, dismettendo la SlelectSingle, si dovrà avere un metodo LeggiAttributo(IIdUser, String). Meglio ancora sarebbe non usare affatto il metodo, ma averne uno che ritorni tutti gli attributi del paziente, o almeno un subSet significativo.")]
        string LeggiAttributo(string attributo);

        /// <summary>
        /// Marked "Non Usare"; it takes a dataset name, a filter string and the attribute names to
        /// read, and returns a DataTable.
        /// </summary>
        [Obsolete("Non Usare")]
        DataTable LeggiDataTable(string dataset, string filtro, string[] arrayAttributi);

        string CreaPaziente(string user_id, Paziente paziente);

        void AggiuntiUtenteinUt_Story(string user_id, string nome_utente);

        /// <summary>
        /// This overload has no includiRevocati or includiDeceduti flags; the values used for them
        /// are left to the implementation.
        /// </summary>
        List<Paziente> GetListaPazienti(string cognome, string nome, int maxRows);

        List<Paziente> GetListaPazienti(string cognome, string nome, bool includiRevocati, bool includiDeceduti, int maxRows);

        /// <summary>
        /// Takes an IdMwUser in addition, so the search is tied to one user.
        /// </summary>
        List<Paziente> GetListaPazientiPropri(string cognome, string nome, int maxRows, IdMwUser userIdMw);

        Paziente GetPaziente(IIdUser id);

        [Obsolete("Usare GetPaziente(IIdUser)")]
        Paziente GetPaziente(string id);

        /// <summary>
        /// Unlike most patient operations, this has only a string-id form, with the quantity as an
        /// int and a rowid string.
        /// </summary>
        string RiprescriviTerapia(string descrizione, string minsan, string idprescrizione, string idPaziente, int qta, string rowid);

        PazienteMW GetPazienteExtended(IIdUser id);

        [Obsolete("Usare GetPazienteExtended(IIdUser)")]
        PazienteMW GetPazienteExtended(string id);

        /// <summary>
        /// A professional can be looked up either by IdMwUser or by fiscal code; the next method
        /// gives only the IdMwUser for a fiscal code.
        /// </summary>
        User GetProfessionista(IdMwUser idMw);

        User GetProfessionistaByCf(string cfProfessionista);

        IdMwUser GetIdMwProfessionistaByCodiceFiscale(string cfProfessionista);

        /// <summary>
        /// Meglio usare GetPaziente
        /// </summary>
        [Obsolete("Meglio usare GetPaziente")]
        string GetIdTitolareFromIdPaziente(IIdUser idPaziente);

        [Obsolete("Usare GetIdTitolareFromIdPaziente(IIdUser)")]
        string GetIdTitolareFromIdPaziente(string idPaziente);

        string RefreshOpzioni();

        List<Nosologico> GetNosologici(string filtro);

        List<SOVP> GetSOVP(IIdUser idPaziente, string codiceProblema, IIdUser idMedico);

        [Obsolete("Usare GetIdTitolareFromIdPaziente(IIdUser, string, IIdUser)")]
        List<SOVP> GetSOVP(string idPaziente, string codiceProblema, string idMedico);

        List<Nosologico> GetProblemiPaziente(IIdUser idPaziente);

        [Obsolete("Usare GetProblemiPaziente(IIdUser)")]
        List<Nosologico> GetProblemiPaziente(string idPaziente);

        List<PianoTerapeutico> GetPianiTerapeutici(IIdUser idPaziente);

        [Obsolete("Usare GetPianiTerapeutici(IIdUser)")]
        List<PianoTerapeutico> GetPianiTerapeutici(string idPaziente);

        /// <summary>
        /// Option values are always strings, selected by a TipoOpzione and a name; SetOpzione
        /// writes with the same pair.
        /// </summary>
        string GetOpzione(TipoOpzione tipo, string nome);

        string GetOpzionePerAssociante(string codiceFiscaleUtente, string nome);

        void SetOpzione(TipoOpzione tipo, string nome, string valore);

        void InserisciIupNre(IIdUser idPaziente, string idImpegnativa, string iup, string nre);

        [Obsolete("Usare InserisciIupNre(IIdUser, string, string, string)")]
        void InserisciIupNre(string idPaziente, string idImpegnativa, string iup, string nre);

        List<Comune> GetComuni(string nome);

        /// <summary>
        /// The single-code version takes one codicefiscale, while GetListaProgettiAttivi takes
        /// several codes packed in one string.
        /// </summary>
        List<String> GetListaProgetti(string codicefiscale);

        List<String> GetListaProgettiAttivi(string elencoCodiciFiscali);

        string GetInfoProgettoWrap(string nomeprogetto, string nomeattributo);

        List<User> GetListaUtenti();

        List<Figura> GetListaFigure();

        /// <summary>
        /// Returns the last selected patient; the Light variant at 236 returns the same type.
        /// </summary>
        Paziente GetUltimoPazienteSelezionato();

        string GetIdMacchinaDaCambiatoPaziente();

        Paziente GetUltimoPazienteSelezionatoLight();

        /// <summary>
        /// ITransCod extends IDisposable, so the caller should dispose the returned object, for
        /// example with a using block.
        /// </summary>
        ITransCod GetTransCod(string transcodFile);

        void SalvaEsenzione(Esenzione currEse);

        /// <summary>
        /// These three fiscal-code lookups return strings, an id or a name, not a Paziente.
        /// </summary>
        [Obsolete("Sarebbe più opportuno avere una GetPazienteByCodiceFiscale")]
        string GetIdPazienteByCodiceFiscale(string codiceFiscale);

        [Obsolete("Sarebbe più opportuno avere una GetPazienteByCodiceFiscale")]
        string GetNominativoPazienteByCodiceFiscale(string codiceFiscale);

        [Obsolete("Sarebbe più opportuno avere una GetPazienteByCodiceFiscale")]
        string GetNominativoPazienteLikeCodiceFiscale(string codiceFiscale);

        /// <summary>
        /// The ById pair is keyed by idRicetta, while SalvaCommentoImpegnativa below is keyed by
        /// idImpegnativa.
        /// </summary>
        string GetCommentoImpegnativaById(IIdUser idPaziente, string idRicetta);

        [Obsolete("Usare GetCommentoImpegnativaById(IIdUser, string)")]
        string GetCommentoImpegnativaById(string idPaziente, string idRicetta);

        void SalvaCommentoImpegnativaById(IIdUser idPaziente, string idRicetta, string commento);

        [Obsolete("Usare SalvaCommentoImpegnativaById(IIdUser, string, string)")]
        void SalvaCommentoImpegnativaById(string idPaziente, string idRicetta, string commento);

        void SalvaCommentoImpegnativa(IIdUser idPaziente, string idImpegnativa, string commento);

        [Obsolete("Usare SalvaCommentoImpegnativa(IIdUser, string, string)")]
        void SalvaCommentoImpegnativa(string idPaziente, string idImpegnativa, string commento);

        void DisattivaPPIP(IIdUser idPaziente, string idPrestazione, string commento);

        [Obsolete("Usare DisattivaPPIP(IIdUser, string, string)")]
        void DisattivaPPIP(string idPaziente, string idPrestazione, string commento);

        /// <summary>
        /// dataRegistrazione is required, while dataInizio and ggPrognosi are nullable; files is a
        /// single string, not a list.
        /// </summary>
        void InserisciCertificatoConAllegato(IIdUser idPaziente, string titolo, string codice,
            string testo, string files, DateTime dataRegistrazione, DateTime? dataInizio, int? ggPrognosi, string codiceDiagnosi);

        [Obsolete("Usare InserisciCertificatoConAllegato(IIdUser, string, string, string, string, DateTime, DateTime?, int?, string)")]
        void InserisciCertificatoConAllegato(string idPaziente, string titolo, string codice,
            string testo, string files, DateTime dataRegistrazione, DateTime? dataInizio, int? ggPrognosi, string codiceDiagnosi);

        /// <summary>
        /// These overloads take no user; the ones that take an IdMwUser restrict the list to that
        /// user.
        /// </summary>
        List<Visita> GetListaVisite(DateTime dataDa, DateTime dataA);

        List<Ricovero> GetListaRicoveri(DateTime dataDa, DateTime dataA);

        List<Visita> GetListaVisite(DateTime dataDa, DateTime dataA, IdMwUser userIdMw);

        List<Ricovero> GetListaRicoveri(DateTime dataDa, DateTime dataA, IdMwUser userIdMw);

        [Obsolete("Non più usata. Verrà rimossa")]
        List<Visita> GetListaPPIPAdiADp(DateTime dataDa, DateTime dataA);

        List<Visita> GetListaPPIPAdiADp(DateTime dataDa, DateTime dataA, IdMwUser userIdMw);

        /// <summary>
        /// extract_opt is a plain int and filtro a list of strings; GetListaPPIP below documents
        /// codes 0 to 3 for its parameter of the same name.
        /// </summary>
        List<Visita> GetListaPPIPAdiADpAttive(DateTime dataDa, DateTime dataA, IdMwUser userIdMw, int extract_opt, List<string> filtro);

        /// <summary>
        ///  Range di date dataDa e dataA
        ///  userIdMw id dell’utente correntemente collegato
        ///  extract_opt:
        ///  0: Tutte le prestazioni non annullate
        ///  1: Solo le prestazioni annullate;
        ///  2: Tutte le prestazioni
        ///  3: Tutte le prestazioni non annullate e non dimesse
        /// </summary>
        List<PPIP> GetListaPPIP(DateTime dataDa, DateTime dataA, IIdUser userIdMw, int extract_opt, bool domiciliari);

        /// <summary>
        /// Images are read per IdMwUser and updated one object at a time, with a bool result.
        /// </summary>
        List<cart_immagini> GetCartImmagini(IdMwUser user_id);

        bool UpdateCartImmagini(cart_immagini img);

        List<Esenzione> GetListaEsenzioni(IIdUser idPaziente);

        [Obsolete("Usare GetListaEsenzioni(IIdUser)")]
        List<Esenzione> GetListaEsenzioni(string idPaziente);

        /// <summary>
        /// soloEvidenze is passed as a flag here and to GetListaAllergie.
        /// </summary>
        List<Problema> GetListaProblemi(IIdUser idPaziente, bool soloEvidenze);

        [Obsolete("Usare GetListaProblemi(IIdUser, bool)")]
        List<Problema> GetListaProblemi(string idPaziente, bool soloEvidenze);

        List<Allergia> GetListaAllergie(IIdUser idPaziente, bool soloEvidenze);

        [Obsolete("Usare GetListaAllergie(IIdUser)")]
        List<Allergia> GetListaAllergie(string idPaziente, bool soloEvidenze);

        /// <summary>
        /// The replacement this note names passes true as the eseguite flag of the two-argument
        /// overload.
        /// </summary>
        [Obsolete("Usare GetListaVaccinazioni(IIdUser, true)")]
        List<Vaccino> GetListaVaccinazioni(IIdUser idPaziente);

        [Obsolete("Usare GetListaVaccinazioni(IIdUser)")]
        List<Vaccino> GetListaVaccinazioni(string idPaziente);

        List<Vaccino> GetListaVaccinazioni(IIdUser idPaziente, bool eseguite);

        [Obsolete("Usare GetListaVaccinazioni(IIdUser, bool)")]
        List<Vaccino> GetListaVaccinazioni(string idPaziente, bool eseguite);

        List<MisurePressione> GetListaRilevamentiPressione(IIdUser idPaziente);

        [Obsolete("Usare GetListaVaccinazioni(IIdUser)")]
        List<MisurePressione> GetListaRilevamentiPressione(string idPaziente);

        List<BMI> GetListaBMI(IIdUser idPaziente);

        [Obsolete("Usare GetListaBMI(IIdUser)")]
        List<BMI> GetListaBMI(string idPaziente);

        List<Peso> GetListaRilevazioniPeso(IIdUser idPaziente);

        [Obsolete("Usare GetListaRilevazioniPeso(IIdUser)")]
        List<Peso> GetListaRilevazioniPeso(string idPaziente);

        List<Altezza> GetListaRilevazioniAltezza(IIdUser idPaziente);

        [Obsolete("Usare GetListaRilevazioniAltezza(IIdUser)")]
        List<Altezza> GetListaRilevazioniAltezza(string idPaziente);

        List<Glicemia> GetListaRilevamentiGlicemia(IIdUser idPaziente);

        [Obsolete("Usare GetListaRilevamentiGlicemia(IIdUser)")]
        List<Glicemia> GetListaRilevamentiGlicemia(string idPaziente);

        /// <summary>
        /// ExecuteCommand returns only a bool, while ExecuteSelect and ExecuteSelectLarge return
        /// rows as strings.
        /// </summary>
        bool ExecuteCommand(string query);

        List<string> ExecuteSelect(string query);

        List<string> ExecuteSelectLarge(string query);

        /// <summary>
        /// Takes a List&lt;string&gt;, the type the select methods return, plus field names, and
        /// returns a DataTable.
        /// </summary>
        DataTable GetDataTableFromListofString(List<string> resArray, string[] campi);

        string GetIstatFromDenominazione(string denominazione);

        /// <summary>
        /// One overload filters by date range and the soloPrescrScan flag; the other selects by
        /// patient and impegnativa id.
        /// </summary>
        List<Impegnativa> GetImpegnative(DateTime dataInizio, DateTime dataFine, bool soloPrescrScan);

        List<Impegnativa> GetImpegnative(IIdUser idPaziente, string idImpegnativa);

        [Obsolete("Usare GetImpegnative(IIdUser, string)")]
        List<Impegnativa> GetImpegnative(string idPaziente, string idImpegnativa);

        string GetIdPrivatoMedTrackPaziente(string idFonte, string idAssistito);

        /// <summary>
        /// This variant returns void and takes a target file name; the replacement it names returns
        /// the content as a string.
        /// </summary>
        [Obsolete("Utilizzare GeneraPublImpegnativaString")]
        void GeneraXmlImpegnativa(string idPaziente, string idImpegnativa, string filexml);

        string DecodificaCatastaleDaComune(string nome);

        bool EsisteImpegnativa(IIdUser idPaziente, string idRicetta);

        [Obsolete("Utilizzare EsisteImpegnativa(IIdUser, string)")]
        bool EsisteImpegnativa(string idPaziente, string idRicetta);

        List<Terapia> GetTerapiePaziente(IIdUser idPaziente, bool soloContinuativi);

        [Obsolete("Utilizzare GetTerapiePaziente(IIdUser, bool)")]
        List<Terapia> GetTerapiePaziente(string idPaziente, bool soloContinuativi);

        List<Terapia> GetTerapiePaziente(IIdUser idPaziente, bool soloContinuativi, bool soloOdierni);

        [Obsolete("Usare GetTerapiePaziente(IIdUser, bool, bool)")]
        List<Terapia> GetTerapiePaziente(string idPaziente, bool soloContinuativi, bool soloOdierni);

        List<Accertamento> GetAccertamentiPaziente(IIdUser idPaziente, bool soloOdierni, bool escludi_acc_figli, string codice_accertamento);

        [Obsolete("Usare GetAccertamentiPaziente(IIdUser, bool, bool, string)")]
        List<Accertamento> GetAccertamentiPaziente(string idPaziente, bool soloOdierni, bool escludi_acc_figli, string codice_accertamento);

        /// <summary>
        /// The obsolete note states that GetPaziente(IIdUser) is as fast as this method under
        /// direct access.
        /// </summary>
        [Obsolete("Con l'accesso dirtetto usare GetPaziente(IIdUser), la velocità è la stessa")]
        Paziente GetPazientePerFlussi(IIdUser idPaziente);

        [Obsolete("Usare GetPazientePerFlussi(IIdUser)")]
        Paziente GetPazientePerFlussi(string idPaziente);

        /// <summary>
        /// The DettaglioFarmaco value selects which detail of the minsan code is returned, as a
        /// string.
        /// </summary>
        string GetDettaglioFarmaco(DettaglioFarmaco tipo_dettaglio, string minsan);

        string GetGruppoFarmacoSostituibile(string minsan);

        /// <summary>
        /// tipoXml and filtro are free strings; these Genera methods all return their output as a
        /// string.
        /// </summary>
        string GeneraXmlString(string tipoXml, IIdUser idPaziente, string filtro);

        [Obsolete("Usare GeneraXmlString(string, IIdUser, string)")]
        string GeneraXmlString(string tipoXml, string idPaziente, string filtro);

        string GeneraXmlImpegnativaString(IIdUser idPaziente, string idImpegnativa);

        [Obsolete("Usare GeneraXmlImpegnativaString(IIdUser, string)")]
        string GeneraXmlImpegnativaString(string idPaziente, string idImpegnativa);

        string GeneraXmlAnagraficaString(IIdUser idPaziente);

        [Obsolete("Usare GeneraXmlAnagraficaString(IIdUser)")]
        string GeneraXmlAnagraficaString(string idPaziente);

        string GeneraPublImpegnativaString(IIdUser idPaziente, string idImpegnativa);

        [Obsolete("Usare GeneraPublImpegnativaString(IIdUser, string)")]
        string GeneraPublImpegnativaString(string idPaziente, string idImpegnativa);

        /// <summary>
        /// Takes a third string, the userid of the sending doctor, used for the header.
        /// </summary>
        string GeneraPublImpegnativaStringLight(IIdUser idPaziente, string idImpegnativa, string userid_medico_inviante_per_intestazione);

        [Obsolete("Usare GeneraPublImpegnativaStringLight(IIdUser, string, string)")]
        string GeneraPublImpegnativaStringLight(string idPaziente, string idImpegnativa, string userid_medico_inviante_per_intestazione);

        /// <summary>
        /// This pairs with SetExtendedImpegnativa: both address an impegnativa by srowid and
        /// tipo_ext, and the setter returns a string.
        /// </summary>
        string GetExtendedImpegnativa(IIdUser idPaziente, string srowid, string tipo_ext);
        [Obsolete("Usare GetExtendedImpegnativa(IIdUser, string, string)")]
        string GetExtendedImpegnativa(string idPaziente, string srowid, string tipo_ext);

        bool IsRrsSyncInProgress();

        /// <summary>
        /// commentoNonNullo is a flag on a date-range query.
        /// </summary>
        List<Impegnativa> GetImpegnativeByPrescriptorId(DateTime dataInizio, DateTime dataFine, bool commentoNonNullo);

        Impegnativa GetImpegnativaFromIdImp(string idPrescrizione);

        string GetIdImpegnativaFromCommento(string commento);

        string GetIdPazienteByCodiceFiscaleAndTitolare(string codiceFiscale, IdMwUser idTitolare);

        List<User> GetListaAssocianti(IdMwUser id);

        string SetExtendedImpegnativa(IIdUser idPaziente, string srowid, string tipo_ext, string valore);

        [Obsolete("Usare SetExtendedImpegnativa(IIdUser, string, string, string)")]
        string SetExtendedImpegnativa(string idPaziente, string srowid, string tipo_ext, string valore);

        /// <summary>
        /// An impegnativa is cancelled by its rowid, not by idImpegnativa.
        /// </summary>
        void AbortImpegnativa(IIdUser idPaziente, string rowidImpegnativa);

        [Obsolete("Usare AbortImpegnativa(IIdUser, string)")]
        void AbortImpegnativa(string idPaziente, string rowidImpegnativa);

        /// <summary>
        /// These three methods work on an option name optionally prefixed per professional, with
        /// TipoOpzione as the scope for get and set.
        /// </summary>
        string GetNomeOpzioneEventualmentePrefissatoConProfessionista(User professionista, string nome_opzione);

        string GetOpzioneConNomeEventualmentePrefissatoConProfessionista(User professionista, string nome_opzione, TipoOpzione tipo);

        bool SetOpzioneConNomeEventualmentePrefissatoConProfessionista(User professionista, string nome_opzione, TipoOpzione tipo, string valore);

        /// <summary>
        /// Takes both a user and a titolare and returns one User.
        /// </summary>
        User GetIntestatarioCertificatoByUserAndTitolare(User user, User titolare);

        void InserisciAvviso(IIdUser idPaziente, string avviso);

        [Obsolete("Usare InserisciAvviso(IIdUser, string)")]
        void InserisciAvviso(string idPaziente, string avviso);

        void InserisciDescrizioneInDiario(IIdUser idPaziente, string messaggio);

        bool EsisteBarCodeInDB(string barCode);

        /// <summary>
        /// Imposta il paziente corrente per tutte le chiamate al webservice
        /// </summary>
        int SetCurrentPatient(IIdUser idPaziente);

        /// <summary>
        /// Returns an int like the IIdUser overload above.
        /// </summary>
        [Obsolete("Usare SetCurrentPatient(IIdUser)")]
        int SetCurrentPatient(string idPaziente);

        /// <summary>
        /// Metodo che permette di far riconsumare tutti i messaggi contenuti nella tabella ws_messaggi.
        /// Tutti i dati messi in coda verranno nuovamente cosumati dal servizio di web sylenor
        /// </summary>
        string ForzaControlloMessaggi();

        /// <summary>
        /// These maintenance calls take no arguments; the first two return a string and
        /// ProcessaFileDaGestoreRicezione returns an int.
        /// </summary>
        string MWRestore();

        string ForzaRiletturaConfigurazioneStampanti();

        int ProcessaFileDaGestoreRicezione();

        /// <summary>
        /// Accepts a batch of requests and returns a list of responses; IdentificaPaziente takes
        /// the same request list but returns a single string.
        /// </summary>
        List<Beans.Notifiche.PazienteIdentificaPazientiResponse> IdentificaPazienti(List<Beans.Notifiche.PazienteIdentificaPazientiRequest> request);

        string ElencoCodiciPazienti();

        List<Beans.Notifiche.PazienteAggiungiPazientiResponse> AggiungiPazienti(List<Beans.Notifiche.PazienteAggiungiPazientiRequest> request);

        void AzzeraRegistroAutorizzazioni();

        string GetMillexmlListaElementi(string integrazione, string tag);

        /// <summary>
        /// ScriviPazienti and CaricaListaPazienti take an XML request string and return a string.
        /// </summary>
        string ScriviPazienti(string xmlrequest);

        string IdentificaPaziente(List<Beans.Notifiche.PazienteIdentificaPazientiRequest> request);

        /// <summary>
        /// user_id and listaEsenzioni are both plain strings; the result is a string, not a list.
        /// </summary>
        string GetListaPazientiConEsenzioniAttive(String user_id, String listaEsenzioni);

        List<Paziente> GetListaPazientiConAccertamento(String user_id, String ac_code, String paziente_id);

        List<Esenzione> GetListaEsenzioniSuPazientiPerUtente(String user_id);

        /// <summary>
        /// Writes one message to many patients and reports the outcome as a single bool.
        /// </summary>
        bool InserisciAvvisoSuiPazienti(List<IIdUser> idPazienti, string messaggio);

        [Obsolete("Usare InserisciAvvisoSuiPazienti(List<IIdUser>, string)")]
        bool InserisciAvvisoSuiPazienti(List<String> idPazienti, string messaggio);

        string CaricaListaPazienti(String xmlrequest);

        /// <summary>
        /// Takes a user id string rather than IIdUser, plus the exemptions to deactivate.
        /// </summary>
        bool DisattivaEsenzioni(string user_id, List<Esenzione> listaEsenzioni);

        string GetInfoEssenziali(IIdUser idPaziente);

        [Obsolete("Usare GetInfoEssenziali(IIdUser)")]
        string GetInfoEssenziali(string idPaziente);

        List<string> GetListaCodiciFiscaliPazientiDaNonModificarePerUtente(string user_id);

        /// <summary>
        /// Updates to one service row (idIprestazione): RAO here, value and evidence in
        /// AggiornaAccertamentoValore, an alias value in AggiornaAccertamentoItem.
        /// </summary>
        void AggiornaRao(IIdUser idPaziente, string idIprestazione, string rao);

        [Obsolete("Usare AggiornaRao(IIdUser, string, string)")]
        void AggiornaRao(string idPaziente, string idIprestazione, string rao);

        void AggiornaAccertamentoValore(IIdUser idPaziente, string idIprestazione, string valore, string evidenza);

        [Obsolete("Usare AggiornaAccertamentoValore(IIdUser, string, string, string)")]
        void AggiornaAccertamentoValore(string idPaziente, string idIprestazione, string valore, string evidenza);

        void AggiornaAccertamentoItem(IIdUser idPaziente, string idIprestazione, string alias, string valore_alias);

        [Obsolete("Usare AggiornaAccertamentoItem(IIdUser, string, string, string)")]
        void AggiornaAccertamentoItem(string idPaziente, string idIprestazione, string alias, string valore_alias);

        string GetIdImpegnativaFromIdAccertamento(string id_accert);

        string GetAccMemFromAccertamento(string codice, string rowid);

        /// <summary>
        /// Takes only a service code and a problem code, with no patient argument.
        /// </summary>
        string AggiungiAccertamento(string codice_prestazione, string codice_problema);

        /// <summary>
        /// Adds a stampabili string and a nullable data_filtro to the four-argument overloads
        /// above.
        /// </summary>
        List<Accertamento> GetAccertamentiPaziente(IIdUser idPaziente, bool soloOdierni, bool escludi_acc_figli, string stampabili, string codice_accertamento, DateTime? data_filtro);

        [Obsolete("Usare GetAccertamentiPaziente(IIdUser, bool, bool, string, string, DateTime?)")]
        List<Accertamento> GetAccertamentiPaziente(string idPaziente, bool soloOdierni, bool escludi_acc_figli, string stampabili, string codice_accertamento, DateTime? data_filtro);

        /// <summary>
        /// Together with DecodificaCatastaleDaComune and DecodificaCatastaleDaIstat, this converts
        /// between municipality name, cadastral code and ISTAT code.
        /// </summary>
        string DecodificaComuneDaCatastale(string codiceCatastale);

        string DecodificaCatastaleDaIstat(string codiceIstat);

        /// <summary>
        /// dataFine is nullable, so a drug can be added without an end date.
        /// </summary>
        string AggiungiFarmaco(IIdUser idPaziente, Terapia ter, DateTime? dataFine);

        [Obsolete("Usare AggiungiFarmaco(IIdUser, Terapia, DateTime?)")]
        string AggiungiFarmaco(string idPaziente, Terapia ter, DateTime? dataFine);

        string FixContinuativi(string minsan, IIdUser idPaziente, string idMedico);

        [Obsolete("Usare FixContinuativi(string, IIdUser, string)")]
        string FixContinuativi(string minsan, string idPaziente, string idMedico);

        /// <summary>
        /// setStampato lets the same call set or clear the printed mark on a row.
        /// </summary>
        bool SetFarmacoStampato(string rowid, bool setStampato);

        string AggiungiPressione(IIdUser idPaziente, MisurePressione press);

        [Obsolete("Usare AggiungiPressione(IIdUser, MisurePressione)")]
        string AggiungiPressione(string idPaziente, MisurePressione press);

        void AggiungiAllegato(IIdUser idPaziente, string filename, string nota);

        [Obsolete("Usare AggiungiAllegato(IIdUser, String, String)")]
        void AggiungiAllegato(string idPaziente, string filename, string nota);

        /// <summary>
        /// Takes no argument, so the id comes from state kept by the implementation.
        /// </summary>
        string idPazienteFromCambiatoPaziente();

        /// <summary>
        /// selezionaPaziente is a flag passed with the patient and the register name;
        /// RimuoviDaRegistro takes the same arguments.
        /// </summary>
        void InserisciInRegistro(bool selezionaPaziente, IIdUser idPaziente, string registro);

        [Obsolete("Usare InserisciInRegistro(bool, IIdUser, string)")]
        void InserisciInRegistro(bool selezionaPaziente, string idPaziente, string registro);

        void RimuoviDaRegistro(bool selezionaPaziente, IIdUser idPaziente, string registro);

        [Obsolete("Usare RimuoviDaRegistro(bool, IIdUser, string)")]
        void RimuoviDaRegistro(bool selezionaPaziente, string idPaziente, string registro);

        List<Problema> GetListaProblemiAperti(IIdUser idPaziente);

        [Obsolete("Usare GetListaProblemiAperti(IIdUser)")]
        List<Problema> GetListaProblemiAperti(string idPaziente);

        /// <summary>
        /// Reads a register in the opposite direction, listing patients for an IdMwUser and a
        /// register name.
        /// </summary>
        List<Paziente> GetPazientiPerRegistro(IdMwUser idMw, string registro);
    }
}
