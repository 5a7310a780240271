namespace Rendario.Mail
{
    public class MailServerSettings
    {
        /// <summary>
        /// Mail server address
        /// </summary>
        public string Address
        {
            get;
            set;
        }

        /// <summary>
        /// Mail server port
        /// </summary>
        public int Port
        {
            get;
            set;
        }

        /// <summary>
        /// Whether to use SSL to connect to the mail server
        /// </summary>
        public bool EnableSsl
        {
            get;
            set;
        }

        /// <summary>
        /// Whether the mail server requires authentication
        /// </summary>
        public bool AuthenticationRequired
        {
            get;
            set;
        }

        /// <summary>
        /// Maximum allowed time for performing a mail send operation
        /// </summary>
        public int TimeoutSeconds
        {
            get;
            set;
        }
    }
}
