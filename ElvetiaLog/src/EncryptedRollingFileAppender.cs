using Microsoft.Win32;
using System;
using System.Linq;
using log4net.Appender;
using log4net.Core;
using log4net.Util;
using log4net.Layout;
using Utility.Crypto.LicenseKeyLib;
using System.Reflection;
using Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Elvetia.Log
{
    public class EncryptedRollingFileAppender : RollingFileAppender
    {
        protected override void Append(LoggingEvent loggingEvent)
        {
            try
            {
                LoggerObject message = loggingEvent.MessageObject as LoggerObject;
                string valueMessage = message?.Message["Value"]?.ToString();
                valueMessage = !string.IsNullOrEmpty(valueMessage)? valueMessage : loggingEvent.MessageObject.ToString();
                //cripta il campo value
                string toAppendMessage = valueMessage;
                //per il pacchetto di debug in sviluppo infatti non c'è la chiave di cifratura, 
                //quindi non sarebbe possibile leggere i log su p7 se non fosse disabilitata la cifratura della stringa del message
                if (!IsGateDevelopLogging())
                {
                    toAppendMessage = Crypto.EncryptText(valueMessage);
                }

                //inserisco il dato all'interno loggingEvent da loggare
                System.Reflection.FieldInfo field = typeof(log4net.Core.LoggingEvent).GetField("m_data", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                LoggingEventData data = (LoggingEventData)field.GetValue(loggingEvent);
                data.Message = toAppendMessage;
                field.SetValue(loggingEvent, data);
                base.Append(loggingEvent);
            }
            catch (Exception ex)
            {
                ErrorHandler.Error("EncryptedRollingFileAppender: messaggio non cifrato, non scritto", ex);
            }
        }

        private bool IsGateDevelopLogging()
        {
            try
            {
                using (RegistryKey elvetiaGateRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Elvetia-Teltaza\mw_gate"))
                {
                    return (string)elvetiaGateRegKey?.GetValue("develop_log") == "yes" ? true : false;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
