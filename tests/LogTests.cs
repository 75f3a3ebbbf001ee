using System.IO;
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
            string file = Path.Combine(Path.GetTempPath(), "enc_" + System.Guid.NewGuid().ToString("N") + ".log");
            var repo = (Hierarchy)log4net.LogManager.CreateRepository("enc_" + System.Guid.NewGuid().ToString("N"));
            var layout = new PatternLayout("%message%newline");
            layout.ActivateOptions();
            var appender = new EncryptedRollingFileAppender { File = file, Layout = layout, AppendToFile = true, LockingModel = new log4net.Appender.FileAppender.MinimalLock() };
            appender.ActivateOptions();
            repo.Root.AddAppender(appender);
            repo.Configured = true;
            log4net.LogManager.GetLogger(repo.Name, "t").Info(new LoggerObject("paziente RSSMRA70A01H501U", "CF", "030"));
            repo.Shutdown();

            string written = File.ReadAllText(file).Trim();
            Assert.NotEqual("", written);
            Assert.DoesNotContain("RSSMRA70A01H501U", written);
        }

        [Fact]
        public void LoggerObjectWrapsTextAndKeepsJson()
        {
            Assert.Equal("testo", (string)new LoggerObject("testo", "CF", "030").Message["Value"]);
            Assert.Equal(5, (int)new LoggerObject("{\"a\":5}", "CF", "030").Message["a"]);
            JObject json = JObject.Parse(new LoggerObject("testo", "CF", "030").ToString());
            Assert.Equal("CF", (string)json["CodiceFiscale"]);
            Assert.Equal("testo", (string)json["Message"]["Value"]);
        }
    }
}
