/*
 * Copies the library's server settings, login, message and attachments onto a System.Net.Mail
 * client and message, then sends it. Any exception raised along the way becomes a
 * SendMailException whose category GetCategory derives from the SMTP status code. Client and
 * message are disposed once the send ends or fails.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace Rendario.Mail
{
    /// <summary>
    /// Sends through System.Net.Mail.SmtpClient; the password is handed in as Base64 of its UTF-8
    /// bytes (Credentials.EncodedPassword).
    /// </summary>
    public class SmtpSender: ISender
    {
        public void SendMail(MailMessage message, MailServerSettings server, Credentials credentials, Attachment[] attachments)
        {
            try
            {
                using(SmtpClient client = new SmtpClient(server.Address, server.Port))
                using(System.Net.Mail.MailMessage mail = new System.Net.Mail.MailMessage())
                {
                    client.EnableSsl = server.EnableSsl;
                    // Settings hold seconds while SmtpClient.Timeout takes milliseconds, so 30
                    // becomes 30000.
                    client.Timeout = server.TimeoutSeconds * 1000;
                    if(server.AuthenticationRequired)
                    {
                        // A value that is not valid Base64 throws here and, having no SMTP status,
                        // ends up as UnknownError.
                        string password = Encoding.UTF8.GetString(Convert.FromBase64String(credentials.EncodedPassword));
                        client.Credentials = new NetworkCredential(credentials.Username, password, credentials.Domain);
                    }

                    mail.From = new MailAddress(message.From);
                    foreach(Recipient rec in message.Recipients)
                    {
                        mail.To.Add(new MailAddress(rec.Address, rec.DisplayName));
                    }
                    mail.Subject = message.Subject;
                    mail.Body = message.Body;
                    mail.IsBodyHtml = (message.BodyFormat == MessageBodyFormat.Html);
                    if(attachments != null)
                    {
                        foreach(Attachment attachment in attachments)
                        {
                            // Each attachment reads from its own MemoryStream over the content
                            // bytes; disposing mail also disposes its attachments and their
                            // streams.
                            mail.Attachments.Add(new System.Net.Mail.Attachment(new MemoryStream(attachment.Content), attachment.FileName));
                        }
                    }

                    client.Send(mail);
                }
            }
            catch(Exception e)
            {
                throw new SendMailException(GetCategory(e), e.Message, e);
            }
        }

        private static SendMailErrorCategory GetCategory(Exception e)
        {
            // Anything but an SmtpException, such as a badly formed address, is UnknownError; a
            // refused recipient arrives as an SmtpException carrying the server's status and falls
            // to the default branch.
            SmtpException smtpException = e as SmtpException;
            if(smtpException == null)
            {
                return SendMailErrorCategory.UnknownError;
            }
            // SmtpClient reports a failed connection, a lost one and a timeout as GeneralFailure;
            // it goes on after a refused login, and the server's 530 reply is what shows it.
            switch(smtpException.StatusCode)
            {
                case SmtpStatusCode.GeneralFailure:
                    return SendMailErrorCategory.NetworkConnectionError;

                case SmtpStatusCode.MustIssueStartTlsFirst:
                    return SendMailErrorCategory.AuthenticationFailed;

                default:
                    return SendMailErrorCategory.MailServerRejectedMessage;
            }
        }
    }
}
