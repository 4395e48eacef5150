// Stand-in for Syncfusion (a paid package): licence registration keeps the key; the HTML-to-PDF types
// are declared for the PDF export (type 7), which this product never reaches. HTML rendering is not
// rebuilt: converting throws NotSupportedException.
using System;
using System.Collections.Generic;
using System.IO;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Interactive;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        public static string LicenseKey { get; private set; }
        public static void RegisterLicense(string key) => LicenseKey = key;
    }
}

namespace Syncfusion.HtmlConverter
{
    public class WebKitConverterSettings
    {
        public string WebKitPath { get; set; }
    }

    public class HtmlToPdfConverter
    {
        public WebKitConverterSettings ConverterSettings { get; set; }
        public PdfDocument Convert(string html, string baseUrl) =>
            throw new NotSupportedException("HTML to PDF rendering needs Syncfusion's WebKit converter, which this stand-in does not have.");
    }
}

namespace Syncfusion.Pdf
{
    public class PdfDocument
    {
        PdfDocument() { }
        public List<PdfAttachment> Attachments { get; } = new List<PdfAttachment>();
        /// <summary>
        /// Writes nothing to the stream, unlike Syncfusion, which saves the PDF into it.
        /// </summary>
        public void Save(Stream stream) { }
        public void Close() { }
    }
}

namespace Syncfusion.Pdf.Interactive
{
    public class PdfAttachment
    {
        public PdfAttachment(string fileName, byte[] data) { }
    }
}
