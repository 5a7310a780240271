/*
 * Immutable mail message: sender, subject, body format and body are fixed at construction, and
 * recipients are either parsed from plain strings or taken as ready Recipient objects. The To
 * property rebuilds a display string from the recipient array on every read.
 */
namespace Rendario.Mail
{
    public class MailMessage
    {
        private Recipient[] recipients;

        #region Properties

        /// <summary>
        /// Mail sender
        /// </summary>
        public string From
        {
            get; private set;
        }

        /// <summary>
        /// Mail recipients
        /// </summary>
        public Recipient[] Recipients
        {
            get { return recipients; }
        }

        /// <summary>
        /// Mail recipients concatenated as a string.
        /// This is a convenience property.
        /// </summary>
        public string To
        {
            get
            {
                string recs = "";
                foreach(Recipient rec in recipients)
                {
                    // The separator goes before every entry except the first.
                    if(recs != "")
                    {
                        recs = recs + "; ";
                    }
                    recs = recs + rec;
                }
                return recs;
            }
        }

        /// <summary>
        /// Mail subject
        /// </summary>
        public string Subject
        {
            get; private set;
        }

        /// <summary>
        /// Mail body format
        /// </summary>
        public MessageBodyFormat BodyFormat
        {
            get; private set;
        }

        /// <summary>
        /// Mail body contents
        /// </summary>
        public string Body
        {
            get; private set;
        }

        #endregion

        #region Construction

        public MailMessage(string from, string[] to, string subject, MessageBodyFormat bodyFormat, string body)
        {
            From = from;
            Subject = subject;
            BodyFormat = bodyFormat;
            Body = body;
            int recCount = to.Length;
            recipients = new Recipient[recCount];
            for(int i = 0; i < recCount; ++i)
            {
                recipients[i] = new Recipient(to[i]);
            }
        }

        public MailMessage(string from, Recipient[] recipients, string subject, MessageBodyFormat bodyFormat, string body)
        {
            From = from;
            Subject = subject;
            BodyFormat = bodyFormat;
            Body = body;
            // The caller's array is kept as is, not copied, so later changes to it show in
            // Recipients and To.
            this.recipients = recipients;
        }

        #endregion
    }
}
