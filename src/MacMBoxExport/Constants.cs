/*
 * Fixed strings shared by the program: product names for titles and images, the settings folder
 * and config file names, a config key, Yahoo Mail's address suffix and IMAP server, and web links.
 * Only the host and port are read at run time, from the environment, once, when the class is first
 * used.
 */
using System;

namespace MacMBoxExport
{
    public static class Constants
    {
        public const string PRODUCTNAME = "TalsaTix MBOX to Yahoo Mail Converter";
        public const string PRODUCTNAMEDEMO = PRODUCTNAME + " (Trial Edition)";
        public const string PRODUCTNAMEFORIMAGE1 = "MBOX to Yahoo Mail";
        public const string PRODUCTNAMEFORIMAGE2 = "Converter";
        public const string PRODUCTNAMEDIR = ".TalsaTixMBOXConverter";
        public const string CONFIGFILE = "MBOXConverter.cfg";
        public const string SECURITY_KEY = "TalsaTix-MBOXConverter-Config";

        public const string SAVING_TYPE = "Yahoo Mail";
        public const string YAHOO_ID = "@yahoo.com";
        // Yahoo's IMAP server, unless the environment points the program at another one.
        public static readonly string YAHOO_HOST = Environment.GetEnvironmentVariable("YAHOO_HOST") ?? "imap.mail.yahoo.com";
        /// <summary>
        /// A set but empty variable is not null, so ?? keeps the empty string; the value stays text
        /// for the caller to parse.
        /// </summary>
        public static readonly string YAHOO_PORT = Environment.GetEnvironmentVariable("YAHOO_PORT") ?? "993";

        // Search pattern of the second pass of FillDataforTab2: Apple Mail's X.mbox/mbox files.
        public const string FILEEXT = "mbox";

        public const string TAB3_TB_HELP_TEXT = "Thunderbird profile not found. Install Thunderbird and run it once, then try again.";

        public const string BUYURL = "https://www.talsatix.com/buy/mbox-converter";
        public const string HELPURL = "https://www.talsatix.com/help/mbox-converter";
        public const string SUPPORTURL = "https://www.talsatix.com/support";
    }
}
