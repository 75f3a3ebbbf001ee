using Utility.SMTPEmail;
using System;
using System.Collections.Generic;

namespace DAO_BASE
{
	public class MailManager
	{
		public MailManager()
		{
		}

	
        private static string GetSmtpPortByRegistry()
        {
            return (string) DAO.Sylenor.ManagerProxy.getInstance().PropertiesManager.getResourceForNation("", "smtpMailServerPort");
        }


        /// <summary>
        /// sendMail
        /// </summary>
        /// <param name="strFrom"> mail del mittente</param>
        /// <param name="strTo"> mail del destinatario</param>
        /// <param name="strSubject"> oggetto della mail</param>
        /// <param name="stream_to_attach"> contenuto del file allegato</param>
        /// <param name="stream_attach_name"> nome del file allegato</param>
        /// <param name="strBody">messaggio contenuto all'interno della mail</param>
        public static void sendEmail(string strFrom,
                                    string strTo,
                                    string strSubject,
                                    System.IO.MemoryStream stream_to_attach,
                                    string stream_attach_name,
                                    string strBody)
        {
            string smtp_client_port = GetSmtpPortByRegistry();

            Email mymailSend = new Email();
            mymailSend.sendEmail(strFrom,
                                strTo,
                                strSubject,
                                stream_to_attach,
                                stream_attach_name,
                                strBody,
                                smtp_client_port);
        }



        /// <summary>
        /// sendMail
        /// </summary>
        /// <param name="strFrom"> mail del mittente</param>
        /// <param name="strTo"> mail del destinatario</param>
        /// <param name="strSubject"> oggetto della mail</param>
        /// <param name="stream_list_to_attach"> elenco dei file allegati</param>
        /// <param name="strBody">messaggio contenuto all'interno della mail</param>
        public static void sendEmail(string strFrom,
                                    string strTo,
                                    string strSubject,
                                    List<PDFMemoryItem> stream_list_to_attach,
                                    string strBody)
        {
            string smtp_client_port = GetSmtpPortByRegistry();

            Email mymailSend = new Email();
            mymailSend.sendEmail(strFrom,
                                strTo,
                                strSubject,
                                stream_list_to_attach,
                                strBody,
                                smtp_client_port);
        }
       
        public static void SendEmailSSL(string from, string to, string subject, string file_to_attach, string body)
        {
            SendEmailSSL( from, to, subject, file_to_attach, body, String.Empty);
        }

        public static void SendEmailSSL(string from, string to, string subject, string file_to_attach, string body, string displayname)
        {	
			string smtp_client_port = GetSmtpPortByRegistry();

            Email mymailSend = new Email();
            mymailSend.SendEmailSSL(from, to, subject, file_to_attach, body, smtp_client_port, displayname);
        }


	}
}
