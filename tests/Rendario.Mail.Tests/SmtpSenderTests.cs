/*
 * Runs SmtpSender against a real SMTP server from the SmtpServer package on the loopback address,
 * one per test, and inspects the raw messages it stores. The tests cover headers, HTML body and
 * attachment, login with a right and a wrong password, a refused recipient, and a port with
 * nothing listening. Each failure test checks the SendMailException category SmtpSender reports.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using SmtpServer;
using SmtpServer.Authentication;
using SmtpServer.ComponentModel;
using SmtpServer.Mail;
using SmtpServer.Net;
using SmtpServer.Protocol;
using SmtpServer.Storage;
using Xunit;

namespace Rendario.Mail.Tests
{
    public class SmtpSenderTests
    {
        /// <summary>
        /// Accepts every message the server hands over, keeping its raw bytes decoded as UTF-8 text
        /// so tests can search headers and body.
        /// </summary>
        private sealed class RawMessageStore: MessageStore
        {
            public readonly List<string> Messages = new List<string>();

            public override Task<SmtpResponse> SaveAsync(ISessionContext context, IMessageTransaction transaction, ReadOnlySequence<byte> buffer, CancellationToken cancellationToken)
            {
                // The lock guards the list against sessions saving at the same time.
                lock(Messages)
                {
                    Messages.Add(Encoding.UTF8.GetString(buffer.ToArray()));
                }
                return Task.FromResult(SmtpResponse.Ok);
            }
        }

        /// <summary>
        /// A real SMTP server on the loopback address that keeps each raw message it receives;
        /// it takes the login "user"/"secret" and refuses mail to "refused@...".
        /// </summary>
        private sealed class TestServer: IDisposable
        {
            private readonly SmtpServer.SmtpServer server;
            private readonly RawMessageStore store = new RawMessageStore();

            public List<string> Messages
            {
                get { return store.Messages; }
            }

            public MailServerSettings Settings { get; private set; }

            public TestServer(bool authenticationRequired)
            {
                // Port 0 lets the system pick a free port; unsecure authentication is allowed
                // because the settings built below leave EnableSsl unset.
                ISmtpServerOptions options = new SmtpServerOptionsBuilder()
                    .ServerName("localhost")
                    .Endpoint(builder => builder
                        .Endpoint(new IPEndPoint(IPAddress.Loopback, 0))
                        .AuthenticationRequired(authenticationRequired)
                        .AllowUnsecureAuthentication(true))
                    .Build();
                EndpointListenerFactory listeners = new EndpointListenerFactory();
                TaskCompletionSource<int> started = new TaskCompletionSource<int>();
                // The real port is known only once the listener is up, so the EndpointStarted
                // event hands it over through the TaskCompletionSource; TrySetResult ignores any
                // later event.
                listeners.EndpointStarted += (sender, e) => started.TrySetResult(((IPEndPoint)e.LocalEndPoint).Port);
                ServiceProvider services = new ServiceProvider();
                services.Add(listeners);
                services.Add(store);
                // Only the login user/secret is accepted, and any mailbox whose user part is
                // refused is turned away.
                services.Add(new DelegatingUserAuthenticator((user, password) => user == "user" && password == "secret"));
                services.Add(new DelegatingMailboxFilter((IMailbox to, IMailbox from) => to.User != "refused"));
                server = new SmtpServer.SmtpServer(options, services);
                // StartAsync is not awaited, so the server runs in the background while the
                // constructor blocks until the listener has started or ten seconds pass.
                server.StartAsync(CancellationToken.None);
                Assert.True(started.Task.Wait(TimeSpan.FromSeconds(10)));
                Settings = new MailServerSettings { Address = "127.0.0.1", Port = started.Task.Result, AuthenticationRequired = authenticationRequired, TimeoutSeconds = 10 };
            }

            public void Dispose()
            {
                server.Shutdown();
                // Shutdown only asks the server to stop; waiting on ShutdownTask, for up to ten
                // seconds, keeps the server from outliving the test.
                server.ShutdownTask.Wait(TimeSpan.FromSeconds(10));
            }
        }

        private static MailMessage Message(params string[] to)
        {
            return new MailMessage("Me <me@example.com>", to, "Hello", MessageBodyFormat.PlainText, "Hi there");
        }

        private static Credentials Login(string password)
        {
            // Encodes the password the same way the sample program does, since SmtpSender decodes
            // Base64 of UTF-8 bytes before logging in.
            return new Credentials("user", Convert.ToBase64String(Encoding.UTF8.GetBytes(password)));
        }

        [Fact]
        public void SendMail_DeliversRecipientsHtmlBodyAndAttachment()
        {
            using(TestServer server = new TestServer(false))
            {
                MailMessage message = new MailMessage("Me <me@example.com>", new[] { "Ann <ann@example.com>", "bob@example.com" }, "Report", MessageBodyFormat.Html, "<p>Hello</p>");
                Attachment attachment = new Attachment("notes.txt", Encoding.UTF8.GetBytes("attached text"));

                new SmtpSender().SendMail(message, server.Settings, null, new[] { attachment });

                string raw = Assert.Single(server.Messages);
                // SmtpClient quotes the sender's display name and writes recipients
                // comma-separated in the To header; the attachment content appears Base64-encoded
                // in the raw message.
                Assert.Contains("From: \"Me\" <me@example.com>", raw);
                Assert.Contains("To: \"Ann\" <ann@example.com>, bob@example.com", raw);
                Assert.Contains("Subject: Report", raw);
                Assert.Contains("text/html", raw);
                Assert.Contains("<p>Hello</p>", raw);
                Assert.Contains("notes.txt", raw);
                Assert.Contains(Convert.ToBase64String(attachment.Content), raw);
            }
        }

        [Fact]
        public void SendMail_LogsInWhenTheServerRequiresIt()
        {
            using(TestServer server = new TestServer(true))
            {
                new SmtpSender().SendMail(Message("a@example.com"), server.Settings, Login("secret"), null);
                Assert.Single(server.Messages);

                // The wrong password fails with AuthenticationFailed, and the message count
                // staying at one shows nothing more was stored.
                SendMailException e = Assert.Throws<SendMailException>(() => new SmtpSender().SendMail(Message("a@example.com"), server.Settings, Login("wrong"), null));
                Assert.Equal(SendMailErrorCategory.AuthenticationFailed, e.Category);
                Assert.Single(server.Messages);
            }
        }

        [Fact]
        public void SendMail_RefusedRecipientIsReportedAsRejected()
        {
            using(TestServer server = new TestServer(false))
            {
                SendMailException e = Assert.Throws<SendMailException>(() => new SmtpSender().SendMail(Message("refused@example.com"), server.Settings, null, null));
                // The server's refusal of the recipient falls to the default branch of
                // GetCategory, and no message is stored.
                Assert.Equal(SendMailErrorCategory.MailServerRejectedMessage, e.Category);
                Assert.Empty(server.Messages);
            }
        }

        [Fact]
        public void SendMail_NoServerIsReportedAsNetworkConnectionError()
        {
            // Binding to port 0 and stopping again yields a loopback port with nothing listening,
            // so the connection is refused.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            MailServerSettings settings = new MailServerSettings { Address = "127.0.0.1", Port = port, TimeoutSeconds = 10 };

            SendMailException e = Assert.Throws<SendMailException>(() => new SmtpSender().SendMail(Message("a@example.com"), settings, null, null));
            Assert.Equal(SendMailErrorCategory.NetworkConnectionError, e.Category);
            // The exception SmtpClient threw stays available as InnerException.
            Assert.NotNull(e.InnerException);
        }
    }
}
