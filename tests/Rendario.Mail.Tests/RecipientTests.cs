/*
 * Pins down how Recipient parses "Name <address>" and bare addresses and which input it refuses.
 * Also covers how CreateList splits, trims and filters strings or arrays, and how AddNew merges
 * lists.
 */
using System;
using System.Collections.Generic;
using Xunit;

namespace Rendario.Mail.Tests
{
    public class RecipientTests
    {
        [Fact]
        public void Recipient_ParsesNameAndAddressAndGivesThemBack()
        {
            Recipient named = new Recipient("Ann Smith <ann@example.com>");
            Assert.Equal("ann@example.com", named.Address);
            Assert.Equal("Ann Smith", named.DisplayName);
            Assert.Equal("Ann Smith <ann@example.com>", named.ToString());

            Recipient bare = new Recipient("bob@example.com");
            Assert.Equal("bob@example.com", bare.Address);
            // A missing display name is the empty string, not null, and ToString then prints only
            // the address.
            Assert.Equal("", bare.DisplayName);
            Assert.Equal("bob@example.com", bare.ToString());
        }

        [Fact]
        public void Recipient_RefusesNullTextAndEmptyAddress()
        {
            Assert.Throws<ArgumentNullException>(() => new Recipient(null));
            // An empty address is refused even when a display name is given.
            Assert.Throws<ArgumentNullException>(() => new Recipient("", "Ann"));
        }

        [Fact]
        public void CreateList_SplitsAndTrimsString()
        {
            List<Recipient> list = Recipient.CreateList("Ann <ann@example.com>;  bob@example.com ");
            Assert.Equal(new[] { "ann@example.com", "bob@example.com" }, list.ConvertAll(r => r.Address));
            Assert.Equal("Ann", list[0].DisplayName);

            // Doubled, blank and trailing separators yield no entries, so only the two addresses
            // remain.
            list = Recipient.CreateList("ann@example.com;; ;bob@example.com;");
            Assert.Equal(new[] { "ann@example.com", "bob@example.com" }, list.ConvertAll(r => r.Address));
        }

        [Fact]
        public void CreateList_DropsNullAndBlankArrayEntries()
        {
            List<Recipient> list = Recipient.CreateList(new[] { " ann@example.com", null, "  ", "Bob <bob@example.com>" });
            Assert.Equal(new[] { "ann@example.com", "bob@example.com" }, list.ConvertAll(r => r.Address));
        }

        [Fact]
        public void CreateList_EmptyOrNullInputGivesEmptyList()
        {
            Assert.Empty(Recipient.CreateList(""));
            // Both overloads return an empty list, not null, for null input; the casts pick the
            // overload.
            Assert.Empty(Recipient.CreateList((string)null));
            Assert.Empty(Recipient.CreateList((string[])null));
        }

        [Fact]
        public void AddNew_SkipsAddressesAlreadyPresentInAnyCase()
        {
            List<Recipient> destination = Recipient.CreateList("ann@example.com");
            // Addresses compare without case, both against the destination and among the new
            // entries, and the first one seen wins. The bare ann stays and the ANN entry is
            // dropped; of the two bob entries, only the bare one added first is kept.
            Recipient.AddNew(destination, Recipient.CreateList("Ann <ANN@example.com>; bob@example.com; Bob <BOB@EXAMPLE.COM>"));

            Assert.Equal(new[] { "ann@example.com", "bob@example.com" }, destination.ConvertAll(r => r.ToString()));
        }
    }
}
