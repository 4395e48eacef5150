// Replacement for Aspose.Email's MailMessage, SaveOptions and License (Aspose.Email is a paid package):
// a mail message held as MimeKit's MimeMessage.
using System;
using System.IO;
using System.Text;
using MimeKit;

namespace Aspose.Email
{
    public class MailMessage : IDisposable
    {
        internal MailMessage(MimeMessage mime) { Mime = mime; }
        internal MimeMessage Mime { get; }

        public Encoding BodyEncoding { get; set; }
        public string Subject => Mime.Subject ?? "";
        public InternetAddressList From => Mime.From;
        public InternetAddressList To => Mime.To;
        public InternetAddressList CC => Mime.Cc;
        public InternetAddressList Bcc => Mime.Bcc;
        public DateTime Date => Mime.Date.DateTime;

        public void Save(Stream stream, SaveOptions options) => Mime.WriteTo(options.Eml(), stream);
        public void Save(string path, SaveOptions options) => Mime.WriteTo(options.Eml(), path);

        public void Dispose() => Mime.Dispose();
    }

    public enum MailMessageSaveType { OutlookMessageFormatUnicode }

    public class SaveOptions
    {
        readonly string format;
        protected SaveOptions(string format) { this.format = format; }

        public static SaveOptions DefaultEml { get; } = new SaveOptions("EML");
        public static SaveOptions DefaultMsgUnicode { get; } = new SaveOptions("MSG");
        public static SaveOptions DefaultHtml { get; } = new SaveOptions("HTML");
        public static SaveOptions DefaultMhtml { get; } = new SaveOptions("MHTML");

        // EML is MimeKit's own format; the other writers are Aspose's and have no served replacement.
        internal FormatOptions Eml() => format == "EML" ? FormatOptions.Default
            : throw new NotSupportedException($"Saving as {format} needs Aspose.Email's writer, which this replacement does not have.");
    }

    public class MsgSaveOptions : SaveOptions
    {
        public MsgSaveOptions(MailMessageSaveType type) : base("MSG") { }
        public bool PreserveOriginalDates { get; set; }
    }

    // No licence is needed by the replacement.
    public class License
    {
        public void SetLicense(Stream stream) { }
    }
}
