/*
 * Contract for sending one message with its server settings, credentials and attachments.
 */
namespace Rendario.Mail
{
    public interface ISender
    {
        void SendMail(MailMessage message, MailServerSettings server, Credentials credentials, Attachment[] attachments);
    }
}
