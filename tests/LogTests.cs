/*
 * Checks that the encrypting log appender never writes the marker text in clear, both when its key
 * can be read and when it cannot, that the DAO_BASE.log error entry shows its detail only when the
 * develop_log registry value is "yes", and how LoggerObject shapes its JSON. ScriviCifrato builds
 * a private log4net repository around one appender, logs one entry, shuts the repository down and
 * returns what reached the file.
 */
using System.IO;
using DAO.Sylenor;
using Microsoft.Win32;
using Elvetia.Log;
using log4net.Core;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using Newtonsoft.Json.Linq;
using Xunit;

namespace CregManagerApp.Tests
{
    public class LogTests
    {
        [Fact]
        public void EncryptedAppenderWritesNoClearText()
        {
            Assert.DoesNotContain("RSSMRA70A01H501U", ScriviCifrato());
            // the encryption key can't be had (crypto.key beside the program is unreadable): nothing is written in clear
            string chiave = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "crypto.key");
            if (File.Exists(chiave))
                File.Move(chiave, chiave + ".bak");
            // A directory at the key's path makes any attempt to read it as a file fail; the
            // finally block removes it and restores any renamed key, even when the assertion
            // throws.
            Directory.CreateDirectory(chiave);
            try
            {
                // Passing false requires the file to stay empty or absent here.
                Assert.DoesNotContain("RSSMRA70A01H501U", ScriviCifrato(false));
            }
            finally
            {
                Directory.Delete(chiave);
                if (File.Exists(chiave + ".bak"))
                    File.Move(chiave + ".bak", chiave);
            }
        }

        static string ScriviCifrato(bool scritto = true)
        {
            // Unique file and repository names keep the two calls in one test, and parallel runs,
            // from sharing an appender or log file.
            string file = Path.Combine(Path.GetTempPath(), "enc_" + System.Guid.NewGuid().ToString("N") + ".log");
            var repo = (Hierarchy)log4net.LogManager.CreateRepository("enc_" + System.Guid.NewGuid().ToString("N"));
            var layout = new PatternLayout("%message%newline");
            layout.ActivateOptions();
            var appender = new EncryptedRollingFileAppender { File = file, Layout = layout, AppendToFile = true, LockingModel = new log4net.Appender.FileAppender.MinimalLock() };
            appender.ActivateOptions();
            repo.Root.AddAppender(appender);
            repo.Configured = true;
            log4net.LogManager.GetLogger(repo.Name, "t").Info(new LoggerObject("paziente RSSMRA70A01H501U", "CF", "030"));
            // Shutdown closes the appender, so its output is flushed to the file before it is
            // read.
            repo.Shutdown();

            string written = File.Exists(file) ? File.ReadAllText(file).Trim() : "";
            // With scritto true the file must hold something, which the caller then checks is not
            // the clear text.
            Assert.Equal(scritto, written != "");
            return written;
        }

        [Fact]
        public void DaoBaseLogEncryptedUnlessDevelopLog()
        {
            string log = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "log", "DAO_BASE.log");
            using (RegistryKey gate = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Elvetia-Teltaza\mw_gate"))
            {
                foreach (string develop in new[] { "no", "yes" })
                {
                    gate.SetValue("develop_log", develop);
                    // Remembering the current length lets the check look only at what this
                    // iteration appends, since the log keeps growing across runs.
                    long inizio = File.Exists(log) ? new FileInfo(log).Length : 0;
                    Assert.ThrowsAny<System.Exception>(() => DaoTools.GetMetadatiIHE("", null, "LAZIO", "SATPE", "", DaoTools.DocumentTypes.CDA, null));
                    // ReadWrite sharing lets the file be opened while the logger may still hold
                    // it.
                    using (var stream = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        stream.Position = inizio;
                        string scritto = new StreamReader(stream).ReadToEnd();
                        Assert.Contains("ERROR ToolsLogger - ", scritto);
                        // The "ERROR ToolsLogger - " prefix shows in both cases, but the exception
                        // detail is readable only when develop_log is "yes".
                        Assert.Equal(develop == "yes", scritto.Contains("GetMetadatiIHE: eccezione 1"));
                    }
                }
                gate.DeleteValue("develop_log");
            }
        }

        [Fact]
        public void LoggerObjectWrapsTextAndKeepsJson()
        {
            // Plain text is wrapped as {"Value": text}, while text that parses as JSON is kept as
            // its own object, so "a" reads back as 5.
            Assert.Equal("testo", (string)new LoggerObject("testo", "CF", "030").Message["Value"]);
            Assert.Equal(5, (int)new LoggerObject("{\"a\":5}", "CF", "030").Message["a"]);
            JObject json = JObject.Parse(new LoggerObject("testo", "CF", "030").ToString());
            Assert.Equal("CF", (string)json["CodiceFiscale"]);
            Assert.Equal("testo", (string)json["Message"]["Value"]);
        }
    }
}
