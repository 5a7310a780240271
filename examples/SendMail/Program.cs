/*
 * Builds server settings, an optional login, a message and attachments from the command line and
 * environment, then hands them to SmtpSender. The outcome becomes the exit code: 0 after a send,
 * or 1 after a SendMailException, whose category text and message go to standard error.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Rendario.Mail.Examples
{
    /// <summary>
    /// Sends one plain-text mail: SendMail &lt;server&gt; &lt;port&gt; &lt;from&gt; &lt;to&gt; &lt;subject&gt; &lt;body&gt; [file ...],
    /// where to is a ";"-separated list; SMTP_USER, SMTP_PASSWORD and SMTP_DOMAIN give a login.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            MailServerSettings server = new MailServerSettings();
            server.Address = args[0];
            server.Port = int.Parse(args[1]);
            server.TimeoutSeconds = 30;

            Credentials credentials = null;
            string user = Environment.GetEnvironmentVariable("SMTP_USER");
            if(user != null)
            {
                server.AuthenticationRequired = true;
                string password = Environment.GetEnvironmentVariable("SMTP_PASSWORD") ?? "";
                // The password is passed as Base64 of its UTF-8 bytes because SmtpSender decodes
                // Credentials.EncodedPassword that way before logging in; a set SMTP_USER with no
                // SMTP_PASSWORD logs in with an empty password.
                string encodedPassword = Convert.ToBase64String(Encoding.UTF8.GetBytes(password));
                credentials = new Credentials(user, encodedPassword, Environment.GetEnvironmentVariable("SMTP_DOMAIN") ?? "");
            }

            MailMessage message = new MailMessage(args[2], Recipient.CreateList(args[3]).ToArray(), args[4], MessageBodyFormat.PlainText, args[5]);
            List<Attachment> attachments = new List<Attachment>();
            for(int i = 6; i < args.Length; ++i)
            {
                // Arguments from index 6 on are files: the receiver sees only the file name
                // without its directory, and the whole file is read into memory.
                attachments.Add(new Attachment(Path.GetFileName(args[i]), File.ReadAllBytes(args[i])));
            }

            try
            {
                new SmtpSender().SendMail(message, server, credentials, attachments.ToArray());
                Console.WriteLine("Mail sent to " + message.To);
                return 0;
            }
            catch(SendMailException e)
            {
                Console.Error.WriteLine(e.CategoryString + ": " + e.Message);
                return 1;
            }
        }
    }
}
