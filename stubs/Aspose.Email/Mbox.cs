// Replacement for Aspose.Email's mbox storage: MboxrdStorageReader reads an mbox file message by
// message with MimeKit's parser. The writer is declared for the Thunderbird export, which this product
// never reaches.
using System;
using System.IO;
using MimeKit;

namespace Aspose.Email.Storage.Mbox
{
    public class MboxrdStorageReader : IDisposable
    {
        readonly Stream stream;
        MimeParser parser;

        public MboxrdStorageReader(Stream stream, bool leaveOpen) { this.stream = stream; }

        // The next message, or null at the end of the file.
        public MailMessage ReadNextMessage()
        {
            parser ??= new MimeParser(stream, MimeFormat.Mbox);
            return parser.IsEndOfStream ? null : new MailMessage(parser.ParseMessage());
        }

        public int GetTotalItemsCount()
        {
            long position = stream.Position;
            stream.Position = 0;
            var counter = new MimeParser(stream, MimeFormat.Mbox);
            int count = 0;
            for (; !counter.IsEndOfStream; count++) counter.ParseMessage();
            stream.Position = position;
            return count;
        }

        public void Dispose() { }
    }

    public class MboxrdStorageWriter : IDisposable
    {
        /// <summary>
        /// Construction throws, so WriteMessage never runs. Aspose.Email's writer appends each
        /// message to the stream.
        /// </summary>
        public MboxrdStorageWriter(Stream stream, bool leaveOpen) =>
            throw new NotSupportedException("Writing mbox files is not part of this replacement of Aspose.Email.");
        public void WriteMessage(MailMessage message) { }
        public void Dispose() { }
    }
}
