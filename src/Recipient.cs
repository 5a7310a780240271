/*
 * Models one mail recipient as an address plus optional display name, converting between that pair
 * and the "Name <address>" text form through Parse and ToString. Static helpers build recipient
 * lists from a semicolon-separated string or a string array, and AddNew merges lists while
 * skipping addresses already present, compared case-insensitively.
 */
using System;
using System.Collections.Generic;

namespace Rendario.Mail
{
    public class Recipient
    {
        #region Properties

        public string Address
        {
            get; private set;
        }

        public string DisplayName
        {
            get; private set;
        }

        #endregion

        #region Construction

        public Recipient(string address, string displayName)
        {
            // An empty address is rejected as well as null, but an empty display name is allowed
            // and makes ToString print the bare address.
            if(string.IsNullOrEmpty(address))
            {
                throw new ArgumentNullException("address");
            }
            if(displayName == null)
            {
                throw new ArgumentNullException("displayName");
            }

            Address = address;
            DisplayName = displayName;
        }

        public Recipient(string recipient)
        {
            if(recipient == null)
            {
                throw new ArgumentNullException("recipient");
            }

            // Parse fills both values; text without a matching <...> pair becomes the whole
            // address with an empty display name.
            string address, displayName;
            Parse(recipient, out address, out displayName);
            Address = address;
            DisplayName = displayName;
        }

        #endregion

        #region Methods

        public override string ToString()
        {
            if(!string.IsNullOrEmpty(DisplayName))
                return string.Format("{0} <{1}>", DisplayName, Address);
            else
                return Address;
        }

        #endregion

        #region Functions

        public static void Parse(string recipient, out string address, out string displayName)
        {
            int addrIndex = recipient.LastIndexOf('<');
            int addrIndexEnd = recipient.LastIndexOf('>');
            if(addrIndex >= 0 && addrIndexEnd > addrIndex)
            {
                // Only the display name is trimmed; spaces inside the brackets stay in the
                // address.
                address = recipient.Substring(addrIndex + 1, addrIndexEnd - addrIndex - 1);
                displayName = recipient.Substring(0, addrIndex).Trim();
            }
            else
            {
                address = recipient;
                displayName = "";
            }
        }

        public static List<Recipient> CreateList(string recipients)
        {
            // Null or empty input gives an empty list rather than throwing.
            if(string.IsNullOrEmpty(recipients))
            {
                return new List<Recipient>();
            }

            // Empty and blank segments are skipped, so "a;;b", "a; ;b" or a trailing ";" gives no
            // Recipient with an empty address.
            string[] recs = recipients.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
            int recCount = recs.Length;
            List<Recipient> recList = new List<Recipient>(recCount);
            for(int i = 0; i < recCount; ++i)
            {
                recList.Add(new Recipient(recs[i]));
            }
            return recList;
        }

        public static List<Recipient> CreateList(string[] recipients)
        {
            // A null array gives an empty list; null and blank entries are dropped.
            int recCount = (recipients != null ? recipients.Length : 0);
            List<Recipient> recList = new List<Recipient>(recCount);
            for(int i = 0; i < recCount; ++i)
            {
                string rec = recipients[i];
                if(rec != null)
                {
                    rec = rec.Trim();
                    if(rec != "")
                    {
                        recList.Add(new Recipient(rec));
                    }
                }
            }
            return recList;
        }

        /// <summary>
        /// Appends each new recipient whose address, ignoring case, is not yet in destination;
        /// since destination grows during the loop, duplicates within newRecipients are also added
        /// only once and the first occurrence wins.
        /// </summary>
        public static void AddNew(List<Recipient> destination, List<Recipient> newRecipients)
        {
            foreach(Recipient newRecipient in newRecipients)
            {
                bool exists = false;
                foreach(Recipient rec in destination)
                {
                    if(string.Compare(rec.Address, newRecipient.Address, true) == 0)
                    {
                        exists = true;
                        break;
                    }
                }
                if(!exists)
                {
                    destination.Add(newRecipient);
                }
            }
        }

        #endregion
    }
}
