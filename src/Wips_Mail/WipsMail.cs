/*
 * Exposes a COM-visible class that sends one email over SMTP and reports the outcome as a string
 * instead of throwing. PosaljiMail builds the message, passes the pipe-separated attachment list
 * to DajPriloge to fill its attachment collection, sets up an SMTP client with the given
 * credentials, and sends. It returns "OK" on success, or the chain of exception messages on
 * failure. Verzija returns the assembly version string.
 */
using System;
using System.Net;
using System.Net.Mail;
using System.Runtime.InteropServices;
using System.Text;

namespace WipsMail
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ProgId("zaltavel.WipsMail")]
    public class WipsMail
    {
        [ComVisible(true)]
        public string Verzija()
        {
            return System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }

        [ComVisible(true)]
        public string PosaljiMail(string to, string body, string subject, string fromAddress, string fromDisplay, 
            string attachments, string credentialUser, string credentialPassword, string host = "smtp.gmail.com", int port = 587,
            int ssl = 1, int isHTML = 0)
        {
            // Sets TLS 1.2 on the process-wide ServicePointManager before sending, so the setting
            // also applies to later connections in the same process.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
            string rez = "";
            try
            {
                MailMessage message = new MailMessage();
                message.Body = body;
                // The integer flags treat any nonzero value as true; ssl below works the same way.
                message.IsBodyHtml = (isHTML != 0);
                // To.Add accepts a comma-separated list, so the to argument may name several
                // recipients.
                message.To.Add(to);
                message.From = new MailAddress(fromAddress, fromDisplay, Encoding.UTF8);
                message.Subject = subject;
                message.SubjectEncoding = Encoding.UTF8;
                message.Priority = MailPriority.Normal;
                DajPriloge(attachments, message.Attachments);

                SmtpClient smtpClient = new SmtpClient();
                smtpClient.UseDefaultCredentials = false;
                smtpClient.Credentials =
                    new NetworkCredential(credentialUser, credentialPassword);
                smtpClient.Host = host;
                smtpClient.Port = port;
                smtpClient.EnableSsl = (ssl != 0);
                smtpClient.DeliveryMethod = SmtpDeliveryMethod.Network;
                
                // Sends synchronously; a failure here or while building the message jumps to the
                // catch and skips "OK".
                smtpClient.Send(message);
                rez = "OK";
                message.Dispose();
                smtpClient.Dispose();
            }
            catch (Exception ex)
            {
                // Puts the outer message first, then each inner exception's message, one per line;
                // a send failure wrapping one inner exception yields two lines.
                rez = ex.Message + System.Environment.NewLine;

                while (ex.InnerException != null)
                {
                    rez += ex.InnerException.Message + System.Environment.NewLine;
                    ex = ex.InnerException;
                }
            }
            return rez;

        }

        /// <summary>
        /// Splits on '|' and adds one file attachment per non-blank entry, so "a.pdf||b.txt" gives
        /// two attachments. Each entry is opened as a file path, so an unreadable file throws, and
        /// PosaljiMail returns that error message.
        /// </summary>
        private void DajPriloge(string prilozi, AttachmentCollection MailAttachments)
        {
            // prilozi razdvojeni znakom |
            string[] sPrilozi = prilozi.Split('|');
            foreach (var prilog in sPrilozi)
            {
                if (!string.IsNullOrWhiteSpace(prilog)) MailAttachments.Add(new Attachment(prilog));
            }
        }


    }
}
