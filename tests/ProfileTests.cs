/*
 * Exercises the Sylenor data layer against a throwaway SQLite-named database: a hand-built dBase
 * table read through each ITransCod search tag, licence gates reported by ProfileManager after
 * logging in, per-user certificate counters kept apart and reloaded at login, and lookups that
 * need HostDb opened first. Each test gets a new class instance, so the constructor sets
 * SYLENOR_DB to a fresh path and Dispose deletes that file afterwards.
 */
using System;
using System.IO;
using System.Text;
using Beans;
using DAO;
using Elvetia.Sylenor.Contract;
using Xunit;

namespace CregManagerApp.Tests
{
    /// <summary>
    /// The environment variable is process-wide, so tests sharing this collection run one after
    /// another rather than in parallel.
    /// </summary>
    [Collection("SYLENOR_DB")]
    public class ProfileTests : IDisposable
    {
        private readonly string db = Path.Combine(Path.GetTempPath(), "sylenor_" + Guid.NewGuid().ToString("N") + ".db3");

        public ProfileTests()
        {
            Environment.SetEnvironmentVariable("SYLENOR_DB", db);
        }

        public void Dispose()
        {
            File.Delete(db);
        }

        // chiave di un tag: i campi (larghi 10) uno dopo l'altro
        static string Chiave(params string[] valori)
        {
            // Each value is padded to 10 characters and joined, so Chiave("ES", "0031", "01") is
            // 30 characters with "0031" starting at position 10.
            return string.Concat(Array.ConvertAll(valori, v => v.PadRight(10)));
        }

        [Fact]
        public void TransCodSeeksByEachTag()
        {
            string[] campi = { "TIPO_COD", "CODICE_MW", "CODICE_ES", "BRANCA_MW", "BRANCA_ES" };
            string[][] righe = { new[] { "ES", "0031", "031.401", "01", "02" }, new[] { "es", "e01", "e01", "01", "03" } };
            string file = Path.Combine(Path.GetTempPath(), "transcod_" + Guid.NewGuid().ToString("N") + ".dbf");
            using (var w = new BinaryWriter(File.Create(file)))
            {
                // dBase III header: version 3, a zeroed three-byte date, then the record count as
                // a 32-bit integer.
                w.Write((byte)3); w.Write(new byte[3]); w.Write(righe.Length);
                // Header length is 32 bytes plus 32 per field plus the 0x0D terminator, 193 for
                // five fields; record length is the one-byte deletion flag plus five 10-character
                // fields, 51.
                w.Write((short)(33 + 32 * campi.Length)); w.Write((short)(1 + 10 * campi.Length)); w.Write(new byte[20]);
                foreach (string c in campi)
                {
                    // Each 32-byte field descriptor holds an 11-byte null-padded name, type 'C',
                    // four reserved bytes, length 10 and 15 bytes for decimals and reserved space.
                    w.Write(Encoding.ASCII.GetBytes(c.PadRight(11, '\0'))); w.Write((byte)'C'); w.Write(new byte[4]); w.Write((byte)10); w.Write(new byte[15]);
                }
                w.Write((byte)0x0D);
                foreach (string[] r in righe)
                {
                    // A space marks the record as not deleted; 0x1A then ends the file.
                    w.Write((byte)' ');
                    foreach (string v in r) w.Write(Encoding.ASCII.GetBytes(v.PadRight(10)));
                }
                w.Write((byte)0x1A);
            }
            using (ITransCod tc = new DAO.Sylenor.Sylenor().GetTransCod(file))
            {
                // The default tag matches tipo, Mw code and Mw branch.
                Assert.True(tc.Seek(Chiave("ES", "0031", "01")));
                Assert.Equal("031.401", tc.Get("CODICE_ES"));
                tc.SetTagCodiceMw();
                // The row stored as "es"/"e01" is found with an upper-case key, while Get returns
                // the stored lower-case value.
                Assert.True(tc.Seek(Chiave("ES", "E01")));
                Assert.Equal("e01", tc.Get("CODICE_ES"));
                tc.SetTagCodiceEs();
                Assert.True(tc.Seek(Chiave("ES", "031.401")));
                Assert.Equal("0031", tc.Get("CODICE_MW"));
                tc.SetTagCodiceBrancaEs();
                Assert.True(tc.Seek(Chiave("ES", "E01", "03")));
                Assert.Equal("01", tc.Get("BRANCA_MW"));
                tc.SetTagCodiceBrancaMW();
                // Row one has Mw branch "01", so "02" misses, and after a failed seek Get yields
                // an empty string.
                Assert.False(tc.Seek(Chiave("ES", "0031", "02")));
                Assert.Equal("", tc.Get("CODICE_ES"));
            }
            File.Delete(file);
        }

        [Fact]
        public void GatesRefuseWithoutLicence()
        {
            var sylenor = new DAO.Sylenor.Sylenor();
            string messaggio = "";
            using (var login = new LoginManager(sylenor))
                Assert.True(login.bAccept("medico", "medico", ref messaggio, null));
            // The "medico" account holds none of the three licences, which every false gate below
            // depends on.
            Assert.False(Globals.User.HaLicenza || Globals.User.HaLicenza_solo_inps || Globals.User.HaLicenza_solo_mef);
            var paziente = new Paziente { CFTitolare = Globals.User.CodiceFiscale };
            using (var pm = new ProfileManager(sylenor))
            {
                Assert.False(pm.IsCertMalAvailable);
                Assert.False(pm.IsSendToMefAvailable);
                Assert.False(pm.IsSendToMefEnabled);
                Assert.False(pm.IsEsentiRedditoEnabled);
                Assert.False(pm.CanMakeIllnessCertificate(paziente));
                // The counter is saved even though certificates are refused, and a new user starts
                // from zero, so the stored option reads "1".
                pm.IncrementIllnessCertificate();
                Assert.Equal("1", sylenor.GetOpzione(TipoOpzione.Utente, "progressivo_invio_cert_malattia"));
            }
            using (var pm = new ProfileManager(sylenor, true))
            {
                // With the extra true argument the same user passes the gates, yet
                // IsScanMefEnabled stays false.
                Assert.True(pm.IsCertMalAvailable);
                Assert.True(pm.IsSendToMefAvailable);
                Assert.True(pm.IsSendToMefEnabled);
                Assert.False(pm.IsScanMefEnabled);
                Assert.True(pm.CanMakeIllnessCertificate(paziente));
            }
            sylenor.Disconnetti();
        }

        [Fact]
        public void CertificateCountersSavedApartAndReadAtLogin()
        {
            var sylenor = new DAO.Sylenor.Sylenor();
            string messaggio = "";
            using (var login = new LoginManager(sylenor))
                Assert.True(login.bAccept("medico", "medico", ref messaggio, null));
            using (var pm = new ProfileManager(sylenor))
            {
                pm.IncrementIllnessCertificate();
                pm.IncrementIllnessCertificate();
                pm.IncrementInvaliditaCertificate();
            }
            // Logging in again reloads the user, showing the illness and invalidity counters were
            // stored separately.
            using (var login = new LoginManager(sylenor))
                Assert.True(login.bAccept("medico", "medico", ref messaggio, null));
            Assert.Equal(2, Globals.User.ProgressivoInvioCertMalattia);
            Assert.Equal(1, Globals.User.ProgressivoInvioCertInvalidita);
            sylenor.Disconnetti();
        }

        [Fact]
        public void MilleCabVersionAndExemptionFromHostDb()
        {
            // HostDb is opened and closed once before the lookups so its database is in place.
            HostDb.HostDatabase.Open().Dispose();
            Assert.Equal("700", ProfileManager.GetMilleCabVersion());
            // The same code maps to a regional code for "030" and to an empty string for "020".
            Assert.Equal("031.401.9", DAO.Sylenor.Sylenor.codice_esenzione_sylenor_to_regionale("0031", "030", null));
            Assert.Equal("", DAO.Sylenor.Sylenor.codice_esenzione_sylenor_to_regionale("0031", "020", null));
        }
    }
}
