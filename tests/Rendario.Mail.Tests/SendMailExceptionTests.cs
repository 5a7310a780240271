/*
 * Checks that SendMailException carries its error category: each category has a fixed lower-case
 * text, constructors without one fall back to UnknownError, and a DataContractSerializer round
 * trip keeps both category and message.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using Xunit;

namespace Rendario.Mail.Tests
{
    public class SendMailExceptionTests
    {
        [Theory]
        [InlineData(SendMailErrorCategory.UnknownError, "unknown")]
        [InlineData(SendMailErrorCategory.NetworkConnectionError, "network connection error")]
        [InlineData(SendMailErrorCategory.MailServerRejectedMessage, "message rejected by the mail server")]
        [InlineData(SendMailErrorCategory.AuthenticationFailed, "authentication failed")]
        public void CategoryString_NamesEachCategory(SendMailErrorCategory category, string expected)
        {
            // CategoryString depends only on the category; the message passed is not part of it.
            SendMailException e = new SendMailException(category, "failed");
            Assert.Equal(category, e.Category);
            Assert.Equal(expected, e.CategoryString);
        }

        [Fact]
        public void Constructors_WithoutCategoryGiveUnknownError()
        {
            Assert.Equal(SendMailErrorCategory.UnknownError, new SendMailException().Category);
            Assert.Equal(SendMailErrorCategory.UnknownError, new SendMailException("failed").Category);
            // The message-only and inner-exception constructors share this default.
            Assert.Equal(SendMailErrorCategory.UnknownError, new SendMailException("failed", new Exception()).Category);
        }

        [Fact]
        public void Serialization_KeepsCategory()
        {
            // The enum is passed as a known type so the serializer can write and read the category
            // value stored with the exception.
            DataContractSerializer serializer = new DataContractSerializer(typeof(SendMailException), new[] { typeof(SendMailErrorCategory) });
            MemoryStream stream = new MemoryStream();
            serializer.WriteObject(stream, new SendMailException(SendMailErrorCategory.AuthenticationFailed, "login refused"));
            // Rewinds the stream after writing; reading from its end would find no object.
            stream.Position = 0;

            SendMailException copy = (SendMailException)serializer.ReadObject(stream);

            Assert.Equal(SendMailErrorCategory.AuthenticationFailed, copy.Category);
            Assert.Equal("login refused", copy.Message);
        }
    }
}
