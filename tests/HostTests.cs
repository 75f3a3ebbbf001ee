using System;
using System.IO;
using System.Linq;
using Beans;
using Xunit;

namespace CregManagerApp.Tests
{
    /// <summary>DAO.Sylenor in COM mode over the host stand-in "Sylenor.Server", each test on its own new host DB.</summary>
    [Collection("SYLENOR_DB")]
    public class HostTests : IDisposable
    {
        private const string Bianchi = "30303030303030303030303030303030303030303031"; // hex of 0000000000000000000001
        private readonly DAO.Sylenor.Sylenor sylenor = new DAO.Sylenor.Sylenor();
        private readonly string db = Path.Combine(Path.GetTempPath(), "sylenor_" + Guid.NewGuid().ToString("N") + ".db3");

        public HostTests()
        {
            Environment.SetEnvironmentVariable("SYLENOR_DB", db);
            sylenor.Connetti("test", "1", "medico", "medico");
        }

        public void Dispose()
        {
            sylenor.Disconnetti();
            File.Delete(db);
        }

        [Fact]
        public void ConnettiRifiutaPasswordErrata()
        {
            Assert.Equal("RSSMRA70A01H501U", sylenor.User.CodiceFiscale);
            Assert.ThrowsAny<Exception>(() => new DAO.Sylenor.Sylenor().Connetti("test", "1", "medico", "sbagliata"));
        }

        [Fact]
        public void PazientiPerCodiceFiscaleENome()
        {
            Assert.Equal(Bianchi, sylenor.GetIdPazienteByCodiceFiscale("BNCLCU60E10H501X"));
            Assert.Equal("BNCLCU60E10H501X", sylenor.GetPaziente(Bianchi).CodiceFiscale);
            Assert.Equal(new[] { "VERDI" }, sylenor.GetListaPazienti("VER", "", 10).Select(p => p.Cognome));
        }

        [Fact]
        public void ListaProblemi()
        {
            Assert.Equal("401.9", sylenor.GetListaProblemi(Bianchi, false).Single().Icd9);
        }

        [Fact]
        public void AccertamentoConImpegnativaEPubl()
        {
            sylenor.SelectSingle(Bianchi);
            string esame = sylenor.AggiungiAccertamento("B123", "01");
            sylenor.AggiornaRao(Bianchi, esame, "RAO10101");
            string impegnativa = sylenor.GetIdImpegnativaFromIdAccertamento(Utility.GenericUtils.esa2string(esame));
            string publ = sylenor.GeneraPublImpegnativaString(Bianchi, impegnativa);

            var xml = System.Xml.Linq.XElement.Parse(publ);
            Assert.Equal("B123", xml.Descendants("codice_accertamento").Single().Value);
            Assert.Equal(sylenor.GetExtendedImpegnativa(Bianchi, impegnativa, "BAR1BAR2"), xml.Descendants("iup").Single().Value);
            Assert.StartsWith("030", sylenor.GetExtendedImpegnativa(Bianchi, impegnativa, "NRE"));
            Assert.Equal(DateTime.Today.ToString("yyyyMMdd"), xml.Descendants("data_impegnativa").Single().Value);
            Assert.Single(sylenor.ExecuteSelect("SELECT rowid FROM cart_accert WHERE codice_giustificazione_prescrizione = 'RAO10101'"));
        }

        [Fact]
        public void OpzioniUtenteEAssociante()
        {
            sylenor.SetOpzione(TipoOpzione.Utente, "cm_folder", "/tmp/cm");
            Assert.Equal("/tmp/cm", sylenor.GetOpzione(TipoOpzione.Utente, "cm_folder"));
            Assert.Equal("DOTT. MARIO ROSSI", sylenor.GetOpzionePerAssociante("RSSMRA70A01H501U", "timbro_riga1"));
        }

        [Fact]
        public void RegistroEAvviso()
        {
            sylenor.InserisciInRegistro(true, Bianchi, "REG0036");
            sylenor.InserisciAvviso(Bianchi, "CREG_STAMPA_PRESCRIZIONI");
            Assert.Equal("BIANCHI", sylenor.GetPazientiPerRegistro(sylenor.User.IdMw, "REG0036").Single().Cognome);
            Assert.Single(sylenor.ExecuteSelect("SELECT testo FROM avvisi WHERE testo = 'CREG_STAMPA_PRESCRIZIONI'"));
        }

        [Fact]
        public void SqlDelProgramma()
        {
            Assert.True(sylenor.ExecuteCommand("UPDATE nos_002 SET pa_drevoca = '2020-01-01' WHERE codice = '0000000000000000000002'"));
            Assert.Equal(new[] { "VRDNNA75B60F205Z" }, sylenor.GetListaCodiciFiscaliPazientiDaNonModificarePerUtente("0000001"));
            Assert.Equal("medico", sylenor.GetListaUtenti().Single().Username);
            Assert.False(sylenor.ExecuteCommand("UPDATE tabella_inesistente SET x = 1"));
        }
    }
}
