/*
 * Defines the mail-sending failure categories and an exception that carries one of them alongside
 * the usual message and inner exception. Constructors without a category set UnknownError,
 * CategoryString turns the category into readable lower-case text, and the serialization
 * constructor and GetObjectData keep the category across serialization under the key "Category".
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace Rendario.Mail
{
    public enum SendMailErrorCategory
    {
        UnknownError,
        NetworkConnectionError,
        MailServerRejectedMessage,
        AuthenticationFailed
    }

    [Serializable]
    public class SendMailException: ApplicationException, ISerializable
    {
        #region Properties

        public SendMailErrorCategory Category
        {
            get; private set;
        }

        public string CategoryString
        {
            get
            {
                // Any value outside the named members, such as a cast integer, falls to the
                // default branch and reads "unknown".
                switch(Category)
                {
                    case SendMailErrorCategory.NetworkConnectionError:
                        return "network connection error";
                        
                    case SendMailErrorCategory.MailServerRejectedMessage:
                        return "message rejected by the mail server";

                    case SendMailErrorCategory.AuthenticationFailed:
                        return "authentication failed";

                    case SendMailErrorCategory.UnknownError:
                    default:
                        return "unknown";
                }
            }
        }

        #endregion

        #region Construction and serialization security

        public SendMailException()
        {
            Category = SendMailErrorCategory.UnknownError;
        }

        public SendMailException(string message)
            : base(message)
        {
            Category = SendMailErrorCategory.UnknownError;
        }

        public SendMailException(string message, Exception innerException)
            : base(message, innerException)
        {
            Category = SendMailErrorCategory.UnknownError;
        }

        /// <summary>
        /// No message is passed on, so Message is whatever the base class supplies by default.
        /// </summary>
        public SendMailException(SendMailErrorCategory category)
        {
            Category = category;
        }

        public SendMailException(SendMailErrorCategory category, string message)
            : base(message)
        {
            Category = category;
        }

        public SendMailException(SendMailErrorCategory category, string message, Exception innerException)
            : base(message, innerException)
        {
            Category = category;
        }

        protected SendMailException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Category.GetType() is read while Category still holds its default, giving the enum
            // type needed to convert the stored value; the key must match the one written in
            // GetObjectData.
            Category = (SendMailErrorCategory)info.GetValue("Category", Category.GetType());
        }

        /// <summary>
        /// The attribute requires callers to hold the serialization-formatter permission before the
        /// object's data can be extracted.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            if(info == null)
            {
                throw new ArgumentNullException("info");
            }
            // The category is added before the base data; reading it back depends only on the key
            // name, not on this order.
            info.AddValue("Category", Category);
            base.GetObjectData(info, context);
        }

        #endregion
    }
}
