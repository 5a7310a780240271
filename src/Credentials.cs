/*
 * Holds the user name, encoded password and optional domain that an ISender receives for signing
 * in to a mail server; all three values stay settable after construction.
 */
namespace Rendario.Mail
{
    public class Credentials
    {
        public string Username
        {
            get;
            set;
        }

        public string EncodedPassword
        {
            get;
            set;
        }

        public string Domain
        {
            get;
            set;
        }

        public Credentials(string username, string encodedPassword)
        {
            Username = username;
            EncodedPassword = encodedPassword;
            // Domain defaults to an empty string here, not null.
            Domain = string.Empty;
        }

        public Credentials(string username, string encodedPassword, string domain)
        {
            Username = username;
            EncodedPassword = encodedPassword;
            Domain = domain;
        }
    }
}
