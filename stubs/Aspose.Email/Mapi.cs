// Replacement for Aspose.Email's MAPI (Outlook) types and PST storage: declared for the export types
// 0-8 (PST, MSG, CSV, ...), which this product never reaches. Outlook's MAPI, MSG and PST writers have
// no served replacement, so making one throws NotSupportedException.
using System;
using System.Collections.Generic;
using Aspose.Email.Mapi;

namespace Aspose.Email.Mapi
{
    public enum MapiConversionOptions { UnicodeFormat }

    public class MapiMessage : IDisposable
    {
        MapiMessage() { }
        public static MapiMessage FromMailMessage(MailMessage message, MapiConversionOptions options) =>
            throw new NotSupportedException("Outlook MAPI messages need Aspose.Email, which this replacement does not have.");
        public DateTime DeliveryTime { get; }
        public string Subject { get; }
        public string Body { get; }
        public string SenderEmailAddress { get; }
        public string DisplayTo { get; }
        public string DisplayCc { get; }
        public List<MapiAttachment> Attachments { get; } = new List<MapiAttachment>();
        public void Save(string path, SaveOptions options) { }
        public void Dispose() { }
    }

    public class MapiAttachment
    {
        public string LongFileName { get; }
        public string DisplayName { get; }
        public string FileName { get; }
        /// <summary>
        /// Writes nothing, whereas Aspose.Email saves the attachment to the path.
        /// </summary>
        public void Save(string path) { }
    }
}

namespace Aspose.Email.Storage.Pst
{
    public enum FileFormatVersion { Unicode }

    public class PersonalStorage : IDisposable
    {
        PersonalStorage() { }
        public static PersonalStorage Create(string path, FileFormatVersion version) =>
            throw new NotSupportedException("PST files need Aspose.Email's writer, which this replacement does not have.");
        public StoreInfo Store { get; }
        public FolderInfo RootFolder { get; }
        public void Dispose() { }
    }

    public class StoreInfo
    {
        public void ChangeDisplayName(string name) { }
    }

    public class FolderInfo
    {
        /// <summary>
        /// Returns the same folder instead of a new subfolder, unlike Aspose.Email, where the
        /// result is the added folder.
        /// </summary>
        public FolderInfo AddSubFolder(string name) => this;
        public FolderInfo GetSubFolder(string name, bool ignoreCase) => this;
        public void AddMessage(MapiMessage message) { }
    }
}
