/*
 * Holds one attachment as a file name and its content bytes; both are set once by the constructor
 * and read by SmtpSender when it builds the mail.
 */
namespace Rendario.Mail
{
    public class Attachment
    {
        #region Properties

        /// <summary>
        /// File name the receiver sees
        /// </summary>
        public string FileName
        {
            get; private set;
        }

        public byte[] Content
        {
            get; private set;
        }

        #endregion

        #region Construction

        public Attachment(string fileName, byte[] content)
        {
            FileName = fileName;
            Content = content;
        }

        #endregion
    }
}
