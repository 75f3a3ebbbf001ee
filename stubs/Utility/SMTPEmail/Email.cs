// Stand-in for the outside library Utility (Utility.dll): sending mail with System.Net.Mail.
// The SMTP server is the host named by the setting SMTP_HOST (environment; default this machine) on the port
// the caller passes (empty: 25).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;

namespace Utility.SMTPEmail
{
    public class PDFMemoryItem
    {
        public string Name { get; set; }
        public MemoryStream Stream { get; set; }
    }

    public class Email
    {
        public void sendEmail(string from, string to, string subject, MemoryStream attach, string attachName, string body, string smtpPort)
        {
            List<PDFMemoryItem> items = new List<PDFMemoryItem>();
            if (attach != null)
                items.Add(new PDFMemoryItem { Name = attachName, Stream = attach });
            sendEmail(from, to, subject, items, body, smtpPort);
        }

        public void sendEmail(string from, string to, string subject, List<PDFMemoryItem> attachments, string body, string smtpPort)
        {
            using (MailMessage message = new MailMessage(from, to, subject, body))
            {
                foreach (PDFMemoryItem item in attachments ?? new List<PDFMemoryItem>())
                {
                    item.Stream.Position = 0;
                    message.Attachments.Add(new Attachment(item.Stream, item.Name, "application/pdf"));
                }
                Send(message, smtpPort, false);
            }
        }

        public void SendEmailSSL(string from, string to, string subject, string fileToAttach, string body, string smtpPort, string displayName)
        {
            using (MailMessage message = new MailMessage(new MailAddress(from, displayName ?? string.Empty), new MailAddress(to)) { Subject = subject, Body = body })
            {
                if (!string.IsNullOrEmpty(fileToAttach))
                    message.Attachments.Add(new Attachment(fileToAttach));
                Send(message, smtpPort, true);
            }
        }

        static void Send(MailMessage message, string smtpPort, bool ssl)
        {
            string host = Environment.GetEnvironmentVariable("SMTP_HOST");
            int port;
            using (SmtpClient client = new SmtpClient(string.IsNullOrEmpty(host) ? "localhost" : host, int.TryParse(smtpPort, out port) ? port : 25) { EnableSsl = ssl })
                client.Send(message);
        }
    }
}
