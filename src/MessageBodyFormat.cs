/*
 * Chooses how SmtpSender marks the body: Html sets IsBodyHtml, PlainText leaves it off.
 */
namespace Rendario.Mail
{
    public enum MessageBodyFormat
    {
        PlainText,
        Html
    }
}
