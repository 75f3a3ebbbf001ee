using System;
using System.IO;
using System.Linq;
using Beans;
using DAO;
using Mono.Data.Sqlite;
using Utility;
using Xunit;

namespace CregManagerApp.Tests
{
    // Back-end mode of DAO (MillepatPorting, what Sylenor calls when connected with a DBConnectionParams) over MilleBridge,
    // each test on its own new host database built from HostDb's schema and seed.
    public class MilleBridgeTests
    {
        private static readonly IdMwPatient Bianchi = new IdMwPatient("0000000000000000000001");

        private static DBConnectionParams NuovoDb(string sql = "")
        {
            string path = Path.Combine(Path.GetTempPath(), "mb-" + Guid.NewGuid().ToString("N") + ".db3");
            using (var conn = new SqliteConnection("Data Source=" + path + ";Version=3;"))
            using (var cmd = conn.CreateCommand())
            {
                conn.Open();
                cmd.CommandText = Risorsa("schema.sql") + Risorsa("seed.sql") + sql;
                cmd.ExecuteNonQuery();
            }
            return new DBConnectionParams { Database = path };
        }

        private static string Risorsa(string nome)
        {
            using (var r = new StreamReader(typeof(HostDb.HostDatabase).Assembly.GetManifestResourceStream("HostDb." + nome)))
                return r.ReadToEnd() + "\n";
        }

        [Fact]
        public void LoginReadsTheDoctorAndHisOptions()
        {
            var db = NuovoDb();
            User medico = MillepatPorting.Connetti("medico", "MEDICO", db);
            Assert.Equal("0000001", medico.IdMw.IdStr);
            Assert.Equal("RSSMRA70A01H501U", medico.CodiceFiscale);
            Assert.Equal("123456", medico.CodiceRegionale);
            Assert.Equal("301", medico.CodiceAsl);
            Assert.Equal("DOTT. MARIO ROSSI", medico.TimbroRicetta.Riga1);
            Assert.Equal("true", MillepatPorting.GetOpzionePerAssociante("RSSMRA70A01H501U", "ho_miei_nre", db));
            Assert.Equal("0000001", MillepatPorting.GetListaUtenti(db).Single().IdMw.IdStr);
            Assert.Throws<Exception>(() => MillepatPorting.Connetti("medico", "sbagliata", db));
        }

        [Fact]
        public void PatientsAreSearchedAndReadWithTheirDoctor()
        {
            var db = NuovoDb("UPDATE pazienti SET decesso = '2023-01-01' WHERE codice = '0000000000000000000003';");
            var trovati = MillepatPorting.GetListaPazienti("", "", false, false, 0, "0000001", false, db);
            Assert.Equal(new[] { "BIANCHI", "VERDI" }, trovati.Select(p => p.Cognome));
            Assert.Equal(3, MillepatPorting.GetListaPazienti("", "", false, true, 0, "0000001", false, db).Count);
            Paziente p1 = MillepatPorting.GetPaziente(Bianchi, db);
            Assert.Equal("BNCLCU60E10H501X", p1.CodiceFiscale);
            Assert.Equal("H501", p1.CodiceCatastaleComuneNascita);
            Assert.Equal("F205", p1.Residenza.Comune.CodiceCatastale);
            Assert.Equal("RSSMRA70A01H501U", p1.CFTitolare);
            Assert.Equal(new DateTime(1960, 5, 10), p1.DataNascita);
            Assert.Equal("VERDI|ANNA", MillepatPorting.GetNominativoPazienteByCodiceFiscale(new IdMwUser("0000001"), "VRDNNA75B60F205Z", db));
            Assert.Equal("058091", MillepatPorting.GetIstatFromDenominazione("Roma", db));
        }

        [Fact]
        public void ClinicalListsComeFromThePatientRecord()
        {
            var db = NuovoDb("INSERT INTO pressione (codice, data_esecuzione, pressione_minima, pressione_massima) VALUES ('0000000000000000000001', '2024-02-01', '80', '130');"
                + "INSERT INTO cart_terap (codice, co_codifa, data_open, te_c_flag) VALUES ('0000000000000000000001', '012745093', '2024-02-01', 'C'), ('0000000000000000000001', '012745093', '2024-02-02', '');");
            Problema pb = MillepatPorting.GetListaProblemi(Bianchi, true, true, db).Single();
            Assert.Equal("401.9", pb.Icd9);
            Assert.Equal(pb.IdProblemaMw, pb.Id);
            Assert.Equal("401.9", MillepatPorting.GetNosologici("ipertensione", db).Single().Codice);
            MisurePressione pa = MillepatPorting.GetListaRilevamentiPressione(Bianchi, db).Single();
            Assert.Equal("130", pa.Massima);
            Assert.Equal(new DateTime(2024, 2, 1), pa.DataEsecuzione);
            Assert.Equal(2, MillepatPorting.GetTerapiePaziente(Bianchi, false, false, db).Count);
            Assert.Equal("012745093", MillepatPorting.GetTerapiePaziente(Bianchi, true, false, db).Single().CodiceMinsan);
            Assert.Empty(MillepatPorting.GetListaProblemi(new IdMwPatient("0000000000000000000002"), false, false, db));
        }
    }
}
