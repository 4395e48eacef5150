// Replacement for Aspose.Email's IMAP client: the work is handed to MailKit's ImapClient.
using System;
using System.Security.Authentication;
using MailKit;
using MailKit.Net.Imap;
using MailKit.Security;

namespace Aspose.Email.Clients
{
    // Auto: SSL on port 993, else STARTTLS when the server offers it.
    public enum SecurityOptions { None, Auto }
}

namespace Aspose.Email.Clients.Imap
{
    public class ImapClient : IDisposable
    {
        readonly MailKit.Net.Imap.ImapClient client = new MailKit.Net.Imap.ImapClient();
        readonly string host, user, password;
        readonly int port;

        public ImapClient(string host, int port, string user, string password)
        {
            this.host = host; this.port = port; this.user = user; this.password = password;
        }

        public int Timeout { get; set; } = 100000;
        public SecurityOptions SecurityOptions { get; set; } = SecurityOptions.Auto;
        public string AccessToken { get; set; }

        // The connection, made and logged in on first use. A refused login throws with
        // "Invalid Credentials" in its message; a connect that times out throws a TimeoutException.
        public MailKit.Net.Imap.ImapClient CurrentConnection
        {
            get
            {
                if (client.IsAuthenticated) return client;
                client.Timeout = Timeout;
                client.Connect(host, port, SecurityOptions == SecurityOptions.Auto ? SecureSocketOptions.Auto : SecureSocketOptions.None);
                try { client.Authenticate(user, password); }
                catch (MailKit.Security.AuthenticationException e) { throw new System.Security.Authentication.AuthenticationException("Invalid Credentials: " + e.Message, e); }
                return client;
            }
        }

        public string Delimiter => CurrentConnection.PersonalNamespaces[0].DirectorySeparator.ToString();

        public bool ExistFolder(string name)
        {
            try { CurrentConnection.GetFolder(name); return true; }
            catch (FolderNotFoundException) { return false; }
        }

        // Creates the last level of a name whose levels are joined by the delimiter.
        public void CreateFolder(string name)
        {
            int last = name.LastIndexOf(Delimiter, StringComparison.Ordinal);
            var parent = last < 0 ? CurrentConnection.GetFolder(CurrentConnection.PersonalNamespaces[0])
                : CurrentConnection.GetFolder(name.Substring(0, last));
            parent.Create(name.Substring(last + 1), true);
        }

        public void AppendMessages(string folder, params MailMessage[] messages)
        {
            var target = CurrentConnection.GetFolder(folder);
            foreach (var message in messages) target.Append(message.Mime);
        }

        public void Dispose()
        {
            if (client.IsConnected) client.Disconnect(true);
            client.Dispose();
        }
    }
}
