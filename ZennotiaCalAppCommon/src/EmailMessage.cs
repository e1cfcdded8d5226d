/*
 * Sends one e-mail through the SMTP host of the program's mailSettings. The message is plain
 * text or HTML as the caller says. Failures, such as an unreachable host, are thrown to the
 * caller, which decides whether they matter.
 */
using System.Net.Mail;

namespace Zennotia.CalApp.Common
{
    public class EmailMessage
    {
        public static void SendEmail(string from, string to, string subject, string body, bool isHtml)
        {
            using (MailMessage message = new MailMessage(from, to, subject, body))
            {
                message.IsBodyHtml = isHtml;
                using (SmtpClient client = new SmtpClient())
                {
                    client.Send(message);
                }
            }
        }
    }
}
