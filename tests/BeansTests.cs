/*
 * Checks the Beans library without the main window or a database, except the last test, which
 * shows a control on a form. MWConvert.ToPazienteMW is fed a full-record XML template whose only
 * placeholder is Rossi's birth date, so the same text gives a valid case and a bad date case. The
 * bean tests read fields through ValueFromKey after setting properties or calling Load with
 * parallel key and value arrays. Other tests round-trip printer settings through XML, read sample
 * types from text, convert enum codes both ways and check the base plugin's status and lock
 * message.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Beans;
using Beans.Beans;
using Beans.Controls;
using Beans.Printer.old;
using Xunit;

namespace CregManagerApp.Tests
{
    public class BeansTests
    {
        /// <summary>
        /// Three PAZIENTE elements: P1 Rossi with a full record, P2 Bianchi and a third, Verdi,
        /// with no io_id_paziente; an exemption and a pressure belong to P1, one problem to P2 and
        /// one to P9, which matches no patient. This is a string.Format template, so a literal
        /// brace added here must be doubled.
        /// </summary>
        private const string Cartella =
            "<Cartella_Completa><Elenco_pazienti>" +
            "<PAZIENTE io_id_paziente='P1'><PERSONA><cognome>Rossi</cognome><codice_fiscale>RSSMRA70A01H501U</codice_fiscale><sesso>F</sesso>" +
            "<NASCITA><data_evento>{0}</data_evento></NASCITA><RESIDENZA><INDIRIZZO><via_piazza>Via Roma</via_piazza><cap>20100</cap><comune>Milano</comune><sigla_provincia>MI</sigla_provincia></INDIRIZZO></RESIDENZA></PERSONA>" +
            "<ASL_DI_ASSISTENZA><ASL><codice_asl>301</codice_asl></ASL></ASL_DI_ASSISTENZA><MMG><codice_regionale_mmg>123456</codice_regionale_mmg></MMG></PAZIENTE>" +
            "<PAZIENTE io_id_paziente='P2'><PERSONA><cognome>Bianchi</cognome><sesso>M</sesso></PERSONA></PAZIENTE><PAZIENTE><PERSONA><cognome>Verdi</cognome></PERSONA></PAZIENTE></Elenco_pazienti>" +
            "<Elenco_esenzioni><ESENZIONE io_id_paziente='P1'><CODICE_ESENZIONE codice='031' tipo_codice='E'/><data_rilascio>2020-05-10</data_rilascio><data_scadenza>2025-05-10</data_scadenza><numero_esenzione>77</numero_esenzione></ESENZIONE></Elenco_esenzioni>" +
            "<Elenco_problemi><PROBLEMA io_id_paziente='P2'><nome_problema>Ipertensione</nome_problema><codice_icd9_cm>401.9</codice_icd9_cm><data_inizio>2019-01-02</data_inizio></PROBLEMA>" +
            "<PROBLEMA io_id_paziente='P9'><codice_icd9_cm>250</codice_icd9_cm></PROBLEMA></Elenco_problemi>" +
            "<Elenco_misure_pressione><PRESSIONE io_id_paziente='P1'><data_esecuzione>2021-03-04</data_esecuzione><pressione_minima>80</pressione_minima><pressione_massima>130</pressione_massima></PRESSIONE></Elenco_misure_pressione>" +
            "</Cartella_Completa>";

        [Fact]
        public void ToPazienteMWBuildsPatientsWithTheirRecords()
        {
            var pazienti = MWConvert.ToPazienteMW(string.Format(Cartella, "1970-01-01"));
            // Two patients: Verdi, who has no id, is expected to be left out.
            Assert.Equal(2, pazienti.Count);
            PazienteMW rossi = pazienti.Single(p => p.Cognome == "Rossi"), bianchi = pazienti.Single(p => p.Cognome == "Bianchi");
            Assert.Equal(new DateTime(1970, 1, 1), rossi.DataNascita);
            Assert.Equal(Sesso.Femmina, rossi.Sesso);
            Assert.Equal("Milano", rossi.Residenza.Comune.Nome);
            Assert.Equal("301", rossi.Assistenza.Codice);
            Assert.Equal("123456", rossi.Medico.CodiceRegionale);
            Esenzione esenzione = rossi.Esenzioni.Single();
            // The code comes from the codice attribute, Sigla from tipo_codice and Numero from
            // numero_esenzione.
            Assert.Equal(new[] { "031", "E", "77" }, new[] { esenzione.Codice, esenzione.Sigla, esenzione.Numero });
            Assert.Equal(new DateTime(2020, 5, 10), esenzione.DataRilascio);
            Assert.Equal(new DateTime(2025, 5, 10), esenzione.DataScadenza);
            MisurePressione pressione = rossi.Pressioni.Single();
            Assert.Equal(new[] { "80", "130" }, new[] { pressione.Minima, pressione.Massima });
            Assert.Equal(new DateTime(2021, 3, 4), pressione.DataEsecuzione);
            // The P9 problem attaches to nobody, and Rossi gets none.
            Assert.Empty(rossi.Problemi);
            Problema problema = bianchi.Problemi.Single();
            Assert.Equal("401.9", problema.Icd9);
            Assert.Equal(new DateTime(2019, 1, 2), problema.DataInizio);
            Assert.Equal(Sesso.Maschio, bianchi.Sesso);
        }

        [Fact]
        public void ToPazienteMWGivesNullWithoutPatients()
        {
            // A record with no patients gives null, not an empty list.
            Assert.Null(MWConvert.ToPazienteMW("<Cartella_Completa><Elenco_pazienti/></Cartella_Completa>"));
        }

        [Fact]
        public void ToPazienteMWRejectsDateNotInMWFormat()
        {
            // The same template with a day/month/year birth date throws FormatException.
            Assert.Throws<FormatException>(() => MWConvert.ToPazienteMW(string.Format(Cartella, "01/01/1970")));
        }

        [Fact]
        public void BeansGiveFieldsByKey()
        {
            var paziente = new Paziente { Nome = "Mario", DataNascita = new DateTime(1980, 3, 7), Sesso = Sesso.Maschio, IdMw = new IdMwPatient("0000000000000000000001") };
            paziente.Domicilio.Via = "Roma";
            paziente.Domicilio.Numero = "5";
            Assert.Equal("Mario", paziente.ValueFromKey("nome"));
            // Dates are read back as yyyy-MM-dd and Sesso.Maschio as "M".
            Assert.Equal("1980-03-07", paziente.ValueFromKey("data_nascita"));
            Assert.Equal("M", paziente.ValueFromKey("sesso"));
            // Street and number are joined with one space.
            Assert.Equal("Roma 5", paziente.ValueFromKey("domicilio_indirizzo"));
            // Each character of the 22-character id as two hex digits: 21 zeros give "30" each and
            // the final "1" gives "31".
            Assert.Equal("30303030303030303030303030303030303030303031", paziente.ValueFromKey("hex_id_paziente_mw"));

            var esenzione = new Esenzione();
            // Keys and values are matched by position; the date goes in as DateTime.ToString in
            // the current culture.
            esenzione.Load(new[] { "codice_nazionale_esenzione", "data_rilascio", "data_scadenza" }, new[] { "048", new DateTime(2020, 5, 10).ToString(), "" });
            Assert.Equal("048", esenzione.ValueFromKey("codice_nazionale_esenzione"));
            Assert.Equal("2020-05-10", esenzione.ValueFromKey("data_rilascio"));
            // An empty value for a date is shown as "[N/A]".
            Assert.Equal("[N/A]", esenzione.ValueFromKey("data_scadenza"));
        }

        [Fact]
        public void BeansLoadUnparsableDateAsMissing()
        {
            var accertamento = new Accertamento();
            accertamento.Load(new[] { "data_richiesta" }, new[] { "" });
            // For Accertamento an empty date is read back as "", unlike Esenzione above.
            Assert.Equal("", accertamento.ValueFromKey("data_richiesta"));
            var terapia = new Terapia();
            terapia.Load(new[] { "data_prescrizione" }, new[] { "[N/A]" });
            // For Terapia the text "[N/A]" is read back unchanged.
            Assert.Equal("[N/A]", terapia.ValueFromKey("data_prescrizione"));
        }

        [Fact]
        public void NewPazienteGivesEmptyTextForUnknownKeyAndMissingId()
        {
            var paziente = new Paziente();
            // An unknown key and an id that was never set both give "" rather than throwing.
            Assert.Equal("", paziente.ValueFromKey("chiave_sconosciuta"));
            Assert.Equal("", paziente.ValueFromKey("hex_id_paziente_mw"));
            Assert.Null(paziente.Id);
        }

        [Fact]
        public void PrintersInfoSurvivesXmlRoundTrip()
        {
#pragma warning disable 612
            // Warning 612 is the one for members marked obsolete without a message; it is silenced
            // around the use of these members.
            var info = new PrintersInfo { DefaultPrinter = "Laser", StampaMaiGrassetto = true };
            info.Printer_info_add(new PrinterInfo("Laser", "10", "20"));
            // Serialize and Deserialize are expected to keep the default printer, the bold flag
            // and each printer's margins.
            PrintersInfo letto = PrintersInfo.Deserialize(info.Serialize());
#pragma warning restore 612
            Assert.Equal("Laser", letto.DefaultPrinter);
            Assert.True(letto.StampaMaiGrassetto);
            PrinterInfo printer = letto.Printer_info_get("Laser");
            // ML and MT keep the second and third constructor arguments.
            Assert.Equal(new[] { "10", "20" }, new[] { printer.ML, printer.MT });
        }

        [Fact]
        public void PrelievoFactoryReadsTypeNamesAndHostText()
        {
            // A sample type name gives a single sample with MW code 1319.
            Assert.Equal("1319", Prelievo.PrelievoFactory("Sangue Venoso").Single().CodiceMW);
            var prelievi = Prelievo.PrelievoFactory("prel: capil. 2,citol.");
            // Host text gives one sample per item in the order written: "capil. 2" has quantity 2,
            // and "citol." with no number has 1.
            Assert.Equal(new[] { "91.49.1:2", "91.48.4:1" }, prelievi.Select(p => p.CodiceNT + ":" + p.Quantita));
            // Text with no known sample gives an empty list, not null.
            Assert.Empty(Prelievo.PrelievoFactory("altro"));
        }

        [Fact]
        public void UtilsConvertCodesBothWays()
        {
            // Only these five user types are round-tripped; the other loops cover every value of
            // their enum.
            foreach (TipoUtente t in new[] { TipoUtente.Amministratore, TipoUtente.Titolare, TipoUtente.Sostituto, TipoUtente.Collaboratore, TipoUtente.Infermiere })
                Assert.Equal(t, Utils.StringToTipoUtente(Utils.TipoUtenteToString(t)));
            foreach (SOVPType t in Enum.GetValues(typeof(SOVPType)))
                Assert.Equal(t, Utils.StringToSovpType(Utils.SOVPTypeToString(t)));
            foreach (TipoAssistito t in Enum.GetValues(typeof(TipoAssistito)))
                Assert.Equal(t, Utils.ConvertTipoAssistito(Utils.TipoAssistitoToString(t)));
            foreach (TipoDurataTerapia t in Enum.GetValues(typeof(TipoDurataTerapia)))
                Assert.Equal(t, Utils.StringToTipoDurataTerapia(Utils.TipoDurataTerapiaToString(t)));
            foreach (TipoAllegato t in Enum.GetValues(typeof(TipoAllegato)))
                Assert.Equal(t, Utils.ConvertTipoAllegato(Utils.ConvertTipoAllegato(t)));
            foreach (TipoImpegnativa t in Enum.GetValues(typeof(TipoImpegnativa)))
                Assert.Equal(t, Utils.ConvertTipoImpegnativa(Utils.ConvertTipoImpegnativa(t)));
            foreach (StatoAffiliazione t in Enum.GetValues(typeof(StatoAffiliazione)))
                Assert.Equal(t, Utils.ConvertStatoRevoca(Utils.ConvertStatoRevoca(t)));
            foreach (Convenzione t in Enum.GetValues(typeof(Convenzione)))
                Assert.Equal(t, Utils.ConvertConvenzione(Utils.ConvertConvenzione(t)));
            foreach (string fatto in new[] { "A", "B", "C", "D", "E", "F" })
            {
                var luogo = Utils.StringToLuogoEsecuzioneVaccino(fatto);
                // The letter maps to a pair of values, and both are needed to get the same letter
                // back.
                Assert.Equal(fatto, Utils.LuogoEsecuzioneVaccinoToString(luogo.Key, luogo.Value));
            }
            Assert.Equal("T", Utils.TipoUtenteToString(TipoUtente.Titolare));
            // Same hex scheme as hex_id_paziente_mw: "0" gives "30" and "1" gives "31".
            Assert.Equal("3031", Utils.ConvertToHex("01"));
            Assert.Equal("01", Utils.ConvertHexToString("3031"));
            Assert.Equal("LS", Utils.GetPrefissoRegione("030"));
        }

        [Fact]
        public void UtilsRefuseUnknownUserAndSovpCodes()
        {
            // ThrowsAny accepts an exception of any type, so only the fact that something is
            // thrown is checked.
            Assert.ThrowsAny<Exception>(() => Utils.StringToTipoUtente("?"));
            Assert.ThrowsAny<Exception>(() => Utils.StringToSovpType("?"));
        }

        [Fact]
        public void BasePluginShowsStatusAndLock()
        {
            using (var form = new Form())
            {
                var plugin = new ctrl_basePlugin();
                form.Controls.Add(plugin);
                // The form is shown because a control's Visible reads true only when its parents
                // are shown too.
                form.Show();
                plugin.SetStatus(Color.Red);
                plugin.load(true);
                // SetStatus colors the status label; load(true) shows the lock message and
                // load(false) hides it.
                Assert.Equal(Color.Red, plugin.lbl_Status.BackColor);
                Assert.True(plugin.txt_LockMessage.Visible);
                plugin.load(false);
                Assert.False(plugin.txt_LockMessage.Visible);
            }
        }
    }
}
