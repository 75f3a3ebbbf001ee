/*
 * Tests DAO.Sylenor's reads and writes against a host database file. The constructor points
 * SYLENOR_DB at a new temporary file, opens it through HostDb.HostDatabase and runs the Dati
 * script, and Dispose disconnects and deletes the file, so every test starts from the same rows.
 * Theories connect twice over, with backEnd false and true, through Connetti, while facts connect
 * with false. Expected ids and values come either from Dati or from the seed the file starts with,
 * such as the other two patients, the user and the municipalities.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Beans;
using Beans.Notifiche;
using DAO;
using Elvetia.Sylenor.Contract;
using Utility;
using Xunit;

namespace CregManagerApp.Tests
{
    /// <summary>DAO.Sylenor over the host stand-in "Sylenor.Server", each test on its own new host DB (seed + a clinical record
    /// for BIANCHI); a theory runs in COM mode (false) and in back-end mode (true: MillepatPorting over MilleBridge on the same DB).</summary>
    [Collection("SYLENOR_DB")]
    public class HostTests : IDisposable
    {
        /// <summary>
        /// One multi-statement batch; every row belongs to patient 0000000000000000000001. The five
        /// cart_accert rows give the height, weight, BMI and glucose values read back later, plus
        /// an EMOCROMO order with no execution date, and the UPDATE then marks all of them
        /// printable. One vaccine row has a date and one has none; the two cart_terap rows share a
        /// minsan code but differ in te_c_flag.
        /// </summary>
        private const string Dati =
            "INSERT INTO problema (codice, userid, codice_icd9_cm, nome_problema, data_inizio, attivo, profondita, classe_patologia) VALUES ('0000000000000000000001', '0000001', '995.3', 'ALLERGIA POLLINI', '2021-04-01', 'true', 'I', 'allergie');" +
            "INSERT INTO intolleranza_da_farmaco (codice, userid, codice_minsan, nome_intolleranza, data_registrazione, profondita) VALUES ('0000000000000000000001', '0000001', '012745093', 'AMLODIPINA', '2022-01-10', 'I');" +
            "INSERT INTO cart_accert (codice, userid, ac_code, nome_prescrizione, codice_mw_tipo_prescrizione, data_richiesta, data_esecuzione, risultato_valore_breve) VALUES " +
            "('0000000000000000000001', '0000001', 'height', 'ALTEZZA', '', '2024-01-05', '2024-01-05', '175'), ('0000000000000000000001', '0000001', 'weight', 'PESO', '', '2024-01-05', '2024-01-05', '80')," +
            "('0000000000000000000001', '0000001', '2609', 'BMI', '', '2024-01-05', '2024-01-05', '26.1'), ('0000000000000000000001', '0000001', '697', 'GLICEMIA', '', '2024-01-05', '2024-01-05', '110')," +
            "('0000000000000000000001', '0000001', '90.27.1', 'EMOCROMO', 'RIC', '2024-03-01', '', '');" +
            "UPDATE cart_accert SET stampabile = 'S';" +
            "INSERT INTO pressione (codice, data_esecuzione, pressione_minima, pressione_massima) VALUES ('0000000000000000000001', '2024-02-01', '80', '130');" +
            "INSERT INTO vaccino (codice, data_esecuzione, nome_vaccino) VALUES ('0000000000000000000001', '2023-10-15', 'ANTINFLUENZALE'), ('0000000000000000000001', '', 'ANTITETANICA');" +
            "INSERT INTO cart_paz_ese (codice, dese, cod_ese, numese, motese, sigla_si, cp_code, cod_reg) VALUES ('0000000000000000000001', '2020-03-20', '0031', '123', 'IPERTENSIONE', 'A', '401.9', '031.401.9');" +
            "INSERT INTO cart_visite (codice, data_open, tipo) VALUES ('0000000000000000000001', '2024-03-10', 'ad');" +
            "INSERT INTO prestazione_incentivante (codice, userid, data_esecuzione, codice_mw_tipo_pip, codice_mw_pip, nome_prestazione, pip_addenda_asl, id_esecutore_pipp) VALUES ('0000000000000000000001', '0000001', '2024-03-12', 'P', '0000024', 'ADI', 'OK', '0000001');" +
            "INSERT INTO annotazione_problema (codice, userid, id_problema_mw, testo_annotazione, data_registrazione, tipo_annotazione) VALUES ('0000000000000000000001', '0000001', '0000001', 'PRESSIONE ALTA', '2024-03-10', 'O');" +
            "INSERT INTO registri_e_autorizzazioni (codice, codice_mw_autorizzazione_registro, data_inizio, numero_autorizzazione_pip) VALUES ('0000000000000000000001', 'F0D4YD5', '2024-01-01', 'PT1');" +
            "INSERT INTO cart_terap (codice, userid, co_codifa, nome_prescrizione, data_open, te_c_flag) VALUES ('0000000000000000000001', '0000001', '012745093', 'AMLODIPINA 10CPR 5MG', '2024-02-01', 'C'), ('0000000000000000000001', '0000001', '012745093', 'AMLODIPINA 10CPR 5MG', '2024-02-02', '');";

        private static readonly IdMwPatient Bianchi = new IdMwPatient("0000000000000000000001");
        private static readonly IdMwUser Medico = new IdMwUser("0000001");
        /// <summary>
        /// Dal and Al cover the whole of 2024, so the dated rows in Dati all fall inside the range.
        /// </summary>
        private static readonly DateTime Dal = new DateTime(2024, 1, 1), Al = new DateTime(2024, 12, 31);
        private readonly DAO.Sylenor.Sylenor sylenor = new DAO.Sylenor.Sylenor();
        private readonly string db = Path.Combine(Path.GetTempPath(), "sylenor_" + Guid.NewGuid().ToString("N") + ".db3");

        public HostTests()
        {
            // Set before Open so the seed and Dati go into this test's file.
            Environment.SetEnvironmentVariable("SYLENOR_DB", db);
            using (var conn = HostDb.HostDatabase.Open())
            using (var cmd = conn.CreateCommand())
            {
                // The whole script runs as a single command with one ExecuteNonQuery.
                cmd.CommandText = Dati;
                cmd.ExecuteNonQuery();
            }
        }

        private void Connetti(bool backEnd)
        {
            // With connection parameters the database is named by their Database field, the same
            // file as SYLENOR_DB; with null, it is found through the environment variable.
            sylenor.Connetti("test", "1", "medico", "medico", backEnd ? new DBConnectionParams { Database = db } : null);
        }

        public void Dispose()
        {
            sylenor.Disconnetti();
            File.Delete(db);
        }

        [Theory, InlineData(false), InlineData(true)]
        public void LoginManagerImpostaUtenteORifiuta(bool backEnd)
        {
            // Globals.User is process-wide and a successful bAccept replaces it, so it is saved
            // here and restored in finally.
            var utente = Globals.User;
            var conn = backEnd ? new DBConnectionParams { Database = db } : null;
            string messaggio = "";
            try
            {
                using (var login = new LoginManager(sylenor))
                {
                    // A wrong password is refused, and messaggio, passed by ref, receives a text
                    // containing "non valid".
                    Assert.False(login.bAccept("medico", "sbagliata", ref messaggio, conn));
                    Assert.Contains("non valid", messaggio);
                    Assert.True(login.bAccept("medico", "medico", ref messaggio, conn));
                }
                // After the accepted login, Globals.User carries the seeded regional code and ASL,
                // with no licence flag set.
                Assert.Equal("123456", Globals.User.CodiceRegionale);
                Assert.Equal("301", Globals.User.CodiceAsl);
                Assert.False(Globals.User.HaLicenza || Globals.User.HaLicenza_solo_inps || Globals.User.HaLicenza_solo_mef);
            }
            finally
            {
                Globals.User = utente;
            }
        }

        [Theory, InlineData(false), InlineData(true)]
        public void PazientiEComuni(bool backEnd)
        {
            Connetti(backEnd);
            // Marks patient ...003 as dead: the overloads that leave the fourth flag false skip
            // the patient, while true brings it back, so "NER" gives none and then one.
            Assert.True(sylenor.ExecuteCommand("UPDATE pazienti SET decesso = '2023-01-01' WHERE codice = '0000000000000000000003'"));
            // The three-argument overload searches by surname prefix: "VER" finds one patient.
            Assert.Equal(new[] { "VERDI" }, sylenor.GetListaPazienti("VER", "", 10).Select(p => p.Cognome));
            Assert.Empty(sylenor.GetListaPazienti("NER", "", false, false, 10));
            Assert.Single(sylenor.GetListaPazienti("NER", "", false, true, 10));
            Assert.Equal("BIANCHI", sylenor.GetListaPazientiPropri("B", "", 10, Medico).Single().Cognome);
            Paziente p1 = sylenor.GetPaziente(Bianchi);
            // Compared as object arrays so a single assertion checks fields of different types.
            Assert.Equal(new object[] { "BNCLCU60E10H501X", new DateTime(1960, 5, 10), "H501", "RSSMRA70A01H501U", "0000001", "20100" },
                new object[] { p1.CodiceFiscale, p1.DataNascita, p1.CodiceCatastaleComuneNascita, p1.CFTitolare, p1.IDTitolare.IdStr, p1.Residenza.Cap });
            Assert.Single(sylenor.GetPazienteExtended(Bianchi).Esenzioni);
            Assert.Equal(Bianchi.IdEsa, sylenor.GetIdPazienteByCodiceFiscale("BNCLCU60E10H501X"));
            Assert.Equal(Bianchi.IdEsa, sylenor.GetIdPazienteByCodiceFiscaleAndTitolare("BNCLCU60E10H501X", Medico));
            Assert.Equal("VERDI|ANNA", sylenor.GetNominativoPazienteByCodiceFiscale("VRDNNA75B60F205Z"));
            Assert.Equal(Medico.IdEsa, sylenor.GetIdTitolareFromIdPaziente(Bianchi));
            // Municipality lookups: the name ROMA gives ISTAT 058091, and that ISTAT code decodes
            // back to cadastral code H501.
            Assert.Equal("058091", sylenor.GetIstatFromDenominazione("ROMA"));
            Assert.Equal("F205", sylenor.GetComuni("MIL").Single().CodiceCatastale);
            Assert.Equal("H501", sylenor.DecodificaCatastaleDaIstat("058091"));
        }

        [Theory, InlineData(false), InlineData(true)]
        public void ProblemiAllergieEsamiTerapieVacciniEsenzioni(bool backEnd)
        {
            Connetti(backEnd);
            // OrderBy makes the comparison independent of the order the host returns rows in.
            Assert.Equal(new[] { "401.9", "995.3" }, sylenor.GetProblemiPaziente(Bianchi).Select(n => n.Codice).OrderBy(c => c));
            Assert.Contains(sylenor.GetListaProblemiAperti(Bianchi), p => p.Icd9 == "401.9" && p.Id == "0000001");
            // Allergies combine the drug intolerance, keyed by its minsan code, and the problem
            // classed as allergie, keyed by its ICD-9 code.
            Assert.Equal(new[] { "012745093", "995.3" }, sylenor.GetListaAllergie(Bianchi, false).Select(a => a.Codice).OrderBy(c => c));
            // Filtered by code 90.27.1, the single match is the fifth cart_accert row inserted by
            // Dati, id 0000005.
            Assert.Equal("0000005", sylenor.GetAccertamentiPaziente(Bianchi, false, false, "90.27.1").Single().Id);
            Assert.Equal(2, sylenor.GetTerapiePaziente(Bianchi, false).Count);
            // The second argument true narrows the two cart_terap rows down to one.
            Assert.Equal("012745093", sylenor.GetTerapiePaziente(Bianchi, true).Single().CodiceMinsan);
            // true returns the dated vaccination, false the row with an empty date.
            Assert.Equal("ANTINFLUENZALE", sylenor.GetListaVaccinazioni(Bianchi, true).Single().Nome);
            Assert.Equal("ANTITETANICA", sylenor.GetListaVaccinazioni(Bianchi, false).Single().Nome);
            Esenzione es = sylenor.GetListaEsenzioni(Bianchi).Single();
            Assert.Equal(new[] { "0031", "031.401.9" }, new[] { es.Codice, es.CodiceEsterno });
            // Deactivating the exemption turns its sigla from "A" into "b".
            Assert.True(sylenor.DisattivaEsenzioni("0000001", new List<Esenzione> { es }));
            Assert.Equal("b", sylenor.GetListaEsenzioni(Bianchi).Single().Sigla);
            // Nosological search by text: "IPERT" matches 401.9, and a text that matches nothing
            // gives an empty list.
            Assert.Equal(new[] { "401.9" }, sylenor.GetNosologici("IPERT").Select(n => n.Codice));
            Assert.Empty(sylenor.GetNosologici("NESSUNO"));
        }

        [Theory, InlineData(false), InlineData(true)]
        public void MisureVisitePpipRicoveriSovpPiani(bool backEnd)
        {
            Connetti(backEnd);
            Assert.Equal("130", sylenor.GetListaRilevamentiPressione(Bianchi).Single().Massima);
            // Each reader picks its own cart_accert code from Dati: height, weight, 2609 (BMI) and
            // 697 (glucose).
            Assert.Equal(new[] { "26.1", "80", "175", "110" }, new[] { sylenor.GetListaBMI(Bianchi).Single().Valore,
                sylenor.GetListaRilevazioniPeso(Bianchi).Single().Valore, sylenor.GetListaRilevazioniAltezza(Bianchi).Single().Valore,
                sylenor.GetListaRilevamentiGlicemia(Bianchi).Single().Valore });
            Assert.Equal(new DateTime(2024, 3, 10), sylenor.GetListaVisite(Dal, Al).Single().DataEffettuazione);
            // Codice comes from codice_mw_pip and Stato from pip_addenda_asl.
            PPIP ppip = sylenor.GetListaPPIP(Dal, Al, Medico, 2, true).Single();
            Assert.Equal(new[] { "0000024", "OK" }, new[] { ppip.Codice, ppip.Stato });
            // DisattivaPPIP writes the given text as the new state, which the next read shows.
            sylenor.DisattivaPPIP(Bianchi, ppip.IdPrestazioneOvisita, "ANNULLATA");
            Assert.Equal("ANNULLATA", sylenor.GetListaPPIP(Dal, Al, Medico, 2, true).Single().Stato);
            // Within the period, the hospital stays list holds the EMOCROMO order, the one
            // cart_accert row of type RIC with no execution date.
            Assert.Equal("EMOCROMO", sylenor.GetListaRicoveri(Dal, Al).Single().NomePrestazione);
            // The description comes from the annotation on problem 0000001.
            Assert.Equal("PRESSIONE ALTA", sylenor.GetSOVP(Bianchi, null, Medico).Single().Descrizione);
            PianoTerapeutico piano = sylenor.GetPianiTerapeutici(Bianchi).Single();
            // The plan carries the authorization number PT1 from registri_e_autorizzazioni
            // together with a minsan code.
            Assert.Equal(new[] { "012745093", "PT1" }, new[] { piano.CodiceMinsan, piano.NumeroAutorizzazione });
        }

        [Theory, InlineData(false), InlineData(true)]
        public void OpzioniFarmaciEUtenti(bool backEnd)
        {
            Connetti(backEnd);
            // A user-level option written and read back within the same connection.
            sylenor.SetOpzione(TipoOpzione.Utente, "cm_folder", "/tmp/cm");
            Assert.Equal("/tmp/cm", sylenor.GetOpzione(TipoOpzione.Utente, "cm_folder"));
            // Looked up by the associate's fiscal code; the value comes from the seed.
            Assert.Equal("DOTT. MARIO ROSSI", sylenor.GetOpzionePerAssociante("RSSMRA70A01H501U", "timbro_riga1"));
            Assert.Equal("AMLODIPINA 10CPR 5MG", sylenor.GetDettaglioFarmaco(DettaglioFarmaco.DescrizioneFarmaco, "012745093"));
            Assert.Equal("medico", sylenor.GetListaUtenti().Single().Username);
            Assert.Equal("123456", sylenor.GetProfessionistaByCf("RSSMRA70A01H501U").CodiceRegionale);
            Assert.Equal("0000001", sylenor.GetListaAssocianti(Medico).Single().IdMw.IdStr);
            Assert.Equal("0000001", sylenor.GetListaFigure().Single().CodiceMedico.IdStr);
        }

        [Theory, InlineData(false), InlineData(true)]
        public void AccertamentoConImpegnativaEPubl(bool backEnd)
        {
            // Starts in COM mode whatever the parameter: adding the exam needs the host cursor
            // that SelectSingle moves, as the comment below notes.
            Connetti(false);
            sylenor.SelectSingle(Bianchi);
            string esame = sylenor.AggiungiAccertamento("B123", "01");
            // Stores RAO10101 in codice_giustificazione_prescrizione, which the raw SELECT further
            // down counts.
            sylenor.AggiornaRao(Bianchi, esame, "RAO10101");
            string impegnativa = sylenor.GetIdImpegnativaFromIdAccertamento(GenericUtils.esa2string(esame));
            string publ = sylenor.GeneraPublImpegnativaString(Bianchi, impegnativa);

            var xml = System.Xml.Linq.XElement.Parse(publ);
            Assert.Equal("B123", xml.Descendants("codice_accertamento").Single().Value);
            // The publ's iup is the impegnativa's BAR1BAR2 field.
            Assert.Equal(sylenor.GetExtendedImpegnativa(Bianchi, impegnativa, "BAR1BAR2"), xml.Descendants("iup").Single().Value);
            string nre = sylenor.GetExtendedImpegnativa(Bianchi, impegnativa, "NRE");
            // The generated NRE starts with "030" and is also registered as a barcode.
            Assert.StartsWith("030", nre);
            Assert.True(sylenor.EsisteBarCodeInDB(nre));
            // data_impegnativa is today's date in yyyyMMdd form.
            Assert.Equal(DateTime.Today.ToString("yyyyMMdd"), xml.Descendants("data_impegnativa").Single().Value);
            Assert.Single(sylenor.ExecuteSelect("SELECT rowid FROM cart_accert WHERE codice_giustificazione_prescrizione = 'RAO10101'"));

            Connetti(backEnd); // in back-end mode SelectSingle does not move the host's cursor, which AggiungiAccertamento needs
            // Writing IUP1 and NRE1 replaces BAR1BAR2, read back both by impegnativa id and by the
            // prescriptor search from yesterday to tomorrow.
            sylenor.InserisciIupNre(Bianchi, impegnativa, "IUP1", "NRE1");
            Assert.Equal("IUP1", sylenor.GetImpegnative(Bianchi, impegnativa).Single().BAR1BAR2);
            Assert.Contains(sylenor.GetImpegnativeByPrescriptorId(DateTime.Today.AddDays(-1), DateTime.Today.AddDays(1), false), i => i.BAR1BAR2 == "IUP1");
            sylenor.SetExtendedImpegnativa(Bianchi, impegnativa, "PROTOCOLLO", "P1");
            Assert.Equal("P1", sylenor.GetExtendedImpegnativa(Bianchi, impegnativa, "PROTOCOLLO"));
            // A comment wrapped in "#@" marks its inner text as a scan code: searching for "SCAN1"
            // returns this impegnativa's NRE.
            sylenor.SalvaCommentoImpegnativa(Bianchi, impegnativa, "#@SCAN1#@");
            Assert.Equal("#@SCAN1#@", sylenor.GetCommentoImpegnativaById(Bianchi, impegnativa));
            Assert.Equal(nre, sylenor.GetIdImpegnativaFromCommento("SCAN1"));
            Assert.Contains("<cognome>BIANCHI</cognome>", sylenor.GeneraXmlAnagraficaString(Bianchi));
            // After the abort, EsisteImpegnativa reports the impegnativa gone.
            sylenor.AbortImpegnativa(Bianchi, impegnativa);
            Assert.False(sylenor.EsisteImpegnativa(Bianchi, impegnativa));
        }

        [Fact]
        public void EsenzioneNonDisattivataDelProblemaSullaNuovaImpegnativa()
        {
            Connetti(false);
            sylenor.SelectSingle(Bianchi);
            // Run with sigla "a" and then "B": only "a" puts exemption 0031 on the new
            // impegnativa, while "B" leaves codice_esenzione empty.
            foreach (string sigla in new[] { "a", "B" })
            {
                // Written straight into the host file, outside the connection, before the next
                // impegnativa is built.
                using (var conn = HostDb.HostDatabase.Open())
                using (var cmd = conn.CreateCommand())
                {
                    cmd.CommandText = "UPDATE cart_paz_ese SET sigla_si = @sigla";
                    cmd.Parameters.AddWithValue("@sigla", sigla);
                    cmd.ExecuteNonQuery();
                }
                string impegnativa = sylenor.GetIdImpegnativaFromIdAccertamento(GenericUtils.esa2string(sylenor.AggiungiAccertamento("B123", "01")));
                var publ = System.Xml.Linq.XElement.Parse(sylenor.GeneraPublImpegnativaString(Bianchi, impegnativa));
                Assert.Equal(sigla == "a" ? "0031" : "", publ.Descendants("codice_esenzione").Single().Value);
            }
        }

        [Fact]
        public void ScrittureSulPaziente()
        {
            Connetti(false);
            sylenor.SelectSingle(Bianchi);
            string esame = sylenor.AggiungiAccertamento("C456", "01");
            // Stores REFERTO as the exam's value, read back through GetAccMemFromAccertamento.
            sylenor.AggiornaAccertamentoValore(Bianchi, esame, "REFERTO", "S");
            Assert.Equal("REFERTO", sylenor.GetAccMemFromAccertamento(Bianchi.IdStr, GenericUtils.esa2string(esame)));
            Assert.Equal("BIANCHI", sylenor.GetListaPazientiConAccertamento("0000001", "C456", null).Single().Cognome);
            sylenor.AggiungiPressione(Bianchi, new MisurePressione { DataEsecuzione = DateTime.Today, Minima = "85", Massima = "140" });
            Assert.Contains(sylenor.GetListaRilevamentiPressione(Bianchi), p => p.Massima == "140" && p.DataEsecuzione == DateTime.Today);
            string farmaco = sylenor.AggiungiFarmaco(Bianchi, new Terapia { CodiceMinsan = "012745093", Quantita = 2, DataPrecrizione = DateTime.Today }, null);
            Assert.Equal("AMLODIPINA 10CPR 5MG", sylenor.GetTerapiePaziente(Bianchi, false, true).Single().Nome);
            Assert.True(sylenor.SetFarmacoStampato(farmaco, true));
            string file = Path.Combine(Path.GetTempPath(), "allegato_" + Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, "x");
            // Created beforehand so AggiungiAllegato has its Immagini folder under the base
            // directory.
            Directory.CreateDirectory(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Immagini"));
            sylenor.AggiungiAllegato(Bianchi, file, "NOTA");
            sylenor.InserisciCertificatoConAllegato(Bianchi, "CERT", "C1", "testo", "", DateTime.Today, DateTime.Today, 3, "0000001");
            sylenor.InserisciDescrizioneInDiario(Bianchi, "DIARIO");
            Assert.True(sylenor.InserisciAvvisoSuiPazienti(new List<Beans.Interface.IIdUser> { Bianchi }, "AVVISO"));
            Assert.Equal("\"1\"\t\"1\"\t\"3\"\t\"1\"\t\"1\"\r", sylenor.ExecuteSelect("SELECT (SELECT count(*) FROM cart_terap WHERE stampato = '1'), " +
                "(SELECT count(*) FROM cart_immagini WHERE note = 'NOTA'), (SELECT giorni_prognosi FROM certificato), (SELECT count(*) FROM diario), (SELECT count(*) FROM avvisi)").Single());
            sylenor.SalvaEsenzione(new Esenzione { IdPazienteMw = Bianchi, Codice = "0013", Sigla = "A", DataRilascio = DateTime.Today, DataScadenza = DateTime.Today.AddYears(1) });
            // Active exemptions come back as "|"-separated hex of patient id plus exemption code,
            // with the seeded 0031 before the new 0013.
            Assert.Equal("|" + Beans.Utils.ConvertToHex(Bianchi.IdStr + "0031") + "|" + Beans.Utils.ConvertToHex(Bianchi.IdStr + "0013") + "|", sylenor.GetListaPazientiConEsenzioniAttive("0000001", "0031|0013"));
        }

        [Fact]
        public void DatiMancanti()
        {
            Connetti(false);
            // A problem row with no userid and no ICD-9 code.
            Assert.True(sylenor.ExecuteCommand("INSERT INTO problema (codice, nome_problema, data_inizio, classe_patologia) VALUES ('0000000000000000000001', 'INTOLLERANZA LATTOSIO', '2022-05-01', 'intolleranze')"));
            // With no ICD-9 code the allergy's Codice is null, not an empty string.
            Assert.Contains(sylenor.GetListaAllergie(Bianchi, false), a => a.Nome == "INTOLLERANZA LATTOSIO" && a.Codice == null);
            sylenor.SalvaEsenzione(new Esenzione { IdPazienteMw = Bianchi, Codice = "0013", Sigla = "A", DataRilascio = DateTime.Today });
            // An exemption saved without DataScadenza reads back with a null expiry.
            Assert.Contains(sylenor.GetListaEsenzioni(Bianchi), e => e.Codice == "0013" && e.DataScadenza == null);
            var paziente = new Paziente { Cognome = "GIALLI", Nome = "ELSA", Sesso = Sesso.Femmina, DataNascita = new DateTime(1990, 1, 1), CodiceFiscale = "GLLLSE90A41H501A" };
            paziente.Residenza.Via = "VIA ROMA";
            paziente.Residenza.Numero = "1";
            // CreaPaziente returns the new id as a string, wrapped in IdMwPatient to read the
            // patient back.
            Assert.Equal("VIA ROMA", sylenor.GetPaziente(new IdMwPatient(sylenor.CreaPaziente(Medico.IdEsa, paziente))).Residenza.Via);
        }

        [Fact]
        public void RegistroEAvviso()
        {
            Connetti(false);
            sylenor.InserisciInRegistro(true, Bianchi, "REG0036");
            sylenor.InserisciAvviso(Bianchi, "CREG_STAMPA_PRESCRIZIONI");
            // The registry entry makes BIANCHI the only patient listed for REG0036.
            Assert.Equal("BIANCHI", sylenor.GetPazientiPerRegistro(sylenor.User.IdMw, "REG0036").Single().Cognome);
            Assert.Single(sylenor.ExecuteSelect("SELECT testo FROM avvisi WHERE testo = 'CREG_STAMPA_PRESCRIZIONI'"));
        }

        [Fact]
        public void SqlDelProgramma()
        {
            Connetti(false);
            // Revoking patient ...002's nos_002 row puts that patient's fiscal code in the list of
            // patients not to modify.
            Assert.True(sylenor.ExecuteCommand("UPDATE nos_002 SET pa_drevoca = '2020-01-01' WHERE codice = '0000000000000000000002'"));
            Assert.Equal(new[] { "VRDNNA75B60F205Z" }, sylenor.GetListaCodiciFiscaliPazientiDaNonModificarePerUtente("0000001"));
            // A statement that fails returns false rather than throwing.
            Assert.False(sylenor.ExecuteCommand("UPDATE tabella_inesistente SET x = 1"));
        }

        [Fact]
        public void PazientiPerLeNotifiche()
        {
            Connetti(false);
            var richiesta = new List<PazienteAggiungiPazientiRequest> { new PazienteAggiungiPazientiRequest { id = "1", cognome = "GIALLI", nome = "ELSA",
                sesso = "F", dnascita = "1990-01-01", codice_fiscale = "GLLLSE90A41H501A", codice_sanitario = "8038" } };
            // ScriviPazienti takes the request list serialized as XML; the new patient gets the
            // next id after the three seeded ones, ...004.
            string creati = sylenor.ScriviPazienti(Serializza(richiesta));
            Assert.Contains("<codicemw>0000000000000000000004</codicemw>", creati);
            Assert.EndsWith("|0000000000000000000004", sylenor.ElencoCodiciPazienti());
            var identifica = new List<PazienteIdentificaPazientiRequest> { new PazienteIdentificaPazientiRequest { id = "1", codice_fiscale = "XXX" },
                new PazienteIdentificaPazientiRequest { id = "2", codice_fiscale = "GLLLSE90A41H501A", fonte = "F" } };
            var risposte = sylenor.IdentificaPazienti(identifica);
            // The unknown fiscal code gets PAZIENTE_NON_TROVATO, and the found patient an empty
            // errore.
            Assert.Equal(new[] { "PAZIENTE_NON_TROVATO", "" }, risposte.Select(r => r.errore));
            Assert.Equal(new[] { "GIALLI", "1990-01-01", "F", "123456" }, new[] { risposte[1].cognome, risposte[1].data_nascita, risposte[1].sesso, risposte[1].usermmg });
            // The identifier starts with the request's fonte followed by "-".
            Assert.StartsWith("F-", risposte[1].identificativo);
            // Gives the found patient's id even though the first entry in the list is unknown.
            Assert.Equal("0000000000000000000004", sylenor.IdentificaPaziente(identifica));
            Assert.Contains("<idmw>0000000000000000000004</idmw>", sylenor.CaricaListaPazienti(Serializza(identifica)));
            // Trimmed and split on Environment.NewLine: a header line, then problems, allergies
            // and a single therapy line for the two cart_terap rows.
            Assert.Equal(new[] { "BIANCHI LUCA 10/05/1960 BNCLCU60E10H501X", "Problema: IPERTENSIONE ESSENZIALE NON SPECIFICATA", "Allergia: AMLODIPINA",
                "Allergia: ALLERGIA POLLINI", "Terapia: AMLODIPINA 10CPR 5MG" }, sylenor.GetInfoEssenziali(Bianchi).Trim().Split(new[] { Environment.NewLine }, StringSplitOptions.None));

            sylenor.InserisciInRegistro(true, Bianchi, "REG0036");
            sylenor.InserisciInRegistro(true, Bianchi, "REG0001");
            // Both registry entries just added are removed, leaving registri with no rows.
            sylenor.AzzeraRegistroAutorizzazioni();
            Assert.Equal("\"0\"\r", sylenor.ExecuteSelect("SELECT count(*) FROM registri").Single());
        }

        private static string Serializza<T>(T valore)
        {
            using (var writer = new StringWriter())
            {
                // XmlSerializer over typeof(T) keeps the declared list type as the root;
                // StringWriter makes the declaration say utf-16.
                new System.Xml.Serialization.XmlSerializer(typeof(T)).Serialize(writer, valore);
                return writer.ToString();
            }
        }
    }
}
