/*
 * Checks both MailMessage constructors: recipient strings are parsed into Recipient objects, while
 * a Recipient array is kept as given. In both cases To joins each recipient's text with "; ",
 * giving a bare address when there is no display name.
 */
using Xunit;

namespace Rendario.Mail.Tests
{
    public class MailMessageTests
    {
        [Fact]
        public void MailMessage_ParsesRecipientStringsAndJoinsTo()
        {
            MailMessage message = new MailMessage("me@example.com", new[] { "Ann <ann@example.com>", "bob@example.com" }, "Hello", MessageBodyFormat.PlainText, "Hi");

            Assert.Equal(2, message.Recipients.Length);
            Assert.Equal("ann@example.com", message.Recipients[0].Address);
            Assert.Equal("Ann", message.Recipients[0].DisplayName);
            Assert.Equal("Ann <ann@example.com>; bob@example.com", message.To);
        }

        [Fact]
        public void MailMessage_KeepsRecipientArray()
        {
            Recipient[] recipients = { new Recipient("ann@example.com", "Ann"), new Recipient("bob@example.com", "") };
            MailMessage message = new MailMessage("me@example.com", recipients, "Hello", MessageBodyFormat.Html, "<p>Hi</p>");

            // Same asserts identity, so the constructor stores the caller's array rather than a
            // copy.
            Assert.Same(recipients, message.Recipients);
            Assert.Equal("Ann <ann@example.com>; bob@example.com", message.To);
        }
    }
}
