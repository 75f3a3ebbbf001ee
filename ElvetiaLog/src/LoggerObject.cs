/*
 * Holds a log message with two string fields, keeping the message either as a JObject or as its
 * string form. Message parses the string on first read: text that is a JSON object is parsed, and
 * any other text becomes {"Value": text}. The result is cached in jMessage.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace Elvetia.Log
{
    public class LoggerObject
    {
        private string message;
        private string codiceFiscale;
        private string regione;
        private JObject jMessage;

        public LoggerObject(object message, string codiceFiscale, string regione)
        {
            // Only an exact JObject type takes this branch; a null message throws on GetType.
            if (message.GetType() == typeof(JObject))
            {
                this.message = null;
                jMessage = message as JObject;
            }
            else
            {
                this.message = message.ToString();
                jMessage = null;
            }
            
            this.codiceFiscale = codiceFiscale;
            this.regione = regione;
        }
        
        public JObject Message
        {
            get
            {
                if (jMessage != null)
                return jMessage;
                else if (message == null)
                    return new JObject();
                else
                {
                    //prova a convertire il messaggio in json
                    try
                    {
                        // Fails for text that is not a JSON object, such as "abc" or "[1]", which
                        // then goes to the catch.
                        jMessage = JObject.Parse(message);
                    }
                    catch (Exception)
                    {
                        jMessage = new JObject();
                        jMessage.Add("Value", message);
                    }
                    return jMessage;
                }

            }
            set
            {
                // Setting null makes the next read parse the stored string again, or return an
                // empty JObject when the object was built from a JObject.
                jMessage = value;
            }
        }

        public string CodiceFiscale
        {
            get
            {
                return codiceFiscale;
            }

            set
            {
                this.codiceFiscale = value;
            }
        }

        public string Regione
        {
            get
            {
                return regione;
            }

            set
            {
                this.regione = value;
            }
        }

        public override string ToString()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
