using System;
using System.IO;
using System.Threading;
using System.Collections.Generic;
using System.Text;
using Foundation;
using AppKit;
using System.Runtime;
using System.Security.Permissions;
using System.Security.Principal;


using Aspose.Email;
using Aspose.Email.Mapi;
using Syncfusion.HtmlConverter;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Interactive;

using Aspose.Email.Clients.Imap;

using Aspose.Email.Storage.Pst;
using Aspose.Email.Storage.Mbox;
using Syncfusion.Licensing;
namespace MacMBoxExport
{
    partial class ViewController : NSViewController
    {

        /// <summary>
        /// Runs one export pass over inputListFin and branches on iExportType: 0 PST, 1 MSG, 2 EML,
        /// 3 EMLX, 4 HTML, 5 MHT, 6 CSV, 7 PDF, 8 mbox folders, 9 IMAP upload. For each file it
        /// inserts entries at iFileCount into TotMailCountList, TotExportedCountList and
        /// ExportedStatusList, then advances iFileCount. All UI work is posted with
        /// BeginInvokeOnMainThread.
        /// </summary>
        public void ThreadRunFunc()
        {
            try
            {
                Log.WriteLog("\n\n");
                Log.WriteLog("----------------------------------------------");
                Log.WriteLog("Start Date & Time : " + DateTime.Now.ToString());
                Log.WriteLog("----------------------------------------------");
                Log.WriteLog("\n");
            }
            catch (Exception ex1)
            {
                string str = string.Format("{0} exception caught", ex1);
                Log.WriteErrorLog(" " + str + " in VC.Thread01");
            }
            try
            {
                Log.WriteLog("Saving Type : " + Constants.SAVING_TYPE);
                Log.WriteLog("\n");
                ThreadInitializaion();
                PersonalStorage outlookFile = null;
                // PST export. When bSelectedChcekBox1Val is false, every input file goes into one
                // PST created here. When it is true, each input file gets its own PST inside the
                // loop.
                if (iExportType == 0)
                {
                    string pstFilePath = "";
                    int pstNumber = 1;
                    FolderInfo folder = null;


                    if (bSelectedChcekBox1Val == false)
                    {

                        try
                        {
                            // Example: with MBOXConverterPST.pst and MBOXConverterPST_1.pst
                            // present, MBOXConverterPST_2.pst is used.
                            pstFilePath = strDestFilePath + "/MBOXConverterPST.pst";

                            while (File.Exists(pstFilePath))
                            {
                                pstFilePath = strDestFilePath + "/MBOXConverterPST_" + pstNumber.ToString() + ".pst";
                                pstNumber++;

                            }
                        }
                        catch (Exception ex1)
                        {
                            string str = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + str + " in VC.Thread02");
                            // strExpString holds the text for the error callbacks posted below. A
                            // failure here ends the whole export, because there is no PST to write
                            // into.
                            strExpString = "ErrorCode001: Error in creating single pst file. " + str;
                            BeginInvokeOnMainThread(() => { OnExceptionRaisedInThread(); });
                            BeginInvokeOnMainThread(() => { OnExportCompleteInCaseOfError(); });
                            return;
                        }

                        try
                        {
                            outlookFile = PersonalStorage.Create(pstFilePath, FileFormatVersion.Unicode);
                            DateTime thedt = DateTime.Now;
                            // The display name is the current time in the pattern at index 15 of
                            // the current culture's date formats, so the text differs between
                            // cultures.
                            String DisplayName = thedt.GetDateTimeFormats()[15];
                            outlookFile.Store.ChangeDisplayName(DisplayName);
                        }
                        catch (Exception ex1)
                        {
                            string str = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + str + " in VC.Thread03");
                            strExpString = "ErrorCode002: Error in creating single pst file. " + str;
                            BeginInvokeOnMainThread(() => { OnExceptionRaisedInThread(); });
                            BeginInvokeOnMainThread(() => { OnExportCompleteInCaseOfError(); });
                            return;
                        }

                    }
                    folder = null;



                    foreach (string path in inputListFin)
                    {

                        if (StopFlag == true)
                        {
                            break;
                        }

                        IntermediateProgress = 0;

                        FileInfo fileInfo = new FileInfo(path);
                        string fileNameOnly = fileInfo.Name;
                        string fileExt = fileInfo.Extension;

                        string fileNameOnlyWithoutExt = "";
                        // Empty files still get an entry in all three per-file lists. This keeps
                        // the lists aligned with iFileCount for the status display.
                        if (fileInfo.Length <= 0)
                        {
                            TotMailCountList.Insert(iFileCount, 0);
                            TotExportedCountList.Insert(iFileCount, 0);
                            ExportedStatusList.Insert(iFileCount, "Skipped");
                            iFileCount = iFileCount + 1;
                            iFileCountForDispaly = iFileCountForDispaly + 1;
                            continue;
                        }

                        try
                        {
                            // Example: "Inbox.mbox" becomes "Inbox". A file with no extension
                            // keeps its name.
                            fileNameOnlyWithoutExt = fileNameOnly.Remove(fileNameOnly.Length - fileExt.Length, fileExt.Length);

                        }
                        catch (Exception ep)
                        {
                            string str = string.Format("{0} exception caught", ep);
                            Log.WriteErrorLog(" " + str + " in VC.Thread04");
                            SkipFileInThread();
                            continue;
                        }

                        string fileFormatType = "";
                        string upperPath = "";

                        // Each inputListTab2 entry is a one-character type followed by the path,
                        // and RootFolder holds the root at the same index. A path that is not
                        // found gives -1, the indexer then throws, and the file is skipped.
                        int iTab2Index = inputListTab2.FindIndex(entry => entry.Substring(1) == path);
                        try
                        {
                            fileFormatType = inputListTab2[iTab2Index];
                            fileFormatType = fileFormatType.Substring(0, 1);
                            if (fileFormatType == "D")
                            {
                                upperPath = RootFolder[iTab2Index];
                                int indOfMatch = path.IndexOf(upperPath, StringComparison.OrdinalIgnoreCase);
                                if (indOfMatch != -1)
                                {
                                    // For "D" entries, upperPath is the directory part relative to
                                    // the root. Example: root "/R" and path "/R/Work/Inbox.mbox"
                                    // give "Work"; a file directly under the root gives "". If the
                                    // root text does not occur in the path, upperPath stays the
                                    // root itself.
                                    upperPath = path.Remove(indOfMatch, upperPath.Length + 1);
                                    indOfMatch = upperPath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                    if (indOfMatch != -1)
                                    {
                                        upperPath = upperPath.Substring(0, indOfMatch);
                                    }
                                    else
                                    {
                                        upperPath = "";
                                    }
                                }

                            }
                            else
                            {
                                // For other entries, upperPath is just the name of the parent
                                // directory: "/a/Work/Inbox.mbox" gives "Work".
                                int SlashIndex = path.LastIndexOf("/", StringComparison.CurrentCulture);
                                if (SlashIndex != -1)
                                {
                                    string tempPath = path.Remove(SlashIndex, path.Length - SlashIndex);
                                    SlashIndex = tempPath.LastIndexOf("/", StringComparison.CurrentCulture);
                                    if (SlashIndex != -1)
                                    {
                                        tempPath = tempPath.Substring(SlashIndex + 1, tempPath.Length - SlashIndex - 1);
                                        upperPath = tempPath;
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            string str = string.Format("{0} exception caught", ex);
                            Log.WriteErrorLog(" " + str + " in VC.Thread05");
                            SkipFileInThread();
                            continue;
                        }


                        if (bSelectedChcekBox1Val == true)
                        {

                            string fileOnlyPath = fileInfo.DirectoryName;
                            try
                            {
                                // Per-file PST location. Example: ".../Work/Inbox.mbox/mbox", with
                                // upperPath "Work/Inbox.mbox", goes to dest/Work/Inbox.mbox.pst. A
                                // plain ".../Work/Inbox.mbox" goes to dest/Work/Inbox.pst.
                                if (fileFormatType == "D")
                                {
                                    string FilePathName = "";
                                    if (upperPath.Length == 0)
                                    {
                                        pstFilePath = strDestFilePath;
                                    }
                                    else
                                    {
                                        if (fileNameOnly == "mbox")
                                        {

                                            FilePathName = upperPath;
                                            int indOfLastSlash = upperPath.LastIndexOf('/');
                                            if (indOfLastSlash != -1)
                                            {
                                                FilePathName = upperPath.Substring(0, indOfLastSlash);
                                                pstFilePath = strDestFilePath + "/" + FilePathName;
                                            }
                                            else
                                            {
                                                pstFilePath = strDestFilePath;
                                            }
                                        }
                                        else
                                        {
                                            pstFilePath = strDestFilePath + "/" + upperPath;
                                        }
                                    }

                                    Directory.CreateDirectory(pstFilePath);

                                    if (fileNameOnly == "mbox")
                                    {
                                        int indexOfSlash = fileOnlyPath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                        if (indexOfSlash != -1)
                                        {
                                            fileOnlyPath = fileOnlyPath.Substring(indexOfSlash + 1, fileOnlyPath.Length - indexOfSlash - 1);
                                        }
                                        pstFilePath = pstFilePath + "/" + fileOnlyPath + ".pst";
                                    }
                                    else
                                    {
                                        pstFilePath = pstFilePath + "/" + fileNameOnlyWithoutExt + ".pst";

                                    }

                                    pstNumber = 1;

                                    while (File.Exists(pstFilePath))
                                    {
                                        if (fileNameOnly == "mbox")
                                        {
                                            pstFilePath = Path.GetDirectoryName(pstFilePath) + "/" + fileOnlyPath + "_" + pstNumber.ToString() + ".pst";
                                        }
                                        else
                                        {
                                            pstFilePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "_" + pstNumber.ToString() + ".pst";

                                        }
                                        pstNumber++;
                                    }
                                }
                                else
                                {
                                    if (fileNameOnly == "mbox")
                                    {

                                        int indexOfSlash = fileOnlyPath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                        if (indexOfSlash != -1)
                                        {
                                            fileOnlyPath = fileOnlyPath.Substring(indexOfSlash + 1, fileOnlyPath.Length - indexOfSlash - 1);
                                        }


                                        pstFilePath = strDestFilePath + "/" + fileOnlyPath + ".pst";

                                    }
                                    else
                                    {
                                        pstFilePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + ".pst";
                                    }
                                    pstNumber = 1;

                                    while (File.Exists(pstFilePath))
                                    {
                                        if (fileNameOnly == "mbox")
                                        {
                                            pstFilePath = strDestFilePath + "/" + fileOnlyPath + "_" + pstNumber.ToString() + ".pst";
                                        }
                                        else
                                        {
                                            pstFilePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "_" + pstNumber.ToString() + ".pst";

                                        }
                                        pstNumber++;
                                    }
                                }

                            }
                            catch (Exception ex1)
                            {

                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread06");
                                SkipFileInThread();
                                continue;
                            }

                            try
                            {
                                // Only one PST is open at a time: the previous file's PST is
                                // released before the next one is created.
                                if (outlookFile != null)
                                {
                                    outlookFile.Dispose();
                                }
                                outlookFile = PersonalStorage.Create(pstFilePath, FileFormatVersion.Unicode);
                                DateTime thedt = DateTime.Now;
                                String DisplayName = thedt.GetDateTimeFormats()[15];
                                outlookFile.Store.ChangeDisplayName(DisplayName);

                                // Messages go into a subfolder named after the input file, or
                                // after its directory for files named "mbox".
                                if (fileNameOnly == "mbox")
                                {
                                    folder = outlookFile.RootFolder.AddSubFolder(fileOnlyPath);
                                }
                                else
                                {
                                    folder = outlookFile.RootFolder.AddSubFolder(fileNameOnly);
                                }

                            }
                            catch (Exception ex1)
                            {

                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread07");
                                strExpString = "ErrorCode003: Error in creating pst file. " + str;
                                SkipFileInThread();
                                continue;
                            }

                        }


                        if (bSelectedChcekBox1Val == false)
                        {
                            try
                            {

                                int indexOfSlash = 0;

                                // In single-PST mode, each file's folder chain repeats its
                                // absolute path below the root. Example:
                                // "/Users/u/Work/Inbox.mbox/mbox" loses the leading "/" and the
                                // trailing "/mbox" (5 characters) and becomes Users > u > Work >
                                // Inbox.mbox.
                                folder = outlookFile.RootFolder;
                                string formatedFileName = path;
                                formatedFileName = formatedFileName.Remove(0, 1);


                                if (fileNameOnly == "mbox")
                                {
                                    formatedFileName = formatedFileName.Remove(formatedFileName.Length - 5, 5);
                                }

                                while (indexOfSlash != -1)
                                {
                                    indexOfSlash = formatedFileName.IndexOf('/');
                                    if (indexOfSlash != -1)
                                    {

                                        string subFolder = formatedFileName.Substring(0, indexOfSlash);
                                        // An existing subfolder is reused, so files that share
                                        // directories share folders.
                                        FolderInfo fldr = folder.GetSubFolder(subFolder, true);
                                        if (fldr == null)
                                        {
                                            folder = folder.AddSubFolder(subFolder);
                                        }
                                        else
                                        {
                                            folder = fldr;
                                        }
                                        formatedFileName = formatedFileName.Remove(0, indexOfSlash + 1);
                                    }
                                    else
                                    {

                                        FolderInfo fldr = folder.GetSubFolder(formatedFileName, true);
                                        if (fldr == null)
                                        {
                                            folder = folder.AddSubFolder(formatedFileName);
                                        }
                                        else
                                        {
                                            folder = fldr;

                                        }
                                    }
                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread08");
                                SkipFileInThread();
                                continue;
                            }
                        }


                        MboxrdStorageReader readerObj = null;
                        FileStream inputStream = null;
                        MailMessage message = null;

                        try
                        {

                            inputStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                            readerObj = new MboxrdStorageReader(inputStream, false);
                            // Counts restart for each file. The total is zeroed before the
                            // counting thread starts, and the code below treats a zero total as
                            // not yet known.
                            iExportedMailCount = 0;
                            iTotalMailCount = 0;
                            // The per-file entries are inserted at iFileCount here. The
                            // assignments by index later in this file's processing depend on them.
                            TotMailCountList.Insert(iFileCount, iTotalMailCount);
                            new Thread(GetTotalMailsCount).Start();

                        }
                        catch (Exception ex1)
                        {
                            string str = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + str + " in VC.Thread09");


                            if (message != null)
                            {
                                message.Dispose();
                            }
                            if (readerObj != null)
                            {
                                readerObj.Dispose();
                            }
                            if (inputStream != null)
                            {
                                inputStream.Close();
                            }
                            SkipFileInThread();
                            continue;
                        }

                        try
                        {
                            ExportedStatusList.Insert(iFileCount, "InProgress");
                            TotExportedCountList.Insert(iFileCount, 0);
                            iFileCountForDispaly++;
                            // Guards the division while the total is still 0.
                            if (iTotalMailCount <= 0)
                            {
                                IntermediateProgressValue = 0;
                            }
                            else
                            {
                                IntermediateProgressValue = ProgressValue / iTotalMailCount;
                            }
                            // A file whose first read fails or yields null throws here. The reader
                            // is released and the file index advances.
                            message = readerObj.ReadNextMessage();
                            message.BodyEncoding = Encoding.UTF8;
                        }
                        catch (Exception ex1)
                        {
                            string str = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + str + " in VC.Thread10");

                            if (message != null)
                            {
                                message.Dispose();
                            }
                            if (readerObj != null)
                            {
                                readerObj.Dispose();
                            }
                            inputStream.Close();
                            iFileCount = iFileCount + 1;
                            continue;
                        }

                        while (message != null)
                        {
                            MapiMessage outMessage = null;
                            try
                            {
                                // When strProductType is "1", each input file stops after 25
                                // exported messages. iExportedMailCount restarts at 0 for each
                                // file.
                                if ((strProductType.CompareTo("1") == 0) && (iExportedMailCount >= 25))
                                {
                                    break;
                                }

                                if (bSelectedChcekBox2Val == true)
                                {


                                    // The split size is checked before each message, against the
                                    // PST's current size on disk.
                                    long PSTFileSize = 0;

                                    try
                                    {
                                        PSTFileSize = new FileInfo(pstFilePath).Length;
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread11");
                                        // A size that cannot be read counts as 0, so no split
                                        // happens.
                                        PSTFileSize = 0;
                                    }

                                    if (PSTFileSize > lPSTFileSplitSize)
                                    {
                                        if (outlookFile != null)
                                        {
                                            outlookFile.Dispose();
                                        }

                                        if (bSelectedChcekBox1Val == false)
                                        {
                                            try
                                            {
                                                pstNumber = 1;
                                                // Split files restart numbering at _1 and take the
                                                // first free number: with _1 and _2 present, _3 is
                                                // used.
                                                pstFilePath = strDestFilePath + "/MBOXConverterPST_" + pstNumber.ToString() + ".pst";
                                                while (File.Exists(pstFilePath))
                                                {
                                                    pstFilePath = strDestFilePath + "/MBOXConverterPST_" + pstNumber.ToString() + ".pst";
                                                    pstNumber++;
                                                }
                                            }
                                            catch (Exception ex1)
                                            {
                                                string str = string.Format("{0} exception caught", ex1);
                                                Log.WriteErrorLog(" " + str + " in VC.Thread012");

                                                // When preparing the new PST fails, the current
                                                // message is skipped and reading goes on. If that
                                                // read itself throws, the outer catch ends the file.
                                                message = readerObj.ReadNextMessage();
                                                message.BodyEncoding = Encoding.UTF8;
                                                continue;
                                            }

                                            try
                                            {
                                                outlookFile = PersonalStorage.Create(pstFilePath, FileFormatVersion.Unicode);
                                                DateTime thedt = DateTime.Now;
                                                String DisplayName = thedt.GetDateTimeFormats()[15];
                                                outlookFile.Store.ChangeDisplayName(DisplayName);
                                            }
                                            catch (Exception ex1)
                                            {
                                                string str = string.Format("{0} exception caught", ex1);
                                                Log.WriteErrorLog(" " + str + " in VC.Thread13");
                                                message = readerObj.ReadNextMessage();
                                                message.BodyEncoding = Encoding.UTF8;

                                                continue;
                                            }


                                            try
                                            {

                                                int indexOfSlash = 0;

                                                folder = outlookFile.RootFolder;
                                                string formatedFileName = path;
                                                formatedFileName = formatedFileName.Remove(0, 1);

                                                if (fileNameOnly == "mbox")
                                                {
                                                    formatedFileName = formatedFileName.Remove(formatedFileName.Length - 5, 5);
                                                }

                                                while (indexOfSlash != -1)
                                                {
                                                    indexOfSlash = formatedFileName.IndexOf('/');
                                                    if (indexOfSlash != -1)
                                                    {

                                                        string subFolder = formatedFileName.Substring(0, indexOfSlash);
                                                        FolderInfo fldr = folder.GetSubFolder(subFolder, true);
                                                        if (fldr == null)
                                                        {
                                                            folder = folder.AddSubFolder(subFolder);
                                                        }
                                                        else
                                                        {
                                                            folder = fldr;
                                                        }
                                                        formatedFileName = formatedFileName.Remove(0, indexOfSlash + 1);
                                                    }
                                                    else
                                                    {

                                                        FolderInfo fldr = folder.GetSubFolder(formatedFileName, true);
                                                        if (fldr == null)
                                                        {
                                                            folder = folder.AddSubFolder(formatedFileName);
                                                        }
                                                        else
                                                        {
                                                            folder = fldr;

                                                        }

                                                    }
                                                }
                                            }
                                            catch (Exception ex1)
                                            {
                                                string str = string.Format("{0} exception caught", ex1);
                                                Log.WriteErrorLog(" " + str + " in VC.Thread14");
                                                message = readerObj.ReadNextMessage();
                                                message.BodyEncoding = Encoding.UTF8;
                                                continue;


                                            }

                                        }


                                        // In per-file mode, the split PST is placed by the same
                                        // rules as the first one, with a numbered name once the
                                        // base name is taken.
                                        if (bSelectedChcekBox1Val == true)
                                        {
                                            string fileOnlyPath = fileInfo.DirectoryName;
                                            try
                                            {
                                                if (fileFormatType == "D")
                                                {
                                                    string FilePathName = "";
                                                    if (upperPath.Length == 0)
                                                    {
                                                        pstFilePath = strDestFilePath;
                                                    }
                                                    else
                                                    {
                                                        if (fileNameOnly == "mbox")
                                                        {

                                                            FilePathName = upperPath;
                                                            int indOfLastSlash = upperPath.LastIndexOf('/');
                                                            if (indOfLastSlash != -1)
                                                            {
                                                                FilePathName = upperPath.Substring(0, indOfLastSlash);
                                                                pstFilePath = strDestFilePath + "/" + FilePathName;
                                                            }
                                                            else
                                                            {
                                                                pstFilePath = strDestFilePath;
                                                            }
                                                        }
                                                        else
                                                        {
                                                            pstFilePath = strDestFilePath + "/" + upperPath;
                                                        }
                                                    }

                                                    Directory.CreateDirectory(pstFilePath);

                                                    if (fileNameOnly == "mbox")
                                                    {
                                                        int indexOfSlash = fileOnlyPath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                                        if (indexOfSlash != -1)
                                                        {
                                                            fileOnlyPath = fileOnlyPath.Substring(indexOfSlash + 1, fileOnlyPath.Length - indexOfSlash - 1);
                                                        }

                                                        pstFilePath = pstFilePath + "/" + fileOnlyPath + ".pst";
                                                    }
                                                    else
                                                    {
                                                        pstFilePath = pstFilePath + "/" + fileNameOnlyWithoutExt + ".pst";

                                                    }

                                                    pstNumber = 1;

                                                    while (File.Exists(pstFilePath))
                                                    {
                                                        if (fileNameOnly == "mbox")
                                                        {
                                                            pstFilePath = Path.GetDirectoryName(pstFilePath) + "/" + fileOnlyPath + "_" + pstNumber.ToString() + ".pst";
                                                        }
                                                        else
                                                        {
                                                            pstFilePath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt + "_" + pstNumber.ToString() + ".pst";

                                                        }
                                                        pstNumber++;
                                                    }
                                                }
                                                else
                                                {
                                                    if (fileNameOnly == "mbox")
                                                    {
                                                        int indexOfSlash = fileOnlyPath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                                        if (indexOfSlash != -1)
                                                        {
                                                            fileOnlyPath = fileOnlyPath.Substring(indexOfSlash + 1, fileOnlyPath.Length - indexOfSlash - 1);
                                                        }
                                                        pstFilePath = strDestFilePath + "/" + fileOnlyPath + ".pst";

                                                    }
                                                    else
                                                    {
                                                        pstFilePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + ".pst";
                                                    }
                                                    pstNumber = 1;

                                                    while (File.Exists(pstFilePath))
                                                    {
                                                        if (fileNameOnly == "mbox")
                                                        {
                                                            pstFilePath = strDestFilePath + "/" + fileOnlyPath + "_" + pstNumber.ToString() + ".pst";
                                                        }
                                                        else
                                                        {
                                                            pstFilePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "_" + pstNumber.ToString() + ".pst";

                                                        }
                                                        pstNumber++;
                                                    }
                                                }

                                            }
                                            catch (Exception ex1)
                                            {

                                                string str = string.Format("{0} exception caught", ex1);
                                                Log.WriteErrorLog(" " + str + " in VC.Thread15");
                                                message = readerObj.ReadNextMessage();
                                                message.BodyEncoding = Encoding.UTF8;
                                                continue;
                                            }

                                            try
                                            {
                                                outlookFile = PersonalStorage.Create(pstFilePath, FileFormatVersion.Unicode);
                                                DateTime thedt = DateTime.Now;
                                                String DisplayName = thedt.GetDateTimeFormats()[15];
                                                outlookFile.Store.ChangeDisplayName(DisplayName);
                                                if (fileNameOnly == "mbox")
                                                {
                                                    folder = outlookFile.RootFolder.AddSubFolder(fileOnlyPath);
                                                }
                                                else
                                                {
                                                    folder = outlookFile.RootFolder.AddSubFolder(fileNameOnly);
                                                }
                                            }
                                            catch (Exception ex1)
                                            {
                                                string str = string.Format("{0} exception caught", ex1);
                                                Log.WriteErrorLog(" " + str + " in VC.Thread16");
                                                message = readerObj.ReadNextMessage();
                                                message.BodyEncoding = Encoding.UTF8;
                                                continue;
                                            }
                                        }
                                    }

                                }

                                // The count rises before conversion, so progress includes a
                                // message whose conversion fails below.
                                iExportedMailCount++;
                                TotExportedCountList[iFileCount] = iExportedMailCount;

                                try
                                {
                                    outMessage = MapiMessage.FromMailMessage(message, MapiConversionOptions.UnicodeFormat);
                                    folder.AddMessage(outMessage);

                                    // Stop is checked after the message is stored, so the message
                                    // in hand is kept.
                                    if (StopFlag == true)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        if (outMessage != null)
                                        {
                                            outMessage.Dispose();
                                        }
                                    }

                                }
                                catch (Exception ex1)
                                {
                                    string str = string.Format("{0} exception caught", ex1);
                                    Log.WriteErrorLog(" " + str + " in VC.Thread17");
                                    message = readerObj.ReadNextMessage();
                                    message.BodyEncoding = Encoding.UTF8;
                                    continue;
                                }

                                bool readFlag = true;
                                int countReadTry = 0;
                                // End of the mailbox is found here, not by the loop test. When
                                // ReadNextMessage yields null, the BodyEncoding assignment throws
                                // and lands in the catch. If the exported count has reached the
                                // counted total, the message is cleared and the file ends.
                                // Otherwise the read is retried, up to 12 attempts in all.
                                while (readFlag)
                                {
                                    try
                                    {
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        readFlag = false;
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread17-01");

                                        // While the background count is still 0, zero minus the
                                        // exported count is never positive, so the first read
                                        // failure ends the file.
                                        if ((iTotalMailCount - iExportedMailCount) <= 0)
                                        {
                                            message = null;
                                            readFlag = false;
                                            break;
                                        }
                                        // The check runs before the increment, so reading stops
                                        // after the 12th failure, with countReadTry at 11. If
                                        // those failures came from null results, message is null
                                        // and the outer loop ends.
                                        if (countReadTry > 10)
                                        {
                                            readFlag = false;

                                        }
                                        countReadTry++;
                                    }
                                }

                                try
                                {
                                    if (iTotalMailCount != 0)
                                    {
                                        IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                    }
                                    // AppKit must be used on the main thread, so UI work is posted
                                    // there. The posts are queued and not waited for.
                                    BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                    BeginInvokeOnMainThread(() => { UpdateIntermediateProgressBar(); });
                                    BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                                }
                                catch (Exception ex1)
                                {
                                    string str = string.Format("{0} exception caught", ex1);
                                    Log.WriteErrorLog(" " + str + " in VC.Thread18");
                                    continue;
                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread19");
                                break;
                            }

                        }

                        // Reader and stream are released after the loop, however it ended.
                        if (message != null)
                        {
                            message.Dispose();
                        }
                        if (readerObj != null)
                        {
                            readerObj.Dispose();
                        }
                        inputStream.Close();
                        if (StopFlag == true)
                        {
                            ExportedStatusList[iFileCount] = "Aborted";
                        }
                        else
                        {
                            ExportedStatusList[iFileCount] = "Complete";
                        }

                        // iFileCount advances only after the status is set, because the status
                        // index is the current file.
                        iFileCount = iFileCount + 1;
                        BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                        BeginInvokeOnMainThread(() => { UpdateProgressBar(); });

                        Log.WriteLog("Path : " + path);
                        if (iTotalMailCount == 0)
                        {
                            Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString());
                        }
                        else
                        {
                            Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString() + "/" + iTotalMailCount.ToString());
                        }
                        if (bSelectedChcekBox1Val == true)
                        {
                            Log.WriteLog("Destination Path : " + pstFilePath);
                        }

                        Log.WriteLog("\n");



                    }

                    // In single-PST mode, the one output path is logged once, after all files.
                    if (bSelectedChcekBox1Val == false)
                    {
                        Log.WriteLog("Destination Path : " + pstFilePath);
                    }

                    // The PST still open after the loop is released here.
                    if (outlookFile != null)
                    {
                        outlookFile.Dispose();
                    }

                    BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                    BeginInvokeOnMainThread(() => { UpdateExportStatusOnComplete(); });
                    BeginInvokeOnMainThread(() => { OnExportComplete(); });

                }


                if (iExportType == 2)
                {
                    try
                    {
                        foreach (string path in inputListFin)
                        {
                            if (StopFlag == true)
                            {
                                break;
                            }

                            int folderMissing = 0;

                            IntermediateProgress = 0;

                            FileInfo fileInfo;
                            string fileNameOnly = "";
                            string fileNameOnlyWithoutExt = " ";
                            string fileExt;
                            try
                            {
                                fileInfo = new FileInfo(path);
                                fileNameOnly = fileInfo.Name;
                                fileExt = fileInfo.Extension;
                                if (fileInfo.Length <= 0)
                                {
                                    TotMailCountList.Insert(iFileCount, 0);
                                    TotExportedCountList.Insert(iFileCount, 0);
                                    ExportedStatusList.Insert(iFileCount, "Skipped");
                                    iFileCount = iFileCount + 1;
                                    iFileCountForDispaly = iFileCountForDispaly + 1;
                                    continue;
                                }

                                fileNameOnlyWithoutExt = fileNameOnly.Remove(fileNameOnly.Length - fileExt.Length, fileExt.Length);
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread21");
                                folderMissing = 1;
                                SkipFileInThread();
                                continue;
                            }

                            string upperPath = "";
                            string fileFormatType = "";

                            int iTab2Index = inputListTab2.FindIndex(entry => entry.Substring(1) == path);
                            try
                            {

                                fileFormatType = inputListTab2[iTab2Index];
                                fileFormatType = fileFormatType.Substring(0, 1);
                                if (fileFormatType == "D")
                                {
                                    upperPath = RootFolder[iTab2Index];
                                    int indOfMatch = path.IndexOf(upperPath, StringComparison.OrdinalIgnoreCase);
                                    if (indOfMatch != -1)
                                    {
                                        upperPath = path.Remove(indOfMatch, upperPath.Length + 1);
                                        indOfMatch = upperPath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                        if (indOfMatch != -1)
                                        {
                                            upperPath = upperPath.Substring(0, indOfMatch);
                                        }
                                        else
                                        {
                                            upperPath = "";
                                        }
                                    }

                                }
                                else
                                {
                                    int SlashIndex = path.LastIndexOf("/", StringComparison.CurrentCulture);
                                    if (SlashIndex != -1)
                                    {
                                        string tempPath = path.Remove(SlashIndex, path.Length - SlashIndex);
                                        SlashIndex = tempPath.LastIndexOf("/", StringComparison.CurrentCulture);
                                        if (SlashIndex != -1)
                                        {
                                            tempPath = tempPath.Substring(SlashIndex + 1, tempPath.Length - SlashIndex - 1);
                                            upperPath = tempPath;
                                        }
                                    }

                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread22");
                                SkipFileInThread();
                                continue;
                            }


                            // Output directory rules: for a file named "mbox", dest plus
                            // upperPath, or dest plus the parent directory name when upperPath is
                            // empty. For other files, dest, then upperPath if any, then the name
                            // without extension. Example: ".../Mail/Work/Inbox.mbox" under root
                            // ".../Mail" gives dest/Work/Inbox.
                            string fullPath = "";

                            try
                            {
                                if (fileNameOnly == "mbox")
                                {
                                    if (upperPath.Length == 0)
                                    {
                                        string dirName = fileInfo.DirectoryName;
                                        int indexOfSlash = dirName.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                        if (indexOfSlash != -1)
                                        {
                                            dirName = dirName.Substring(indexOfSlash + 1, dirName.Length - indexOfSlash - 1);
                                        }
                                        fullPath = strDestFilePath + "/" + dirName;
                                    }
                                    else
                                    {
                                        fullPath = strDestFilePath + "/" + upperPath;
                                    }
                                }
                                else
                                {
                                    if (upperPath.Length == 0)
                                    {
                                        fullPath = strDestFilePath + "/" + fileNameOnlyWithoutExt;

                                    }
                                    else
                                    {
                                        fullPath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt;
                                    }

                                }

                                Directory.CreateDirectory(fullPath);

                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread23");
                                folderMissing = 1;
                                SkipFileInThread();
                                continue;
                            }

                            try
                            {
                                // With folderMissing at 1, this file's messages go straight into
                                // strDestFilePath instead of fullPath.
                                if (Directory.Exists(fullPath))
                                {
                                    folderMissing = 0;
                                }
                                else
                                {
                                    folderMissing = 1;
                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread24");
                                folderMissing = 1;
                            }

                            MboxrdStorageReader readerObj = null;
                            FileStream inputStream = null;
                            MailMessage message = null;


                            try
                            {

                                inputStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                                readerObj = new MboxrdStorageReader(inputStream, false);
                                iExportedMailCount = 0;
                                iTotalMailCount = 0;


                                // The counting thread starts with the total at 0, so early
                                // progress steps use 0.
                                new Thread(GetTotalMailsCount).Start();


                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread25");
                                if (inputStream != null)
                                {
                                    inputStream.Close();
                                }
                                SkipFileInThread();
                                continue;
                            }

                            try
                            {

                                TotMailCountList.Insert(iFileCount, iTotalMailCount);
                                ExportedStatusList.Insert(iFileCount, "InProgress");
                                TotExportedCountList.Insert(iFileCount, 0);
                                iFileCountForDispaly++;


                                // Guards the division while the total is still 0.
                                if (iTotalMailCount <= 0)
                                {
                                    IntermediateProgressValue = 0;
                                }
                                else
                                {
                                    IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread26");
                                readerObj.Dispose();
                                inputStream.Close();
                                SkipFileInThread();
                                continue;
                            }

                            try
                            {
                                // An empty first read throws on BodyEncoding and ends this file
                                // without exporting anything.
                                message = readerObj.ReadNextMessage();
                                message.BodyEncoding = Encoding.UTF8;
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread27");
                                readerObj.Dispose();
                                inputStream.Close();
                                iFileCount = iFileCount + 1;
                                continue;
                            }

                            int mailNumber = 0;
                            while (message != null)
                            {
                                try
                                {
                                    // The 25-message limit per file when strProductType is "1".
                                    if ((strProductType.CompareTo("1") == 0) && (iExportedMailCount >= 25))
                                    {
                                        break;
                                    }

                                    // mailNumber counts messages taken from this file, starting at
                                    // 1, including ones that fail later. It is passed to
                                    // GetSavingName.
                                    mailNumber++;
                                    MapiMessage item = null;
                                    string filePath;
                                    string FileName = "";


                                    try
                                    {

                                        item = MapiMessage.FromMailMessage(message, MapiConversionOptions.UnicodeFormat);
                                        FileName = GetSavingName(item, message, mailNumber);

                                        if (folderMissing == 0)
                                        {
                                            if (fileNameOnly == "mbox")
                                            {
                                                filePath = fullPath + "/" + FileName + ".eml";
                                            }
                                            else
                                            {
                                                if (upperPath.Length == 0)
                                                {
                                                    filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + FileName + ".eml";
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt + "/" + FileName + ".eml";
                                                }
                                            }
                                        }
                                        else
                                        {
                                            filePath = strDestFilePath + "/" + FileName + ".eml";
                                        }

                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread28");
                                        Log.WriteErrorLog("Source File: " + path + "  Message Index: " + iExportedMailCount.ToString());
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        continue;
                                    }

                                    int i = 1;
                                    try
                                    {
                                        // A taken name gets "_1", "_2"... before the extension:
                                        // "Subj.eml" becomes "Subj_1.eml".
                                        while (File.Exists(filePath))
                                        {
                                            if (fileNameOnly == "mbox")
                                            {
                                                if (folderMissing == 0)
                                                {
                                                    filePath = fullPath + "/" + FileName + "_" + i + ".eml";
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + FileName + "_" + i + ".eml";
                                                }
                                            }
                                            else
                                            {
                                                if (folderMissing == 0)
                                                {
                                                    if (upperPath.Length == 0)
                                                    {
                                                        filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + FileName + "_" + i + ".eml";
                                                    }
                                                    else
                                                    {
                                                        filePath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt + "/" + FileName + "_" + i + ".eml";
                                                    }
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + FileName + "_" + i + ".eml";
                                                }

                                            }

                                            i++;
                                        }
                                        // A path over 250 characters keeps its first 250
                                        // characters plus ".eml", and collisions then use "_0",
                                        // "_1"... Example: a 270-character path becomes 254
                                        // characters.
                                        if (filePath.Length > 250)
                                        {
                                            string filePath1 = "";
                                            filePath1 = filePath.Remove(250, filePath.Length - 250);
                                            filePath = filePath1;
                                            filePath = filePath + ".eml";
                                            i = 0;
                                            while (File.Exists(filePath))
                                            {
                                                filePath = filePath1 + "_" + i.ToString() + ".eml";
                                                i++;
                                            }
                                        }

                                        File.Create(filePath).Close();

                                        if (File.Exists(filePath))
                                        {
                                            File.Delete(filePath);
                                        }
                                        else
                                        {
                                            int indexNewFile = iExportedMailCount;

                                            indexNewFile++;

                                            filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + indexNewFile.ToString() + ".eml";

                                        }


                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread29");

                                        int indexNewFile = iExportedMailCount;
                                        indexNewFile++;
                                        filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + indexNewFile.ToString() + ".eml";
                                    }
                                    try
                                    {
                                        message.Save(filePath, SaveOptions.DefaultEml);
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread30");

                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        continue;
                                    }
                                    // Only successful saves are counted.
                                    iExportedMailCount += 1;
                                    TotExportedCountList[iFileCount] = iExportedMailCount;

                                    // Stop is checked after the save, so the message in hand is
                                    // kept.
                                    if (StopFlag == true)
                                    {
                                        break;
                                    }
                                }
                                catch (Exception ex1)
                                {
                                    string str = string.Format("{0} exception caught", ex1);
                                    Log.WriteErrorLog(" " + str + " in VC.Thread31");
                                }

                                bool readFlag = true;
                                int countReadTry = 0;
                                // Same end-of-mailbox handling as in the PST export: a null result
                                // throws on BodyEncoding, and up to 12 reads are tried unless the
                                // counted total has been reached.
                                while (readFlag)
                                {
                                    try
                                    {
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        readFlag = false;
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread32");
                                        // With the total still 0, any read failure ends this file.
                                        if ((iTotalMailCount - iExportedMailCount) <= 0)
                                        {
                                            message = null;
                                            readFlag = false;
                                            break;
                                        }
                                        if (countReadTry > 10)
                                        {
                                            readFlag = false;

                                        }
                                        countReadTry++;
                                    }


                                }

                                if (iTotalMailCount != 0)
                                {
                                    IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                }
                                BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateIntermediateProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateExportStatus(); });

                            }
                            readerObj.Dispose();
                            inputStream.Close();

                            if (StopFlag == true)
                            {
                                ExportedStatusList[iFileCount] = "Aborted";
                            }
                            else
                            {
                                ExportedStatusList[iFileCount] = "Complete";
                            }
                            BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                            BeginInvokeOnMainThread(() => { UpdateProgressBar(); });
                            iFileCount++;
                            Log.WriteLog("Path : " + path);
                            if (iTotalMailCount == 0)
                            {
                                Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString());
                            }
                            else
                            {
                                Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString() + "/" + iTotalMailCount.ToString());
                            }
                            Log.WriteLog("\n");
                        }
                        Log.WriteLog("Destination Path : " + strDestFilePath);
                        Log.WriteLog("\n");
                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                        BeginInvokeOnMainThread(() => { UpdateExportStatusOnComplete(); });
                        BeginInvokeOnMainThread(() => { OnExportComplete(); });
                    }
                    catch (Exception ex1)
                    {
                        string str = string.Format("{0} exception caught", ex1);
                        Log.WriteErrorLog(" " + str + " in VC.Thread33");
                        StopFlag = true;
                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                        BeginInvokeOnMainThread(() => { OnExportCompleteInCaseOfError(); });
                    }

                }
                if (iExportType == 3)
                {
                    try
                    {
                        foreach (string path in inputListFin)
                        {
                            if (StopFlag == true)
                            {
                                break;
                            }

                            IntermediateProgress = 0;
                            int folderMissing = 0;
                            FileInfo fileInfo;
                            string fileNameOnly = "";
                            string fileNameOnlyWithoutExt = " ";

                            try
                            {
                                fileInfo = new FileInfo(path);
                                fileNameOnly = fileInfo.Name;
                                string fileExt = fileInfo.Extension;
                                if (fileInfo.Length <= 0)
                                {
                                    TotMailCountList.Insert(iFileCount, 0);
                                    TotExportedCountList.Insert(iFileCount, 0);
                                    ExportedStatusList.Insert(iFileCount, "Skipped");
                                    iFileCount = iFileCount + 1;
                                    iFileCountForDispaly = iFileCountForDispaly + 1;
                                    continue;
                                }
                                fileNameOnlyWithoutExt = fileNameOnly.Remove(fileNameOnly.Length - fileExt.Length, fileExt.Length);
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread35");
                                folderMissing = 1;
                                SkipFileInThread();
                                continue;
                            }
                            string upperPath = "";
                            int iTab2Index = inputListTab2.FindIndex(entry => entry.Substring(1) == path);
                            try
                            {
                                if (inputListTab2[iTab2Index].Substring(0, 1) == "D")
                                {
                                    upperPath = RootFolder[iTab2Index];
                                    int indOfMatch = path.IndexOf(upperPath, StringComparison.OrdinalIgnoreCase);
                                    if (indOfMatch != -1)
                                    {
                                        upperPath = path.Remove(indOfMatch, upperPath.Length + 1);
                                        indOfMatch = upperPath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                        if (indOfMatch != -1)
                                        {
                                            upperPath = upperPath.Substring(0, indOfMatch);
                                        }
                                        else
                                        {
                                            upperPath = "";
                                        }
                                    }

                                }
                                else
                                {
                                    int SlashIndex = path.LastIndexOf("/", StringComparison.CurrentCulture);
                                    if (SlashIndex != -1)
                                    {
                                        string tempPath = path.Remove(SlashIndex, path.Length - SlashIndex);
                                        SlashIndex = tempPath.LastIndexOf("/", StringComparison.CurrentCulture);
                                        if (SlashIndex != -1)
                                        {
                                            tempPath = tempPath.Substring(SlashIndex + 1, tempPath.Length - SlashIndex - 1);
                                            upperPath = tempPath;
                                        }
                                    }

                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread36");
                                SkipFileInThread();
                                continue;

                            }

                            string fullPath = "";

                            try
                            {
                                if (fileNameOnly == "mbox")
                                {
                                    if (upperPath.Length == 0)
                                    {
                                        string dirName = fileInfo.DirectoryName;
                                        int indexOfSlash = dirName.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                        if (indexOfSlash != -1)
                                        {
                                            dirName = dirName.Substring(indexOfSlash + 1, dirName.Length - indexOfSlash - 1);
                                        }
                                        fullPath = strDestFilePath + "/" + dirName;
                                    }
                                    else
                                    {
                                        fullPath = strDestFilePath + "/" + upperPath;
                                    }
                                }
                                else
                                {
                                    if (upperPath.Length == 0)
                                    {
                                        fullPath = strDestFilePath + "/" + fileNameOnlyWithoutExt;
                                    }
                                    else
                                    {
                                        fullPath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt;

                                    }
                                }
                                Directory.CreateDirectory(fullPath);
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread37");
                                folderMissing = 1;
                                SkipFileInThread();
                                continue;
                            }
                            try
                            {
                                if (Directory.Exists(fullPath))
                                {
                                    folderMissing = 0;
                                }
                                else
                                {
                                    folderMissing = 1;
                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread38");
                                folderMissing = 1;
                            }


                            MboxrdStorageReader readerObj = null;
                            FileStream inputStream = null;
                            MailMessage message = null;
                            try
                            {
                                inputStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                                readerObj = new MboxrdStorageReader(inputStream, false);
                                iExportedMailCount = 0;
                                iTotalMailCount = 0;
                                new Thread(GetTotalMailsCount).Start();
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread39");
                                if (inputStream != null)
                                {
                                    inputStream.Close();
                                }
                                SkipFileInThread();
                                continue;
                            }

                            try
                            {
                                TotMailCountList.Insert(iFileCount, iTotalMailCount);
                                ExportedStatusList.Insert(iFileCount, "InProgress");
                                TotExportedCountList.Insert(iFileCount, 0);
                                iFileCountForDispaly++;


                                if (iTotalMailCount <= 0)
                                {
                                    IntermediateProgressValue = 0;
                                }
                                else
                                {
                                    IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                }

                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread40");
                                readerObj.Dispose();
                                inputStream.Close();
                                SkipFileInThread();
                                continue;
                            }

                            try
                            {

                                message = readerObj.ReadNextMessage();
                                message.BodyEncoding = Encoding.UTF8;
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread41");
                                readerObj.Dispose();
                                inputStream.Close();
                                iFileCount = iFileCount + 1;
                                continue;
                            }

                            int mailNumber = 0;
                            while (message != null)
                            {
                                try
                                {
                                    if ((strProductType.CompareTo("1") == 0) && (iExportedMailCount >= 25))
                                    {
                                        break;
                                    }

                                    mailNumber++;
                                    MapiMessage item = null;
                                    string filePath;
                                    string FileName = "";
                                    try
                                    {

                                        item = MapiMessage.FromMailMessage(message, MapiConversionOptions.UnicodeFormat);
                                        FileName = GetSavingName(item, message, mailNumber);
                                        if (folderMissing == 0)
                                        {

                                            if (fileNameOnly == "mbox")
                                            {
                                                filePath = fullPath + "/" + FileName + ".emlx";
                                            }
                                            else
                                            {
                                                if (upperPath.Length == 0)
                                                {
                                                    filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + FileName + ".emlx";
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt + "/" + FileName + ".emlx";
                                                }
                                            }
                                        }
                                        else
                                        {
                                            filePath = strDestFilePath + "/" + FileName + ".emlx";
                                        }

                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread42");
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        continue;
                                    }

                                    int i = 1;
                                    try
                                    {
                                        while (File.Exists(filePath))
                                        {
                                            if (fileNameOnly == "mbox")
                                            {
                                                if (folderMissing == 0)
                                                {
                                                    // The ".emlx" name takes "_1", "_2"... on collision,
                                                    // by the same rules as the EML export.
                                                    filePath = fullPath + "/" + FileName + "_" + i + ".emlx";
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + FileName + "_" + i + ".emlx";
                                                }
                                            }
                                            else
                                            {
                                                if (folderMissing == 0)
                                                {
                                                    if (upperPath.Length == 0)
                                                    {
                                                        filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + FileName + "_" + i + ".emlx";
                                                    }
                                                    else
                                                    {
                                                        filePath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt + "/" + FileName + "_" + i + ".emlx";
                                                    }
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + FileName + "_" + i + ".emlx";
                                                }
                                            }
                                            i++;
                                        }

                                        // The same 250-character cut as the EML export, keeping
                                        // ".emlx".
                                        if (filePath.Length > 250)
                                        {
                                            string filePath1 = "";
                                            filePath1 = filePath.Remove(250, filePath.Length - 250);
                                            filePath = filePath1;
                                            filePath = filePath + ".emlx";
                                            i = 0;
                                            while (File.Exists(filePath))
                                            {
                                                filePath = filePath1 + "_" + i.ToString() + ".emlx";
                                                i++;
                                            }
                                        }
                                        // The same create-and-delete write test as the EML export,
                                        // with "<exported count + 1>.emlx" as the fallback.
                                        File.Create(filePath).Close();
                                        if (File.Exists(filePath))
                                        {
                                            File.Delete(filePath);

                                        }
                                        else
                                        {
                                            int indexNewFile = iExportedMailCount;
                                            indexNewFile++;

                                            filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + indexNewFile.ToString() + ".emlx";

                                        }

                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread43");

                                        int indexNewFile = iExportedMailCount;
                                        indexNewFile++;
                                        filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + indexNewFile.ToString() + ".emlx";
                                    }

                                    try
                                    {
                                        message.Save(filePath, SaveOptions.DefaultEml);
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread44");

                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        continue;
                                    }

                                    iExportedMailCount += 1;
                                    TotExportedCountList[iFileCount] = iExportedMailCount;

                                    if (StopFlag == true)
                                    {
                                        break;
                                    }

                                }
                                catch (Exception ex1)
                                {
                                    string str = string.Format("{0} exception caught", ex1);
                                    Log.WriteErrorLog(" " + str + " in VC.Thread45");
                                }

                                bool readFlag = true;
                                int countReadTry = 0;
                                // Same end-of-mailbox handling: a null result throws on
                                // BodyEncoding, and up to 12 reads are tried unless the counted
                                // total has been reached.
                                while (readFlag)
                                {
                                    try
                                    {
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        readFlag = false;
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread45-01");

                                        if ((iTotalMailCount - iExportedMailCount) <= 0)
                                        {
                                            message = null;
                                            readFlag = false;
                                            break;
                                        }
                                        if (countReadTry > 10)
                                        {
                                            readFlag = false;

                                        }
                                        countReadTry++;
                                    }


                                }

                                if (iTotalMailCount != 0)
                                {
                                    IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                }
                                BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateIntermediateProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateExportStatus(); });

                            }
                            readerObj.Dispose();
                            inputStream.Close();

                            if (StopFlag == true)
                            {
                                ExportedStatusList[iFileCount] = "Aborted";
                            }
                            else
                            {
                                ExportedStatusList[iFileCount] = "Complete";
                            }
                            BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                            BeginInvokeOnMainThread(() => { UpdateProgressBar(); });
                            iFileCount++;



                            Log.WriteLog("Path : " + path);
                            if (iTotalMailCount == 0)
                            {
                                Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString());
                            }
                            else
                            {
                                Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString() + "/" + iTotalMailCount.ToString());
                            }
                            Log.WriteLog("\n");
                        }
                        Log.WriteLog("Destination Path : " + strDestFilePath);
                        Log.WriteLog("\n");
                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                        BeginInvokeOnMainThread(() => { UpdateExportStatusOnComplete(); });
                        BeginInvokeOnMainThread(() => { OnExportComplete(); });
                    }
                    catch (Exception ex1)
                    {
                        string str = string.Format("{0} exception caught", ex1);
                        Log.WriteErrorLog(" " + str + " in VC.Thread47");
                        StopFlag = true;
                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                        BeginInvokeOnMainThread(() => { OnExportCompleteInCaseOfError(); });
                    }
                }

                if (iExportType == 1)
                {
                    try
                    {
                        foreach (string path in inputListFin)
                        {
                            if (StopFlag == true)
                            {
                                break;
                            }
                            IntermediateProgress = 0;

                            int folderMissing = 0;
                            FileInfo fileInfo;
                            string fileNameOnly = "";
                            string fileNameOnlyWithoutExt = " ";

                            try
                            {
                                fileInfo = new FileInfo(path);
                                fileNameOnly = fileInfo.Name;
                                string fileExt = fileInfo.Extension;
                                if (fileInfo.Length <= 0)
                                {
                                    TotMailCountList.Insert(iFileCount, 0);
                                    TotExportedCountList.Insert(iFileCount, 0);
                                    ExportedStatusList.Insert(iFileCount, "Skipped");
                                    iFileCount = iFileCount + 1;
                                    iFileCountForDispaly = iFileCountForDispaly + 1;
                                    continue;
                                }
                                fileNameOnlyWithoutExt = fileNameOnly.Remove(fileNameOnly.Length - fileExt.Length, fileExt.Length);
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread48");
                                folderMissing = 1;
                                SkipFileInThread();
                                continue;
                            }

                            string upperPath = "";
                            int iTab2Index = inputListTab2.FindIndex(entry => entry.Substring(1) == path);
                            try
                            {
                                if (inputListTab2[iTab2Index].Substring(0, 1) == "D")
                                {
                                    upperPath = RootFolder[iTab2Index];
                                    int indOfMatch = path.IndexOf(upperPath, StringComparison.OrdinalIgnoreCase);
                                    if (indOfMatch != -1)
                                    {
                                        upperPath = path.Remove(indOfMatch, upperPath.Length + 1);
                                        indOfMatch = upperPath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                        if (indOfMatch != -1)
                                        {
                                            upperPath = upperPath.Substring(0, indOfMatch);
                                        }
                                        else
                                        {
                                            upperPath = "";
                                        }
                                    }

                                }
                                else
                                {
                                    int SlashIndex = path.LastIndexOf("/", StringComparison.CurrentCulture);
                                    if (SlashIndex != -1)
                                    {
                                        string tempPath = path.Remove(SlashIndex, path.Length - SlashIndex);
                                        SlashIndex = tempPath.LastIndexOf("/", StringComparison.CurrentCulture);
                                        if (SlashIndex != -1)
                                        {
                                            tempPath = tempPath.Substring(SlashIndex + 1, tempPath.Length - SlashIndex - 1);
                                            upperPath = tempPath;
                                        }
                                    }

                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread49");
                                SkipFileInThread();
                                continue;
                            }

                            string fullPath = "";

                            try
                            {
                                if (fileNameOnly == "mbox")
                                {
                                    if (upperPath.Length == 0)
                                    {
                                        string dirName = fileInfo.DirectoryName;
                                        int indexOfSlash = dirName.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                        if (indexOfSlash != -1)
                                        {
                                            dirName = dirName.Substring(indexOfSlash + 1, dirName.Length - indexOfSlash - 1);
                                        }
                                        fullPath = strDestFilePath + "/" + dirName;
                                    }
                                    else
                                    {
                                        fullPath = strDestFilePath + "/" + upperPath;
                                    }
                                }
                                else
                                {
                                    if (upperPath.Length == 0)
                                    {
                                        fullPath = strDestFilePath + "/" + fileNameOnlyWithoutExt;
                                    }
                                    else
                                    {
                                        fullPath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt;

                                    }
                                }
                                Directory.CreateDirectory(fullPath);
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread50");
                                folderMissing = 1;
                                SkipFileInThread();
                                continue;
                            }
                            try
                            {
                                if (Directory.Exists(fullPath))
                                {
                                    folderMissing = 0;
                                }
                                else
                                {
                                    folderMissing = 1;
                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread51");
                                folderMissing = 1;
                            }


                            MboxrdStorageReader readerObj = null;
                            FileStream inputStream = null;
                            MailMessage message = null;

                            try
                            {
                                inputStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                                readerObj = new MboxrdStorageReader(inputStream, false);
                                iExportedMailCount = 0;
                                iTotalMailCount = 0;
                                new Thread(GetTotalMailsCount).Start();
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread52");
                                if (inputStream != null)
                                {
                                    inputStream.Close();
                                }
                                SkipFileInThread();
                                continue;
                            }

                            try
                            {
                                TotMailCountList.Insert(iFileCount, iTotalMailCount);
                                ExportedStatusList.Insert(iFileCount, "InProgress");
                                TotExportedCountList.Insert(iFileCount, 0);
                                iFileCountForDispaly++;


                                if (iTotalMailCount <= 0)
                                {
                                    IntermediateProgressValue = 0;
                                }
                                else
                                {
                                    IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                }

                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread53");
                                readerObj.Dispose();
                                inputStream.Close();
                                SkipFileInThread();
                                continue;
                            }

                            try
                            {

                                message = readerObj.ReadNextMessage();
                                message.BodyEncoding = Encoding.UTF8;
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread54");
                                readerObj.Dispose();
                                inputStream.Close();
                                iFileCount = iFileCount + 1;
                                continue;
                            }

                            int mailNumber = 0;
                            while (message != null)
                            {
                                try
                                {

                                    if ((strProductType.CompareTo("1") == 0) && (iExportedMailCount >= 25))
                                    {
                                        break;
                                    }

                                    mailNumber++;
                                    MapiMessage item = null;

                                    string filePath;
                                    string FileName = "";
                                    try
                                    {

                                        item = MapiMessage.FromMailMessage(message, MapiConversionOptions.UnicodeFormat);
                                        FileName = GetSavingName(item, message, mailNumber);
                                        if (folderMissing == 0)
                                        {

                                            if (fileNameOnly == "mbox")
                                            {
                                                filePath = fullPath + "/" + FileName + ".msg";
                                            }
                                            else
                                            {
                                                if (upperPath.Length == 0)
                                                {
                                                    filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + FileName + ".msg";
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt + "/" + FileName + ".msg";
                                                }
                                            }
                                        }
                                        else
                                        {
                                            filePath = strDestFilePath + "/" + FileName + ".msg";
                                        }

                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread55");
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        continue;
                                    }

                                    int i = 1;
                                    try
                                    {
                                        while (File.Exists(filePath))
                                        {
                                            if (fileNameOnly == "mbox")
                                            {
                                                if (folderMissing == 0)
                                                {
                                                    filePath = fullPath + "/" + FileName + "_" + i + ".msg";
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + FileName + "_" + i + ".msg";
                                                }
                                            }
                                            else
                                            {
                                                if (folderMissing == 0)
                                                {
                                                    if (upperPath.Length == 0)
                                                    {
                                                        filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + FileName + "_" + i + ".msg";
                                                    }
                                                    else
                                                    {
                                                        filePath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt + "/" + FileName + "_" + i + ".msg";
                                                    }
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + FileName + "_" + i + ".msg";
                                                }
                                            }
                                            i++;
                                        }
                                        // The same 250-character cut, keeping ".msg".
                                        if (filePath.Length > 250)
                                        {
                                            string filePath1 = "";
                                            filePath1 = filePath.Remove(250, filePath.Length - 250);
                                            filePath = filePath1;
                                            filePath = filePath + ".msg";
                                            i = 0;
                                            while (File.Exists(filePath))
                                            {
                                                filePath = filePath1 + "_" + i.ToString() + ".msg";
                                                i++;
                                            }
                                        }

                                        // The same write test, with "<exported count + 1>.msg" as
                                        // the fallback name.
                                        File.Create(filePath).Close();
                                        if (File.Exists(filePath))
                                        {
                                            File.Delete(filePath);
                                        }
                                        else
                                        {
                                            int indexNewFile = iExportedMailCount;
                                            indexNewFile++;
                                            filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + indexNewFile.ToString() + ".msg";
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread56");

                                        int indexNewFile = iExportedMailCount;
                                        indexNewFile++;
                                        filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + indexNewFile.ToString() + ".msg";
                                    }

                                    try
                                    {
                                        // A Unicode MSG with PreserveOriginalDates keeps the
                                        // message's own dates instead of the time of export.
                                        var msgSaveOptions = new MsgSaveOptions(MailMessageSaveType.OutlookMessageFormatUnicode);
                                        msgSaveOptions.PreserveOriginalDates = true;

                                        // The MapiMessage form is saved here, while the EML and
                                        // EMLX exports save the MailMessage.
                                        item.Save(filePath, msgSaveOptions);
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread57");

                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        continue;
                                    }

                                    iExportedMailCount += 1;
                                    TotExportedCountList[iFileCount] = iExportedMailCount;

                                    if (StopFlag == true)
                                    {
                                        break;
                                    }
                                }
                                catch (Exception ex1)
                                {
                                    string str = string.Format("{0} exception caught", ex1);
                                    Log.WriteErrorLog(" " + str + " in VC.Thread58");
                                }

                                bool readFlag = true;
                                int countReadTry = 0;
                                // Same end-of-mailbox handling: up to 12 reads, ending early once
                                // the counted total is reached.
                                while (readFlag)
                                {
                                    try
                                    {
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        readFlag = false;
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread58-01");

                                        if ((iTotalMailCount - iExportedMailCount) <= 0)
                                        {
                                            message = null;
                                            readFlag = false;
                                            break;
                                        }
                                        if (countReadTry > 10)
                                        {
                                            readFlag = false;

                                        }
                                        countReadTry++;
                                    }


                                }

                                if (iTotalMailCount != 0)
                                {
                                    IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                }
                                BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateIntermediateProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateExportStatus(); });

                            }
                            readerObj.Dispose();
                            inputStream.Close();

                            if (StopFlag == true)
                            {
                                ExportedStatusList[iFileCount] = "Aborted";
                            }
                            else
                            {
                                ExportedStatusList[iFileCount] = "Complete";
                            }
                            BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                            BeginInvokeOnMainThread(() => { UpdateProgressBar(); });
                            iFileCount++;
                            Log.WriteLog("Path : " + path);
                            if (iTotalMailCount == 0)
                            {
                                Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString());
                            }
                            else
                            {
                                Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString() + "/" + iTotalMailCount.ToString());
                            }
                            Log.WriteLog("\n");

                        }
                        Log.WriteLog("Destination Path : " + strDestFilePath);
                        Log.WriteLog("\n");
                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                        BeginInvokeOnMainThread(() => { UpdateExportStatusOnComplete(); });
                        BeginInvokeOnMainThread(() => { OnExportComplete(); });
                    }
                    catch (Exception ex1)
                    {
                        string str = string.Format("{0} exception caught", ex1);
                        Log.WriteErrorLog(" " + str + " in VC.Thread60");
                        StopFlag = true;
                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                        BeginInvokeOnMainThread(() => { OnExportCompleteInCaseOfError(); });
                    }

                }


                if (iExportType == 4)
                {
                    try
                    {
                        foreach (string path in inputListFin)
                        {
                            if (StopFlag == true)
                            {
                                break;
                            }

                            IntermediateProgress = 0;

                            int folderMissing = 0;
                            FileInfo fileInfo;
                            string fileNameOnly = "";
                            string fileNameOnlyWithoutExt = " ";

                            try
                            {
                                fileInfo = new FileInfo(path);
                                fileNameOnly = fileInfo.Name;
                                string fileExt = fileInfo.Extension;
                                if (fileInfo.Length <= 0)
                                {
                                    TotMailCountList.Insert(iFileCount, 0);
                                    TotExportedCountList.Insert(iFileCount, 0);
                                    ExportedStatusList.Insert(iFileCount, "Skipped");
                                    iFileCount = iFileCount + 1;
                                    iFileCountForDispaly = iFileCountForDispaly + 1;
                                    continue;
                                }
                                fileNameOnlyWithoutExt = fileNameOnly.Remove(fileNameOnly.Length - fileExt.Length, fileExt.Length);
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread62");
                                folderMissing = 1;
                                SkipFileInThread();
                                continue;
                            }
                            string upperPath = "";
                            int iTab2Index = inputListTab2.FindIndex(entry => entry.Substring(1) == path);
                            try
                            {
                                if (inputListTab2[iTab2Index].Substring(0, 1) == "D")
                                {
                                    upperPath = RootFolder[iTab2Index];
                                    int indOfMatch = path.IndexOf(upperPath, StringComparison.OrdinalIgnoreCase);
                                    if (indOfMatch != -1)
                                    {
                                        upperPath = path.Remove(indOfMatch, upperPath.Length + 1);
                                        indOfMatch = upperPath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                        if (indOfMatch != -1)
                                        {
                                            upperPath = upperPath.Substring(0, indOfMatch);
                                        }
                                        else
                                        {
                                            upperPath = "";
                                        }
                                    }

                                }
                                else
                                {
                                    int SlashIndex = path.LastIndexOf("/", StringComparison.CurrentCulture);
                                    if (SlashIndex != -1)
                                    {
                                        string tempPath = path.Remove(SlashIndex, path.Length - SlashIndex);
                                        SlashIndex = tempPath.LastIndexOf("/", StringComparison.CurrentCulture);
                                        if (SlashIndex != -1)
                                        {
                                            tempPath = tempPath.Substring(SlashIndex + 1, tempPath.Length - SlashIndex - 1);
                                            upperPath = tempPath;
                                        }
                                    }

                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread63");
                                SkipFileInThread();
                                continue;

                            }


                            string fullPath = "";

                            try
                            {
                                if (fileNameOnly == "mbox")
                                {
                                    if (upperPath.Length == 0)
                                    {
                                        string dirName = fileInfo.DirectoryName;
                                        int indexOfSlash = dirName.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                        if (indexOfSlash != -1)
                                        {
                                            dirName = dirName.Substring(indexOfSlash + 1, dirName.Length - indexOfSlash - 1);
                                        }
                                        fullPath = strDestFilePath + "/" + dirName;
                                    }
                                    else
                                    {
                                        fullPath = strDestFilePath + "/" + upperPath;
                                    }
                                }
                                else
                                {
                                    if (upperPath.Length == 0)
                                    {
                                        fullPath = strDestFilePath + "/" + fileNameOnlyWithoutExt;
                                    }
                                    else
                                    {
                                        fullPath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt;

                                    }
                                }
                                Directory.CreateDirectory(fullPath);
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread64");
                                folderMissing = 1;
                                SkipFileInThread();
                                continue;
                            }
                            try
                            {
                                if (Directory.Exists(fullPath))
                                {
                                    folderMissing = 0;
                                }
                                else
                                {
                                    folderMissing = 1;
                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread65");
                                folderMissing = 1;
                            }
                            string attachmentFolderPath = "";

                            try
                            {
                                // The Attachments folder sits under fullPath. A failure here only
                                // sets folderMissing.
                                attachmentFolderPath = fullPath + "/Attachments";
                                Directory.CreateDirectory(attachmentFolderPath);
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread66");
                                folderMissing = 1;
                            }


                            MboxrdStorageReader readerObj = null;
                            FileStream inputStream = null;
                            MailMessage message = null;

                            try
                            {
                                inputStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                                readerObj = new MboxrdStorageReader(inputStream, false);
                                iExportedMailCount = 0;
                                iTotalMailCount = 0;
                                new Thread(GetTotalMailsCount).Start();
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread67");
                                if (inputStream != null)
                                {
                                    inputStream.Close();
                                }
                                SkipFileInThread();
                                continue;
                            }

                            try
                            {
                                TotMailCountList.Insert(iFileCount, iTotalMailCount);
                                ExportedStatusList.Insert(iFileCount, "InProgress");
                                TotExportedCountList.Insert(iFileCount, 0);
                                iFileCountForDispaly++;


                                if (iTotalMailCount <= 0)
                                {
                                    IntermediateProgressValue = 0;
                                }
                                else
                                {
                                    IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                }

                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread68");
                                readerObj.Dispose();
                                inputStream.Close();
                                SkipFileInThread();
                                continue;
                            }
                            try
                            {
                                message = readerObj.ReadNextMessage();
                                message.BodyEncoding = Encoding.UTF8;
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread69");
                                readerObj.Dispose();
                                inputStream.Close();
                                iFileCount = iFileCount + 1;
                                continue;
                            }

                            int mailNumber = 0;
                            while (message != null)
                            {
                                try
                                {
                                    if ((strProductType.CompareTo("1") == 0) && (iExportedMailCount >= 25))
                                    {
                                        break;
                                    }

                                    mailNumber++;
                                    MapiMessage item = null;

                                    string filePath;
                                    string FileName = "";
                                    try
                                    {

                                        item = MapiMessage.FromMailMessage(message, MapiConversionOptions.UnicodeFormat);
                                        FileName = GetSavingName(item, message, mailNumber);
                                        if (folderMissing == 0)
                                        {

                                            if (fileNameOnly == "mbox")
                                            {
                                                filePath = fullPath + "/" + FileName + ".html";
                                            }
                                            else
                                            {
                                                if (upperPath.Length == 0)
                                                {
                                                    filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + FileName + ".html";
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt + "/" + FileName + ".html";
                                                }
                                            }
                                        }
                                        else
                                        {
                                            filePath = strDestFilePath + "/" + FileName + ".html";
                                        }

                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread70");
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        continue;
                                    }

                                    int i = 1;
                                    try
                                    {
                                        while (File.Exists(filePath))
                                        {
                                            if (fileNameOnly == "mbox")
                                            {
                                                if (folderMissing == 0)
                                                {
                                                    filePath = fullPath + "/" + FileName + "_" + i + ".html";
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + FileName + "_" + i + ".html";
                                                }
                                            }
                                            else
                                            {
                                                if (folderMissing == 0)
                                                {
                                                    if (upperPath.Length == 0)
                                                    {
                                                        filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + FileName + "_" + i + ".html";
                                                    }
                                                    else
                                                    {
                                                        filePath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt + "/" + FileName + "_" + i + ".html";
                                                    }
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + FileName + "_" + i + ".html";
                                                }

                                            }
                                            i++;
                                        }

                                        // The same 250-character cut, keeping ".html".
                                        if (filePath.Length > 250)
                                        {
                                            string filePath1 = "";
                                            filePath1 = filePath.Remove(250, filePath.Length - 250);
                                            filePath = filePath1;
                                            filePath = filePath + ".html";
                                            i = 0;
                                            while (File.Exists(filePath))
                                            {
                                                filePath = filePath1 + "_" + i.ToString() + ".html";
                                                i++;
                                            }

                                        }
                                        // The same write test, with "<exported count + 1>.html" as
                                        // the fallback.
                                        File.Create(filePath).Close();
                                        if (File.Exists(filePath))
                                        {
                                            File.Delete(filePath);
                                        }
                                        else
                                        {
                                            int indexNewFile = iExportedMailCount;
                                            indexNewFile++;
                                            filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + indexNewFile.ToString() + ".html";
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread71");

                                        int indexNewFile = iExportedMailCount;
                                        indexNewFile++;
                                        filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + indexNewFile.ToString() + ".html";
                                    }

                                    try
                                    {
                                        // BodyEncoding is set again right before the save, because
                                        // the read after a failed HTML save does not set it.
                                        message.BodyEncoding = Encoding.UTF8;
                                        message.Save(filePath, SaveOptions.DefaultHtml);
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread72");

                                        message = readerObj.ReadNextMessage();
                                        continue;
                                    }


                                    // The saved HTML is read back so a header block can be put in
                                    // front of it and the file rewritten.
                                    byte[] htmlBytes = File.ReadAllBytes(filePath);
                                    var textData = string.Empty;

                                    try
                                    {
                                        item.DeliveryTime.ToString();
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread73");
                                        message.Date.ToString();
                                    }

                                    try
                                    {
                                        if (message.CC.Count > 0)
                                        {
                                            message.CC.ToString();
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread74");
                                    }


                                    var attachmentData = string.Empty;
                                    try
                                    {
                                        foreach (var attachment in item.Attachments)
                                        {
                                            String fileName = string.Empty;
                                            // Name preference is LongFileName, then DisplayName,
                                            // then FileName. An attachment with none of them is
                                            // neither listed nor saved.
                                            if (attachment.LongFileName != null)
                                                fileName = attachment.LongFileName;
                                            else if (attachment.DisplayName != null)
                                                fileName = attachment.DisplayName;
                                            else if (attachment.FileName != null)
                                                fileName = attachment.FileName;
                                            if (fileName.Length > 0)
                                            {
                                                // The header lists the raw name. The saved file uses
                                                // the sanitized name below.
                                                attachmentData += fileName;
                                                attachmentData += ";";
                                                // The characters : * ? > < | " \ / tab and newline
                                                // become "_". Example: "a/b:c.txt" becomes
                                                // "a_b_c.txt".
                                                fileName = fileName.Trim();
                                                fileName = fileName.Replace(':', '_');
                                                fileName = fileName.Replace('*', '_');
                                                fileName = fileName.Replace('?', '_');
                                                fileName = fileName.Replace('>', '_');
                                                fileName = fileName.Replace('<', '_');
                                                fileName = fileName.Replace('|', '_');
                                                fileName = fileName.Replace('"', '_');
                                                fileName = fileName.Replace('\\', '_');
                                                fileName = fileName.Replace('/', '_');
                                                fileName = fileName.Replace('\t', '_');
                                                fileName = fileName.Replace('\n', '_');

                                                // All messages of one input file write into this one
                                                // Attachments folder.
                                                String className = attachmentFolderPath + "/" + fileName;

                                                attachment.Save(className);
                                            }
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread75");
                                    }


                                    String encoding = "utf-8";


                                    // The charset declared here matches the UTF-8 decode of the
                                    // saved body and the UTF-8 bytes written back.
                                    textData = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html;charset=" + encoding + "\"></head><body>";
                                    try
                                    {
                                        if (item.DeliveryTime.ToString().Length > 0)
                                        {
                                            textData += "<b>Date : " + item.DeliveryTime.ToString() + "</b><br />";
                                        }
                                        else if (message.Date.ToString().Length > 0)
                                        {
                                            textData += "<b>Date : " + message.Date.ToString() + "</b><br />";
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread76");
                                    }
                                    try
                                    {
                                        if (message.From.ToString().Length > 0)
                                        {
                                            // Address and subject text is HTML-encoded so
                                            // characters such as < and & show as text.
                                            textData += "<b>From : " + System.Net.WebUtility.HtmlEncode(message.From.ToString()) + "</b><br />";
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread77");
                                    }
                                    try
                                    {
                                        if (message.To.ToString().Length > 0)
                                        {
                                            textData += "<b>To : " + System.Net.WebUtility.HtmlEncode(message.To.ToString()) + "</b><br />";
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread78");
                                    }
                                    try
                                    {
                                        if (message.CC.Count > 0)
                                        {
                                            textData += "<b>Cc : " + System.Net.WebUtility.HtmlEncode(message.CC.ToString()) + "</b><br />";
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread79");
                                    }
                                    try
                                    {
                                        if (message.Bcc.Count > 0)
                                        {
                                            textData += "<b>BCc : " + System.Net.WebUtility.HtmlEncode(message.Bcc.ToString()) + "</b><br />";
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread80");
                                    }
                                    try
                                    {
                                        if (message.Subject.ToString().Length > 0)
                                        {
                                            textData += "<b>Subject : " + System.Net.WebUtility.HtmlEncode(message.Subject.ToString()) + "</b><br />";
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread81");
                                    }
                                    if (attachmentData.Length > 0)
                                    {
                                        textData += "<b>Attachment : " + System.Net.WebUtility.HtmlEncode(attachmentData.ToString()) + "</b><br />";
                                    }
                                    textData += "\r\n";

                                    // The saved HTML is inserted as decoded text inside the new
                                    // body.
                                    textData += Encoding.UTF8.GetString(htmlBytes);

                                    textData += "</body></html>";
                                    try
                                    {
                                        // A write failure is only logged. The file keeps the plain
                                        // saved HTML and the message still counts.
                                        File.WriteAllBytes(filePath, Encoding.UTF8.GetBytes(textData));
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread82");
                                    }



                                    iExportedMailCount += 1;
                                    TotExportedCountList[iFileCount] = iExportedMailCount;
                                    if (StopFlag == true)
                                    {
                                        break;
                                    }
                                }
                                catch (Exception ex1)
                                {
                                    string str = string.Format("{0} exception caught", ex1);
                                    Log.WriteErrorLog(" " + str + " in VC.Thread83");
                                }

                                bool readFlag = true;
                                int countReadTry = 0;
                                // Same end-of-mailbox handling: up to 12 reads, ending early once
                                // the counted total is reached.
                                while (readFlag)
                                {
                                    try
                                    {
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        readFlag = false;
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread83-01");

                                        if ((iTotalMailCount - iExportedMailCount) <= 0)
                                        {
                                            message = null;
                                            readFlag = false;
                                            break;
                                        }
                                        if (countReadTry > 10)
                                        {
                                            readFlag = false;

                                        }
                                        countReadTry++;
                                    }


                                }

                                if (iTotalMailCount != 0)
                                {
                                    IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                }
                                BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateIntermediateProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateExportStatus(); });

                            }
                            readerObj.Dispose();
                            inputStream.Close();

                            if (StopFlag == true)
                            {
                                ExportedStatusList[iFileCount] = "Aborted";
                            }
                            else
                            {
                                ExportedStatusList[iFileCount] = "Complete";
                            }
                            BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                            BeginInvokeOnMainThread(() => { UpdateProgressBar(); });
                            iFileCount++;
                            Log.WriteLog("Path : " + path);
                            if (iTotalMailCount == 0)
                            {
                                Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString());
                            }
                            else
                            {
                                Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString() + "/" + iTotalMailCount.ToString());
                            }
                            Log.WriteLog("\n");

                        }
                        Log.WriteLog("Destination Path : " + strDestFilePath);
                        Log.WriteLog("\n");
                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                        BeginInvokeOnMainThread(() => { UpdateExportStatusOnComplete(); });
                        BeginInvokeOnMainThread(() => { OnExportComplete(); });

                    }
                    catch (Exception ex1)
                    {
                        string str = string.Format("{0} exception caught", ex1);
                        Log.WriteErrorLog(" " + str + " in VC.Thread86");
                        StopFlag = true;
                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                        BeginInvokeOnMainThread(() => { OnExportCompleteInCaseOfError(); });
                    }

                }
                if (iExportType == 5)
                {
                    try
                    {
                        foreach (string path in inputListFin)
                        {

                            IntermediateProgress = 0;
                            if (StopFlag == true)
                            {
                                break;
                            }
                            int folderMissing = 0;
                            FileInfo fileInfo;
                            string fileNameOnly = "";
                            string fileNameOnlyWithoutExt = " ";

                            try
                            {
                                fileInfo = new FileInfo(path);
                                fileNameOnly = fileInfo.Name;
                                string fileExt = fileInfo.Extension;
                                if (fileInfo.Length <= 0)
                                {
                                    TotMailCountList.Insert(iFileCount, 0);
                                    TotExportedCountList.Insert(iFileCount, 0);
                                    ExportedStatusList.Insert(iFileCount, "Skipped");
                                    iFileCount = iFileCount + 1;
                                    iFileCountForDispaly = iFileCountForDispaly + 1;
                                    continue;
                                }
                                fileNameOnlyWithoutExt = fileNameOnly.Remove(fileNameOnly.Length - fileExt.Length, fileExt.Length);
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread88");
                                folderMissing = 1;
                                SkipFileInThread();
                                continue;
                            }

                            string upperPath = "";
                            int iTab2Index = inputListTab2.FindIndex(entry => entry.Substring(1) == path);
                            try
                            {
                                if (inputListTab2[iTab2Index].Substring(0, 1) == "D")
                                {
                                    upperPath = RootFolder[iTab2Index];
                                    int indOfMatch = path.IndexOf(upperPath, StringComparison.OrdinalIgnoreCase);
                                    if (indOfMatch != -1)
                                    {
                                        upperPath = path.Remove(indOfMatch, upperPath.Length + 1);
                                        indOfMatch = upperPath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                        if (indOfMatch != -1)
                                        {
                                            upperPath = upperPath.Substring(0, indOfMatch);
                                        }
                                        else
                                        {
                                            upperPath = "";
                                        }
                                    }

                                }
                                else
                                {
                                    int SlashIndex = path.LastIndexOf("/", StringComparison.CurrentCulture);
                                    if (SlashIndex != -1)
                                    {
                                        string tempPath = path.Remove(SlashIndex, path.Length - SlashIndex);
                                        SlashIndex = tempPath.LastIndexOf("/", StringComparison.CurrentCulture);
                                        if (SlashIndex != -1)
                                        {
                                            tempPath = tempPath.Substring(SlashIndex + 1, tempPath.Length - SlashIndex - 1);
                                            upperPath = tempPath;
                                        }
                                    }

                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread89");
                                SkipFileInThread();
                                continue;
                            }

                            string fullPath = "";
                            try
                            {
                                if (fileNameOnly == "mbox")
                                {
                                    if (upperPath.Length == 0)
                                    {
                                        string dirName = fileInfo.DirectoryName;
                                        int indexOfSlash = dirName.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                        if (indexOfSlash != -1)
                                        {
                                            dirName = dirName.Substring(indexOfSlash + 1, dirName.Length - indexOfSlash - 1);
                                        }
                                        fullPath = strDestFilePath + "/" + dirName;
                                    }
                                    else
                                    {
                                        fullPath = strDestFilePath + "/" + upperPath;
                                    }
                                }
                                else
                                {
                                    if (upperPath.Length == 0)
                                    {
                                        fullPath = strDestFilePath + "/" + fileNameOnlyWithoutExt;
                                    }
                                    else
                                    {
                                        fullPath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt;

                                    }
                                }
                                Directory.CreateDirectory(fullPath);
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread90");
                                folderMissing = 1;
                                SkipFileInThread();
                                continue;
                            }
                            try
                            {
                                if (Directory.Exists(fullPath))
                                {
                                    folderMissing = 0;
                                }
                                else
                                {
                                    folderMissing = 1;
                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread91");
                                folderMissing = 1;
                            }

                            string attachmentFolderPath = "";

                            try
                            {
                                attachmentFolderPath = fullPath + "/Attachments";
                                Directory.CreateDirectory(attachmentFolderPath);
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread92");
                                folderMissing = 1;
                            }



                            MboxrdStorageReader readerObj = null;
                            FileStream inputStream = null;
                            MailMessage message = null;

                            try
                            {
                                inputStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                                readerObj = new MboxrdStorageReader(inputStream, false);
                                iExportedMailCount = 0;
                                iTotalMailCount = 0;
                                new Thread(GetTotalMailsCount).Start();
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread93");
                                if (inputStream != null)
                                {
                                    inputStream.Close();
                                }
                                SkipFileInThread();
                                continue;
                            }

                            try
                            {
                                TotMailCountList.Insert(iFileCount, iTotalMailCount);
                                ExportedStatusList.Insert(iFileCount, "InProgress");
                                TotExportedCountList.Insert(iFileCount, 0);
                                iFileCountForDispaly++;


                                if (iTotalMailCount <= 0)
                                {
                                    IntermediateProgressValue = 0;
                                }
                                else
                                {
                                    IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                }

                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread94");
                                readerObj.Dispose();
                                inputStream.Close();
                                SkipFileInThread();
                                continue;
                            }
                            try
                            {
                                message = readerObj.ReadNextMessage();
                                message.BodyEncoding = Encoding.UTF8;
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread95");
                                readerObj.Dispose();
                                inputStream.Close();
                                iFileCount = iFileCount + 1;
                                continue;
                            }

                            int mailNumber = 0;
                            while (message != null)
                            {
                                try
                                {

                                    if ((strProductType.CompareTo("1") == 0) && (iExportedMailCount >= 25))
                                    {
                                        break;
                                    }

                                    mailNumber++;
                                    MapiMessage item = null;

                                    string filePath;
                                    string FileName = "";
                                    try
                                    {

                                        item = MapiMessage.FromMailMessage(message, MapiConversionOptions.UnicodeFormat);
                                        FileName = GetSavingName(item, message, mailNumber);
                                        if (folderMissing == 0)
                                        {

                                            if (fileNameOnly == "mbox")
                                            {
                                                filePath = fullPath + "/" + FileName + ".mht";
                                            }
                                            else
                                            {
                                                if (upperPath.Length == 0)
                                                {
                                                    filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + FileName + ".mht";
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt + "/" + FileName + ".mht";
                                                }
                                            }
                                        }
                                        else
                                        {
                                            filePath = strDestFilePath + "/" + FileName + ".mht";
                                        }

                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread96");
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        continue;
                                    }

                                    int i = 1;
                                    try
                                    {
                                        while (File.Exists(filePath))
                                        {
                                            if (fileNameOnly == "mbox")
                                            {
                                                if (folderMissing == 0)
                                                {
                                                    filePath = fullPath + "/" + FileName + "_" + i + ".mht";
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + FileName + "_" + i + ".mht";
                                                }
                                            }
                                            else
                                            {
                                                if (folderMissing == 0)
                                                {
                                                    if (upperPath.Length == 0)
                                                    {
                                                        filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + FileName + "_" + i + ".mht";
                                                    }
                                                    else
                                                    {
                                                        filePath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt + "/" + FileName + "_" + i + ".mht";
                                                    }
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + FileName + "_" + i + ".mht";
                                                }
                                            }
                                            i++;
                                        }

                                        // The same 250-character cut, keeping ".mht".
                                        if (filePath.Length > 250)
                                        {
                                            string filePath1 = "";
                                            filePath1 = filePath.Remove(250, filePath.Length - 250);
                                            filePath = filePath1;
                                            filePath = filePath + ".mht";
                                            i = 0;
                                            while (File.Exists(filePath))
                                            {
                                                filePath = filePath1 + "_" + i.ToString() + ".mht";
                                                i++;
                                            }
                                        }
                                        // The same write test, with "<exported count + 1>.mht" as
                                        // the fallback.
                                        File.Create(filePath).Close();
                                        if (File.Exists(filePath))
                                        {
                                            File.Delete(filePath);
                                        }
                                        else
                                        {
                                            int indexNewFile = iExportedMailCount;
                                            indexNewFile++;
                                            filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + indexNewFile.ToString() + ".mht";
                                        }


                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread97");

                                        int indexNewFile = iExportedMailCount;
                                        indexNewFile++;
                                        filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + indexNewFile.ToString() + ".mht";
                                    }

                                    try
                                    {
                                        // BodyEncoding is set again right before the save, because
                                        // the paths that read the next message after a failure do
                                        // not all set it.
                                        message.BodyEncoding = Encoding.UTF8;
                                        message.Save(filePath, SaveOptions.DefaultMhtml);
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread98");

                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        continue;
                                    }


                                    // Attachments are also saved as separate files under
                                    // fullPath/Attachments, named by the same rules as in the HTML
                                    // export.
                                    var attachmentNames = string.Empty;
                                    try
                                    {
                                        foreach (var attachment in item.Attachments)
                                        {
                                            String fileName = string.Empty;
                                            if (attachment.LongFileName != null)
                                                fileName = attachment.LongFileName;
                                            else if (attachment.DisplayName != null)
                                                fileName = attachment.DisplayName;
                                            else if (attachment.FileName != null)
                                                fileName = attachment.FileName;
                                            if (fileName.Length > 0)
                                            {
                                                attachmentNames += fileName;
                                                attachmentNames += ";";
                                                fileName = fileName.Trim();
                                                fileName = fileName.Replace(':', '_');
                                                fileName = fileName.Replace('*', '_');
                                                fileName = fileName.Replace('?', '_');
                                                fileName = fileName.Replace('>', '_');
                                                fileName = fileName.Replace('<', '_');
                                                fileName = fileName.Replace('|', '_');
                                                fileName = fileName.Replace('"', '_');
                                                fileName = fileName.Replace('\\', '_');
                                                fileName = fileName.Replace('/', '_');
                                                fileName = fileName.Replace('\t', '_');
                                                fileName = fileName.Replace('\n', '_');

                                                String className = attachmentFolderPath + "/" + fileName;

                                                attachment.Save(className);
                                            }
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread99");
                                    }


                                    iExportedMailCount += 1;
                                    TotExportedCountList[iFileCount] = iExportedMailCount;
                                    if (StopFlag == true)
                                    {
                                        break;
                                    }
                                }
                                catch (Exception ex1)
                                {
                                    string str = string.Format("{0} exception caught", ex1);
                                    Log.WriteErrorLog(" " + str + " in VC.Thread100");
                                }

                                bool readFlag = true;
                                int countReadTry = 0;
                                // Same end-of-mailbox handling: up to 12 reads, ending early once
                                // the counted total is reached.
                                while (readFlag)
                                {
                                    try
                                    {
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        readFlag = false;
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread100-01");

                                        if ((iTotalMailCount - iExportedMailCount) <= 0)
                                        {
                                            message = null;
                                            readFlag = false;
                                            break;
                                        }
                                        if (countReadTry > 10)
                                        {
                                            readFlag = false;

                                        }
                                        countReadTry++;
                                    }


                                }

                                if (iTotalMailCount != 0)
                                {
                                    IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                }
                                BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateIntermediateProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateExportStatus(); });

                            }
                            readerObj.Dispose();
                            inputStream.Close();

                            if (StopFlag == true)
                            {
                                ExportedStatusList[iFileCount] = "Aborted";
                            }
                            else
                            {
                                ExportedStatusList[iFileCount] = "Complete";
                            }
                            BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                            BeginInvokeOnMainThread(() => { UpdateProgressBar(); });
                            iFileCount++;



                            Log.WriteLog("Path : " + path);
                            if (iTotalMailCount == 0)
                            {
                                Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString());
                            }
                            else
                            {
                                Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString() + "/" + iTotalMailCount.ToString());
                            }
                            Log.WriteLog("\n");

                        }
                        Log.WriteLog("Destination Path : " + strDestFilePath);
                        Log.WriteLog("\n");
                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                        BeginInvokeOnMainThread(() => { UpdateExportStatusOnComplete(); });
                        BeginInvokeOnMainThread(() => { OnExportComplete(); });
                    }
                    catch (Exception ex1)
                    {
                        string str = string.Format("{0} exception caught", ex1);
                        Log.WriteErrorLog(" " + str + " in VC.Thread102");
                        StopFlag = true;
                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                        BeginInvokeOnMainThread(() => { OnExportCompleteInCaseOfError(); });
                    }

                }

                if (iExportType == 6)
                {
                    string attachmentFolder = "";
                    string CSVFilePath = "";
                    // i is shared by all files and reset before each collision search.
                    int i = 1;
                    foreach (string path in inputListFin)
                    {
                        if (StopFlag == true)
                        {
                            break;
                        }

                        IntermediateProgress = 0;

                        FileInfo fileInfo;
                        string fileNameOnly = "";
                        string fileNameOnlyWithoutExt = " ";
                        string upperPath;
                        string fullPath;
                        try
                        {
                            fileInfo = new FileInfo(path);
                            fileNameOnly = fileInfo.Name;
                            string fileExt = fileInfo.Extension;
                            if (fileInfo.Length <= 0)
                            {
                                TotMailCountList.Insert(iFileCount, 0);
                                TotExportedCountList.Insert(iFileCount, 0);
                                ExportedStatusList.Insert(iFileCount, "Skipped");
                                iFileCount = iFileCount + 1;
                                iFileCountForDispaly++;
                                continue;
                            }

                            fileNameOnlyWithoutExt = fileNameOnly.Remove(fileNameOnly.Length - fileExt.Length, fileExt.Length);

                        }
                        catch (Exception ex1)
                        {
                            string str = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + str + " in VC.Thread104");
                            SkipFileInThread();
                            continue;
                        }

                        upperPath = "";
                        int iTab2Index = inputListTab2.FindIndex(entry => entry.Substring(1) == path);
                        try
                        {
                            if (inputListTab2[iTab2Index].Substring(0, 1) == "D")
                            {
                                upperPath = RootFolder[iTab2Index];
                                int indOfMatch = path.IndexOf(upperPath, StringComparison.OrdinalIgnoreCase);
                                if (indOfMatch != -1)
                                {
                                    upperPath = path.Remove(indOfMatch, upperPath.Length + 1);
                                    indOfMatch = upperPath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                    if (indOfMatch != -1)
                                    {
                                        upperPath = upperPath.Substring(0, indOfMatch);
                                    }
                                    else
                                    {
                                        upperPath = "";
                                    }
                                }

                            }
                            else
                            {
                                int SlashIndex = path.LastIndexOf("/", StringComparison.CurrentCulture);
                                if (SlashIndex != -1)
                                {
                                    string tempPath = path.Remove(SlashIndex, path.Length - SlashIndex);
                                    SlashIndex = tempPath.LastIndexOf("/", StringComparison.CurrentCulture);
                                    if (SlashIndex != -1)
                                    {
                                        tempPath = tempPath.Substring(SlashIndex + 1, tempPath.Length - SlashIndex - 1);
                                        upperPath = tempPath;
                                    }
                                }

                            }
                        }
                        catch (Exception ex1)
                        {
                            string str = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + str + " in VC.Thread105");
                            SkipFileInThread();
                            continue;
                        }

                        fullPath = "";
                        String subFileName = fileInfo.DirectoryName;
                        try
                        {
                            // The CSV directory mirrors the relative path. An empty upperPath uses
                            // the destination root. For a file named "mbox", the last segment,
                            // which is its own directory, is dropped because the CSV is named
                            // after that directory. Example: ".../Work/Inbox.mbox/mbox" gives
                            // dest/Work/Inbox.mbox.csv.
                            if (upperPath.Length == 0)
                            {
                                fullPath = strDestFilePath;

                            }
                            else if (fileNameOnly == "mbox")
                            {
                                String subPath = "";
                                subPath = upperPath;

                                int indOfLastSlash = upperPath.LastIndexOf('/');
                                if (indOfLastSlash != -1)
                                {
                                    subPath = upperPath.Substring(0, indOfLastSlash);
                                    fullPath = strDestFilePath + "/" + subPath;
                                }
                                else
                                {
                                    fullPath = strDestFilePath;
                                }

                            }
                            else
                            {
                                fullPath = strDestFilePath + "/" + upperPath;

                            }

                            Directory.CreateDirectory(fullPath);
                            CSVFilePath = fullPath;

                            if (fileNameOnly == "mbox")
                            {
                                int indexOfSlash = subFileName.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                if (indexOfSlash != -1)
                                {
                                    subFileName = subFileName.Substring(indexOfSlash + 1, subFileName.Length - indexOfSlash - 1);
                                }
                                CSVFilePath = CSVFilePath + "/" + subFileName + ".csv";
                            }
                            else
                            {
                                CSVFilePath = CSVFilePath + "/" + fileNameOnlyWithoutExt + ".csv";
                            }


                        }
                        catch (Exception ex1)
                        {
                            string str = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + str + " in VC.Thread106");
                            SkipFileInThread();
                            continue;
                        }

                        try
                        {
                            i = 1;
                            // With "x.csv" taken, "x_1.csv" is tried, then "x_2.csv", so each
                            // input file gets its own CSV.
                            while (File.Exists(CSVFilePath))
                            {
                                if (fileNameOnly == "mbox")
                                {
                                    CSVFilePath = fullPath + "/" + subFileName + "_" + i.ToString();
                                    CSVFilePath = CSVFilePath + ".csv";
                                }
                                else
                                {
                                    CSVFilePath = fullPath + "/" + fileNameOnlyWithoutExt + "_" + i.ToString();
                                    CSVFilePath = CSVFilePath + ".csv";
                                }
                                i++;
                            }
                        }
                        catch (Exception ex1)
                        {
                            string str = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + str + " in VC.Thread107");
                            // If the existence check throws, the unsuffixed name is used.
                            CSVFilePath = fullPath;
                            CSVFilePath = CSVFilePath + "/";
                            CSVFilePath = CSVFilePath + fileNameOnlyWithoutExt;
                            CSVFilePath = CSVFilePath + ".csv";
                        }

                        try
                        {
                            if (Directory.Exists(fullPath))
                            {
                                // One Attachments folder per output directory, shared by every CSV
                                // written there, is passed to GetCSVStringFromEmail.
                                attachmentFolder = fullPath + "/Attachments";
                                Directory.CreateDirectory(attachmentFolder);
                            }
                        }
                        catch (Exception ex1)
                        {
                            string str = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + str + " in VC.Thread108");
                        }


                        MboxrdStorageReader readerObj = null;
                        FileStream inputStream = null;
                        MailMessage message = null;

                        try
                        {
                            inputStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                            readerObj = new MboxrdStorageReader(inputStream, false);
                            iExportedMailCount = 0;
                            iTotalMailCount = 0;
                            new Thread(GetTotalMailsCount).Start();
                        }
                        catch (Exception ex1)
                        {
                            string str = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + str + " in VC.Thread109");
                            if (inputStream != null)
                            {
                                inputStream.Close();
                            }
                            SkipFileInThread();
                            continue;
                        }

                        try
                        {
                            TotMailCountList.Insert(iFileCount, iTotalMailCount);
                            ExportedStatusList.Insert(iFileCount, "InProgress");
                            TotExportedCountList.Insert(iFileCount, 0);
                            iFileCountForDispaly++;


                            if (iTotalMailCount <= 0)
                            {
                                IntermediateProgressValue = 0;
                            }
                            else
                            {
                                IntermediateProgressValue = ProgressValue / iTotalMailCount;
                            }

                        }
                        catch (Exception ex1)
                        {
                            string str = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + str + " in VC.Thread110");
                            readerObj.Dispose();
                            inputStream.Close();
                            SkipFileInThread();
                            continue;
                        }
                        try
                        {
                            message = readerObj.ReadNextMessage();
                            message.BodyEncoding = Encoding.UTF8;
                        }
                        catch (Exception ex1)
                        {
                            string str = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + str + " in VC.Thread111");
                            readerObj.Dispose();
                            inputStream.Close();
                            iFileCount = iFileCount + 1;
                            continue;
                        }


                        while (message != null)
                        {
                            try
                            {
                                if ((strProductType.CompareTo("1") == 0) && (iExportedMailCount >= 25))
                                {
                                    break;
                                }

                                try
                                {
                                    MapiMessage item = null;

                                    try
                                    {
                                        item = MapiMessage.FromMailMessage(message, MapiConversionOptions.UnicodeFormat);

                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread112");
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        continue;
                                    }
                                    try
                                    {
                                        // The header is written only when the file does not exist
                                        // yet, on this input file's first message. It has no line
                                        // end; every row below starts with "\r\n", so the file
                                        // never ends with an empty line.
                                        if (!File.Exists(CSVFilePath))
                                        {
                                            string CSVHeader;

                                            CSVHeader = "\"Date\",\"Subject\",\"Body\",\"From:\",\"To:\",\"CC:\",\"Attachments:\",\"Attachments Path:\"";

                                            File.WriteAllText(CSVFilePath, CSVHeader, Encoding.UTF8);
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread113");
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        continue;
                                    }
                                    var CSVString = string.Empty;
                                    try
                                    {
                                        CSVString = GetCSVStringFromEmail(item, message, attachmentFolder);
                                        File.AppendAllText(CSVFilePath, "\r\n");
                                        File.AppendAllText(CSVFilePath, CSVString);
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread114");
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        continue;
                                    }

                                    // Counted only after the row has been appended.
                                    iExportedMailCount += 1;
                                    try
                                    {
                                        TotExportedCountList[iFileCount] = iExportedMailCount;
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread115");
                                    }
                                    if (StopFlag == true)
                                    {
                                        break;
                                    }
                                    if (item != null)
                                    {
                                        item.Dispose();
                                    }


                                }
                                catch (Exception ex1)
                                {
                                    string str = string.Format("{0} exception caught", ex1);
                                    Log.WriteErrorLog(" " + str + " in VC.Thread116");
                                }

                                bool readFlag = true;
                                int countReadTry = 0;
                                // Same end-of-mailbox handling: up to 12 reads, ending early once
                                // the counted total is reached.
                                while (readFlag)
                                {
                                    try
                                    {
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        readFlag = false;
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread116-01");

                                        if ((iTotalMailCount - iExportedMailCount) <= 0)
                                        {
                                            message = null;
                                            readFlag = false;
                                            break;
                                        }
                                        if (countReadTry > 10)
                                        {
                                            readFlag = false;

                                        }
                                        countReadTry++;
                                    }


                                }

                                if (iTotalMailCount != 0)
                                {
                                    IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                }
                                BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateIntermediateProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread118");
                            }

                        }
                        if (message != null)
                        {
                            message.Dispose();
                        }
                        if (readerObj != null)
                        {
                            readerObj.Dispose();
                        }
                        inputStream.Close();

                        if (StopFlag == true)
                        {
                            ExportedStatusList[iFileCount] = "Aborted";
                        }
                        else
                        {
                            ExportedStatusList[iFileCount] = "Complete";
                        }

                        iFileCount++;

                        BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                        BeginInvokeOnMainThread(() => { UpdateProgressBar(); });

                        Log.WriteLog("Path : " + path);
                        if (iTotalMailCount == 0)
                        {
                            Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString());
                        }
                        else
                        {
                            Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString() + "/" + iTotalMailCount.ToString());
                        }

                        Log.WriteLog("\n");

                    }

                    BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                    Log.WriteLog("Destination Path : " + strDestFilePath);
                    Log.WriteLog("\n");

                    if (outlookFile != null)
                    {
                        outlookFile.Dispose();
                    }

                    BeginInvokeOnMainThread(() => { UpdateExportStatusOnComplete(); });
                    BeginInvokeOnMainThread(() => { OnExportComplete(); });
                }



                if (iExportType == 7)
                {
                    string tempFolderForCSV = "";

                    try
                    {
                        // Path.GetTempPath may or may not end with "/", so the separator is added
                        // only when it is absent. Example: "/tmp/" gives "/tmp/MBOXConverter".
                        tempFolderForCSV = Path.GetTempPath();
                        if (tempFolderForCSV.Substring(tempFolderForCSV.Length - 1, 1) == "/")
                        {
                            tempFolderForCSV += "MBOXConverter";
                        }
                        else
                        {
                            tempFolderForCSV += "/MBOXConverter";
                        }
                        if (!Directory.Exists(tempFolderForCSV))
                        {
                            Directory.CreateDirectory(tempFolderForCSV);
                        }
                        foreach (string path in inputListFin)
                        {
                            if (StopFlag == true)
                            {
                                break;
                            }

                            IntermediateProgress = 0;
                            int folderMissing = 0;
                            FileInfo fileInfo;
                            string fileNameOnly = "";
                            string fileNameOnlyWithoutExt = " ";

                            try
                            {
                                fileInfo = new FileInfo(path);
                                fileNameOnly = fileInfo.Name;
                                string fileExt = fileInfo.Extension;
                                if (fileInfo.Length <= 0)
                                {
                                    TotMailCountList.Insert(iFileCount, 0);
                                    TotExportedCountList.Insert(iFileCount, 0);
                                    ExportedStatusList.Insert(iFileCount, "Skipped");
                                    iFileCount = iFileCount + 1;
                                    iFileCountForDispaly++;
                                    continue;
                                }
                                fileNameOnlyWithoutExt = fileNameOnly.Remove(fileNameOnly.Length - fileExt.Length, fileExt.Length);
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread120");
                                folderMissing = 1;
                                SkipFileInThread();
                                continue;
                            }
                            string upperPath = "";
                            int iTab2Index = inputListTab2.FindIndex(entry => entry.Substring(1) == path);
                            try
                            {
                                if (inputListTab2[iTab2Index].Substring(0, 1) == "D")
                                {
                                    upperPath = RootFolder[iTab2Index];
                                    int indOfMatch = path.IndexOf(upperPath, StringComparison.OrdinalIgnoreCase);
                                    if (indOfMatch != -1)
                                    {
                                        upperPath = path.Remove(indOfMatch, upperPath.Length + 1);
                                        indOfMatch = upperPath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                        if (indOfMatch != -1)
                                        {
                                            upperPath = upperPath.Substring(0, indOfMatch);
                                        }
                                        else
                                        {
                                            upperPath = "";
                                        }
                                    }

                                }
                                else
                                {
                                    int SlashIndex = path.LastIndexOf("/", StringComparison.CurrentCulture);
                                    if (SlashIndex != -1)
                                    {
                                        string tempPath = path.Remove(SlashIndex, path.Length - SlashIndex);
                                        SlashIndex = tempPath.LastIndexOf("/", StringComparison.CurrentCulture);
                                        if (SlashIndex != -1)
                                        {
                                            tempPath = tempPath.Substring(SlashIndex + 1, tempPath.Length - SlashIndex - 1);
                                            upperPath = tempPath;
                                        }
                                    }

                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread121");
                                SkipFileInThread();
                                continue;

                            }

                            string fullPath = "";

                            try
                            {
                                if (fileNameOnly == "mbox")
                                {
                                    if (upperPath.Length == 0)
                                    {
                                        string dirName = fileInfo.DirectoryName;
                                        int indexOfSlash = dirName.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                        if (indexOfSlash != -1)
                                        {
                                            dirName = dirName.Substring(indexOfSlash + 1, dirName.Length - indexOfSlash - 1);
                                        }
                                        fullPath = strDestFilePath + "/" + dirName;
                                    }
                                    else
                                    {
                                        fullPath = strDestFilePath + "/" + upperPath;
                                    }
                                }
                                else
                                {
                                    if (upperPath.Length == 0)
                                    {
                                        fullPath = strDestFilePath + "/" + fileNameOnlyWithoutExt;

                                    }
                                    else
                                    {
                                        fullPath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt;

                                    }
                                }

                                Directory.CreateDirectory(fullPath);

                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread122");
                                folderMissing = 1;
                                SkipFileInThread();
                                continue;
                            }

                            try
                            {
                                if (Directory.Exists(fullPath))
                                {
                                    folderMissing = 0;
                                }
                                else
                                {
                                    folderMissing = 1;
                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread123");
                                folderMissing = 1;
                            }

                            MboxrdStorageReader readerObj = null;
                            FileStream inputStream = null;
                            MailMessage message = null;


                            try
                            {

                                inputStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                                readerObj = new MboxrdStorageReader(inputStream, false);
                                iExportedMailCount = 0;
                                iTotalMailCount = 0;


                                new Thread(GetTotalMailsCount).Start();


                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread124");
                                if (inputStream != null)
                                {
                                    inputStream.Close();
                                }
                                SkipFileInThread();
                                continue;
                            }

                            try
                            {

                                TotMailCountList.Insert(iFileCount, iTotalMailCount);
                                ExportedStatusList.Insert(iFileCount, "InProgress");
                                TotExportedCountList.Insert(iFileCount, 0);
                                iFileCountForDispaly++;


                                if (iTotalMailCount <= 0)
                                {
                                    IntermediateProgressValue = 0;
                                }
                                else
                                {
                                    IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread125");
                                readerObj.Dispose();
                                inputStream.Close();
                                SkipFileInThread();
                                continue;
                            }

                            try
                            {
                                message = readerObj.ReadNextMessage();
                                message.BodyEncoding = Encoding.UTF8;
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread126");
                                readerObj.Dispose();
                                inputStream.Close();
                                iFileCount = iFileCount + 1;
                                continue;
                            }

                            int mailNumber = 0;
                            while (message != null)
                            {
                                try
                                {
                                    if ((strProductType.CompareTo("1") == 0) && (iExportedMailCount >= 25))
                                    {
                                        break;
                                    }

                                    mailNumber++;
                                    MapiMessage item = null;

                                    string filePath;
                                    string FileName = "";
                                    try
                                    {

                                        item = MapiMessage.FromMailMessage(message, MapiConversionOptions.UnicodeFormat);
                                        FileName = GetSavingName(item, message, mailNumber);
                                        if (folderMissing == 0)
                                        {

                                            if (fileNameOnly == "mbox")
                                            {
                                                filePath = fullPath + "/" + FileName + ".html";
                                            }
                                            else
                                            {
                                                if (upperPath.Length == 0)
                                                {
                                                    filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + FileName + ".html";
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt + "/" + FileName + ".html";
                                                }
                                            }
                                        }
                                        else
                                        {
                                            filePath = strDestFilePath + "/" + FileName + ".html";
                                        }

                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread127");
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        continue;
                                    }

                                    int i = 1;
                                    try
                                    {
                                        while (File.Exists(filePath))
                                        {
                                            if (fileNameOnly == "mbox")
                                            {
                                                if (folderMissing == 0)
                                                {
                                                    filePath = fullPath + "/" + FileName + "_" + i + ".html";
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + FileName + "_" + i + ".html";
                                                }
                                            }
                                            else
                                            {
                                                if (folderMissing == 0)
                                                {
                                                    if (upperPath.Length == 0)
                                                    {
                                                        filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + FileName + "_" + i + ".html";
                                                    }
                                                    else
                                                    {
                                                        filePath = strDestFilePath + "/" + upperPath + "/" + fileNameOnlyWithoutExt + "/" + FileName + "_" + i + ".html";
                                                    }
                                                }
                                                else
                                                {
                                                    filePath = strDestFilePath + "/" + FileName + "_" + i + ".html";
                                                }

                                            }
                                            i++;
                                        }

                                        // The same 250-character cut, keeping ".html" for the
                                        // intermediate file.
                                        if (filePath.Length > 250)
                                        {
                                            string filePath1 = "";
                                            filePath1 = filePath.Remove(250, filePath.Length - 250);
                                            filePath = filePath1;
                                            filePath = filePath + ".html";
                                            i = 0;
                                            while (File.Exists(filePath))
                                            {
                                                filePath = filePath1 + "_" + i.ToString() + ".html";
                                                i++;
                                            }

                                        }
                                        // The same write test, with "<exported count + 1>.html" as
                                        // the fallback.
                                        File.Create(filePath).Close();
                                        if (File.Exists(filePath))
                                        {
                                            File.Delete(filePath);
                                        }
                                        else
                                        {
                                            int indexNewFile = iExportedMailCount;
                                            indexNewFile++;
                                            filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + indexNewFile.ToString() + ".html";
                                        }

                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread128");

                                        int indexNewFile = iExportedMailCount;
                                        indexNewFile++;
                                        filePath = strDestFilePath + "/" + fileNameOnlyWithoutExt + "/" + indexNewFile.ToString() + ".html";
                                    }

                                    try
                                    {
                                        // BodyEncoding is set again right before the save.
                                        message.BodyEncoding = Encoding.UTF8;
                                        message.Save(filePath, SaveOptions.DefaultHtml);

                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread129");

                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        continue;
                                    }


                                    // The HTML written above is only an intermediate. It is read
                                    // back, wrapped with a header, turned into a PDF and then
                                    // deleted.
                                    int pathLen = filePath.Length;
                                    string filePathPDF = "";
                                    try
                                    {
                                        // Dropping the last 4 characters removes "html" and keeps
                                        // the dot: "a/x.html" becomes "a/x.pdf".
                                        filePathPDF = filePath.Substring(0, pathLen - 4);
                                        filePathPDF += "pdf";
                                        // Over 250 characters, the first 250 characters of the
                                        // HTML path plus ".pdf" are used, with "_0", "_1"... on
                                        // collision.
                                        if (filePathPDF.Length > 250)
                                        {
                                            string filePath1 = "";
                                            filePath1 = filePath.Remove(250, filePath.Length - 250);
                                            filePathPDF = filePath1;
                                            filePathPDF += ".pdf";
                                            i = 0;
                                            while (File.Exists(filePathPDF))
                                            {
                                                filePathPDF = filePath1 + "_" + i.ToString() + ".pdf";
                                                i++;
                                            }
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread130");
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        // Every failure path after the HTML save deletes the
                                        // intermediate file, so no stray .html is left beside the
                                        // PDFs.
                                        if (File.Exists(filePath))
                                        {
                                            File.Delete(filePath);
                                        }
                                        continue;

                                    }


                                    byte[] TextData = File.ReadAllBytes(filePath);
                                    var textData = string.Empty;

                                    try
                                    {
                                        item.DeliveryTime.ToString();
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread131");
                                        message.Date.ToString();
                                    }

                                    try
                                    {
                                        if (message.CC.Count > 0)
                                        {
                                            message.CC.ToString();
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread132");
                                    }


                                    try
                                    {
                                        // The temp folder is emptied before each message, so the
                                        // PDF gets only this message's attachments.
                                        foreach (var filePath1 in Directory.EnumerateFiles(tempFolderForCSV, "*.*", SearchOption.AllDirectories))
                                        {
                                            File.Delete(filePath1);
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread133");
                                    }

                                    var attachmentData = string.Empty;
                                    try
                                    {
                                        foreach (var attachment in item.Attachments)
                                        {
                                            String fileName = string.Empty;
                                            if (attachment.LongFileName != null)
                                                fileName = attachment.LongFileName;
                                            else if (attachment.DisplayName != null)
                                                fileName = attachment.DisplayName;
                                            else if (attachment.FileName != null)
                                                fileName = attachment.FileName;
                                            // Names are joined with "; " here. An empty name is
                                            // still passed through the replacements but is not
                                            // saved.
                                            if (fileName.Length > 0)
                                            {
                                                attachmentData += fileName;
                                                attachmentData += "; ";
                                            }
                                            fileName = fileName.Trim();
                                            fileName = fileName.Replace(':', '_');
                                            fileName = fileName.Replace('*', '_');
                                            fileName = fileName.Replace('?', '_');
                                            fileName = fileName.Replace('>', '_');
                                            fileName = fileName.Replace('<', '_');
                                            fileName = fileName.Replace('|', '_');
                                            fileName = fileName.Replace('"', '_');
                                            fileName = fileName.Replace('\\', '_');
                                            fileName = fileName.Replace('/', '_');
                                            fileName = fileName.Replace('\t', '_');
                                            fileName = fileName.Replace('\n', '_');

                                            String className = tempFolderForCSV + "/" + fileName;

                                            if (fileName.Length > 0)
                                            {
                                                attachment.Save(className);
                                            }
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread134");
                                    }

                                    String encoding = "utf-8";


                                    textData = "<html><head><meta http-equiv=\"Content-Type\" content=\"text/html;charset=" + encoding + "\"></head><body>";
                                    try
                                    {
                                        if (item.DeliveryTime.ToString().Length > 0)
                                        {
                                            textData += "<b>Date : " + item.DeliveryTime.ToString() + "</b><br />";
                                        }
                                        else if (message.Date.ToString().Length > 0)
                                        {
                                            textData += "<b>Date : " + message.Date.ToString() + "</b><br />";
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread135");
                                    }
                                    try
                                    {
                                        if (message.From.ToString().Length > 0)
                                        {
                                            textData += "<b>From : " + System.Net.WebUtility.HtmlEncode(message.From.ToString()) + "</b><br />";
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread136");
                                    }
                                    try
                                    {
                                        if (message.To.ToString().Length > 0)
                                        {
                                            textData += "<b>To : " + System.Net.WebUtility.HtmlEncode(message.To.ToString()) + "</b><br />";
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread137");
                                    }
                                    try
                                    {
                                        if (message.CC.Count > 0)
                                        {
                                            textData += "<b>Cc : " + System.Net.WebUtility.HtmlEncode(message.CC.ToString()) + "</b><br />";
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread138");
                                    }
                                    try
                                    {
                                        if (message.Bcc.Count > 0)
                                        {
                                            textData += "<b>BCc : " + System.Net.WebUtility.HtmlEncode(message.Bcc.ToString()) + "</b><br />";
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread139");
                                    }
                                    try
                                    {
                                        if (message.Subject.ToString().Length > 0)
                                        {
                                            textData += "<b>Subject : " + System.Net.WebUtility.HtmlEncode(message.Subject.ToString()) + "</b><br />";
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread140");
                                    }
                                    if (attachmentData.Length > 0)
                                    {
                                        textData += "<b>Attachment : " + System.Net.WebUtility.HtmlEncode(attachmentData.ToString()) + "</b><br />";
                                    }
                                    textData += "\r\n";
                                    textData += Encoding.UTF8.GetString(TextData);

                                    textData += "</body></html>";

                                    HtmlToPdfConverter htmlConverter = null;
                                    WebKitConverterSettings settings = new WebKitConverterSettings();
                                    PdfDocument document = null;
                                    // A failed conversion drops this message and deletes its
                                    // intermediate HTML.
                                    try
                                    {
                                        htmlConverter = new HtmlToPdfConverter();
                                        string basePath = Path.GetTempPath();
                                        settings.WebKitPath = "QtBinariesMac";
                                        htmlConverter.ConverterSettings = settings;
                                        // The header-wrapped HTML text is converted, with the temp
                                        // directory as the base path.
                                        document = htmlConverter.Convert(textData, basePath);
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread141");
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        if (File.Exists(filePath))
                                        {
                                            File.Delete(filePath);
                                        }
                                        continue;

                                    }

                                    // Attachments are embedded only when at least one name was
                                    // collected. Every file in the temp folder, subfolders
                                    // included, is added.
                                    if (attachmentData.Length > 0)
                                    {
                                        try
                                        {
                                            foreach (var filePath1 in Directory.EnumerateFiles(tempFolderForCSV, "*.*", SearchOption.AllDirectories))
                                            {
                                                FileInfo file = new FileInfo(filePath1);
                                                byte[] data1 = File.ReadAllBytes(filePath1);
                                                PdfAttachment attachment = new PdfAttachment(filePath1, data1);
                                                document.Attachments.Add(attachment);
                                            }
                                        }
                                        catch (Exception ex1)
                                        {
                                            string str = string.Format("{0} exception caught", ex1);
                                            Log.WriteErrorLog(" " + str + " in VC.Thread142");
                                        }
                                    }
                                    String fileName2 = "";
                                    i = 1;
                                    try
                                    {
                                        pathLen = filePathPDF.Length;
                                        fileName2 = filePathPDF.Substring(0, pathLen - 4);
                                        // A second collision pass on the final PDF name: with
                                        // "x.pdf" taken, "x_1.pdf" is tried, then "x_2.pdf".
                                        // fileName2 is the path without ".pdf".
                                        while (File.Exists(filePathPDF))
                                        {
                                            filePathPDF = fileName2 + "_" + i.ToString() + ".pdf";
                                            i++;
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread143");
                                    }
                                    FileStream outputStream = null;
                                    try
                                    {
                                        // FileMode.Create would overwrite an existing file; the
                                        // collision pass above picks a free name first.
                                        outputStream = new FileStream(filePathPDF, FileMode.Create, FileAccess.ReadWrite);
                                        document.Save(outputStream);
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread144");
                                        if (document != null)
                                        {
                                            document.Close();
                                        }
                                        if (outputStream != null)
                                        {
                                            outputStream.Close();
                                        }
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        if (File.Exists(filePath))
                                        {
                                            File.Delete(filePath);
                                        }
                                        continue;
                                    }

                                    if (document != null)
                                    {
                                        document.Close();
                                    }
                                    if (outputStream != null)
                                    {
                                        outputStream.Close();
                                    }

                                    // The intermediate HTML is removed so only the PDF remains.
                                    if (File.Exists(filePath))
                                    {
                                        File.Delete(filePath);
                                    }

                                    iExportedMailCount += 1;
                                    try
                                    {
                                        TotExportedCountList[iFileCount] = iExportedMailCount;
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread145");
                                    }

                                    if (StopFlag == true)
                                    {
                                        break;
                                    }
                                }
                                catch (Exception ex1)
                                {
                                    string str = string.Format("{0} exception caught", ex1);
                                    Log.WriteErrorLog(" " + str + " in VC.Thread146");
                                }

                                bool readFlag = true;
                                int countReadTry = 0;
                                // Same end-of-mailbox handling: up to 12 reads, ending early once
                                // the counted total is reached.
                                while (readFlag)
                                {
                                    try
                                    {
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        readFlag = false;
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread146-02");
                                        if ((iTotalMailCount - iExportedMailCount) <= 0)
                                        {
                                            message = null;
                                            readFlag = false;
                                            break;
                                        }
                                        if (countReadTry > 10)
                                        {
                                            readFlag = false;

                                        }
                                        countReadTry++;
                                    }


                                }

                                if (iTotalMailCount != 0)
                                {
                                    IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                }
                                BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateIntermediateProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateExportStatus(); });

                            }
                            readerObj.Dispose();
                            inputStream.Close();

                            if (StopFlag == true)
                            {
                                ExportedStatusList[iFileCount] = "Aborted";
                            }
                            else
                            {
                                ExportedStatusList[iFileCount] = "Complete";
                            }
                            BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                            BeginInvokeOnMainThread(() => { UpdateProgressBar(); });
                            iFileCount++;
                            Log.WriteLog("Path : " + path);
                            if (iTotalMailCount == 0)
                            {
                                Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString());
                            }
                            else
                            {
                                Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString() + "/" + iTotalMailCount.ToString());
                            }
                            Log.WriteLog("\n");

                        }
                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                        Log.WriteLog("Destination Path : " + strDestFilePath);
                        Log.WriteLog("\n");
                        BeginInvokeOnMainThread(() => { UpdateExportStatusOnComplete(); });
                        BeginInvokeOnMainThread(() => { OnExportComplete(); });
                    }
                    catch (Exception ex1)
                    {
                        string str = string.Format("{0} exception caught", ex1);
                        Log.WriteErrorLog(" " + str + " in VC.Thread148");
                        StopFlag = true;
                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                        BeginInvokeOnMainThread(() => { OnExportCompleteInCaseOfError(); });
                    }


                    // After the run, the temp folder's files are deleted, then the folder itself.
                    // Directory.Delete with false throws if anything, such as a subfolder, is
                    // still inside; that is only logged.
                    try
                    {
                        foreach (var filePath1 in Directory.EnumerateFiles(tempFolderForCSV, "*.*", SearchOption.AllDirectories))
                        {
                            File.Delete(filePath1);
                        }
                        Directory.Delete(tempFolderForCSV, false);
                    }
                    catch (Exception ex1)
                    {
                        string str = string.Format("{0} exception caught", ex1);
                        Log.WriteErrorLog(" " + str + " in VC.Thread148.1");
                    }

                }

                if (iExportType == 8)
                {
                    try
                    {
                        int folderMissing = 0;
                        string originalPath = "";

                        // When FindThunderbirdPath returns "Not Found", strDestFilePath becomes
                        // the base.
                        String checkPath = FindThunderbirdPath();
                        if (checkPath == "Not Found")
                        {
                            checkPath = strDestFilePath;
                        }

                        MboxrdStorageWriter writerObj = null;
                        FileStream outputStream = null;
                        try
                        {

                            if (checkPath.Length > 0)
                            {
                                originalPath = checkPath;

                                if (originalPath.Length <= 0)
                                {
                                    folderMissing = 1;
                                }
                                else
                                {
                                    DateTime thedt = DateTime.Now;
                                    String displayName = thedt.GetDateTimeFormats()[15];

                                    String tempPath = originalPath;
                                    // The output uses the mbox-plus-.sbd layout: a folder is an
                                    // mbox file, and its subfolders live in a sibling directory
                                    // whose name adds ".sbd". This creates the top directory
                                    // "<base>/TalsaTix_<date>.sbd"; its mbox file
                                    // "<base>/TalsaTix_<date>" is opened below.
                                    originalPath = originalPath + "/TalsaTix_" + displayName + ".sbd";
                                    strDestFilePathForDisplay = originalPath;
                                    // From here on, strDestFilePath points into the new .sbd
                                    // directory. The fallback paths and the final log line use
                                    // that value.
                                    strDestFilePath = originalPath;
                                    try
                                    {
                                        Directory.CreateDirectory(originalPath);
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread150");
                                    }

                                    if (Directory.Exists(originalPath))
                                    {
                                        try
                                        {
                                            String msaTempFilePath = tempPath + "/TalsaTix_" + displayName;
                                            try
                                            {
                                                // FileMode.Create makes or empties the top-level
                                                // mbox file. Nothing is written to it; it stays open
                                                // until all input files are done.
                                                outputStream = new FileStream(msaTempFilePath, FileMode.Create, FileAccess.ReadWrite);
                                                writerObj = new MboxrdStorageWriter(outputStream, false);
                                            }
                                            catch (Exception ex1)
                                            {
                                                string str = string.Format("{0} exception caught", ex1);
                                                Log.WriteErrorLog(" " + str + " in VC.Thread151");
                                                if (writerObj != null)
                                                {
                                                    writerObj.Dispose();
                                                }
                                                BeginInvokeOnMainThread(() => { MboxErrorAlert(); });
                                            }
                                        }
                                        catch (Exception ex1)
                                        {
                                            string str = string.Format("{0} exception caught", ex1);
                                            Log.WriteErrorLog(" " + str + " in VC.Thread152");
                                        }
                                    }
                                }
                            }
                            else
                            {
                                folderMissing = 1;
                            }
                        }
                        catch (Exception ex1)
                        {
                            string str = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + str + " in VC.Thread153");
                        }

                        try
                        {
                            foreach (string path in inputListFin)
                            {

                                if (StopFlag == true)
                                {
                                    break;
                                }
                                MboxrdStorageWriter writerObj1 = null;
                                FileStream outputStream1 = null;
                                IntermediateProgress = 0;
                                FileInfo fileInfo;
                                string fileNameOnly = "";
                                string fileNameOnlyWithoutExt;
                                string fileFormatType;
                                string upperPath;
                                string parentDirPath;
                                string fullPath;

                                MboxrdStorageReader readerObj = null;
                                FileStream inputStream = null;
                                MailMessage message = null;
                                int mailCount;
                                try
                                {
                                    fileInfo = new FileInfo(path);
                                    fileNameOnly = fileInfo.Name;
                                    string fileExt = fileInfo.Extension;
                                    if (fileInfo.Length <= 0)
                                    {
                                        TotMailCountList.Insert(iFileCount, 0);
                                        TotExportedCountList.Insert(iFileCount, 0);
                                        ExportedStatusList.Insert(iFileCount, "Skipped");
                                        iFileCount = iFileCount + 1;
                                        iFileCountForDispaly++;
                                        continue;
                                    }
                                    fileNameOnlyWithoutExt = fileNameOnly.Remove(fileNameOnly.Length - fileExt.Length, fileExt.Length);
                                }
                                catch (Exception ex1)
                                {
                                    string str = string.Format("{0} exception caught", ex1);
                                    Log.WriteErrorLog(" " + str + " in VC.Thread154");

                                    SkipFileInThread();
                                    continue;
                                }
                                fileFormatType = "";
                                upperPath = "";
                                parentDirPath = "";
                                fullPath = "";
                                int iTab2Index = inputListTab2.FindIndex(entry => entry.Substring(1) == path);
                                try
                                {
                                    fileFormatType = inputListTab2[iTab2Index];
                                    fileFormatType = fileFormatType.Substring(0, 1);
                                    if (fileFormatType == "D")
                                    {
                                        try
                                        {
                                            // folderMissing is 1 only when no base path was
                                            // available; output then goes directly under
                                            // strDestFilePath.
                                            if (folderMissing == 1)
                                            {
                                                fullPath = strDestFilePath;
                                            }
                                            else
                                            {
                                                fullPath = originalPath;
                                            }

                                            upperPath = RootFolder[iTab2Index];
                                            int indOfMatch = path.IndexOf(upperPath, StringComparison.OrdinalIgnoreCase);

                                            if (indOfMatch != -1)
                                            {
                                                // Unlike the other branches, the last path segment
                                                // is kept: "Work/Inbox.mbox" for a plain file,
                                                // "Work/Inbox.mbox/mbox" for a file named "mbox".
                                                upperPath = path.Remove(indOfMatch, upperPath.Length + 1);
                                            }

                                            if (fileNameOnly == "mbox")
                                            {
                                                // A file named "mbox" directly under the root gives
                                                // just "mbox", so its parent directory name is used.
                                                // Deeper ones lose the trailing "/mbox" (5
                                                // characters).
                                                if (upperPath == "mbox")
                                                {
                                                    String suppath = fileInfo.DirectoryName;
                                                    int lastSlash = suppath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                                    if (lastSlash != -1)
                                                    {
                                                        suppath = suppath.Substring(lastSlash + 1, suppath.Length - lastSlash - 1);
                                                        upperPath = suppath;
                                                    }
                                                }
                                                else
                                                {
                                                    upperPath = upperPath.Substring(0, (upperPath.Length - 5));
                                                }
                                            }



                                            parentDirPath = fullPath;
                                            string parentDirPath1 = "";
                                            String priSubDirPath = upperPath;
                                            string[] subDirArr = getSubDirInfo(priSubDirPath);
                                            if (subDirArr != null)
                                            {
                                                // Each level j adds "<name>.sbd" to the directory
                                                // chain and needs an mbox file named <name> beside
                                                // that directory. Example with elements "Work" and
                                                // "Inbox.mbox" under base R: R/Work.sbd is created
                                                // with an empty file R/Work, then
                                                // R/Work.sbd/Inbox.mbox.sbd, and messages are
                                                // appended to R/Work.sbd/Inbox.mbox.
                                                for (int j = 0; j < subDirArr.Length; j++)
                                                {
                                                    string subDir = subDirArr[j];
                                                    parentDirPath1 = parentDirPath;
                                                    parentDirPath = parentDirPath + "/" + subDir + ".sbd";
                                                    if (!Directory.Exists(parentDirPath))
                                                    {
                                                        Directory.CreateDirectory(parentDirPath);
                                                    }

                                                    if (Directory.Exists(parentDirPath))
                                                    {
                                                        try
                                                        {
                                                            String msaTempFilePath = parentDirPath1 + "/" + subDir;
                                                            // Intermediate levels get an empty file only if none
                                                            // exists, so earlier content is kept. The last level
                                                            // is opened for appending, so several input files
                                                            // mapping to one folder add to one mbox.
                                                            if (!File.Exists(msaTempFilePath) || j == (subDirArr.Length - 1))
                                                            {
                                                                if (j == (subDirArr.Length - 1))
                                                                {
                                                                    try
                                                                    {
                                                                        outputStream1 = new FileStream(msaTempFilePath, FileMode.Append, FileAccess.Write);
                                                                        writerObj1 = new MboxrdStorageWriter(outputStream1, false);
                                                                        // This continue belongs to the for loop over
                                                                        // subDirArr, not the foreach. Since j is the last
                                                                        // index, it just ends that loop and the file goes on
                                                                        // to reading.
                                                                        continue;
                                                                    }
                                                                    catch (Exception ex1)
                                                                    {
                                                                        string str = string.Format("{0} exception caught", ex1);
                                                                        Log.WriteErrorLog(" " + str + " in VC.Thread155");
                                                                        if (writerObj1 != null)
                                                                        {
                                                                            writerObj1.Dispose();
                                                                        }
                                                                        BeginInvokeOnMainThread(() => { MboxErrorAlert(); });
                                                                        iFileCount = iFileCount + 1;
                                                                        iFileCountForDispaly++;
                                                                        // Also continues the for loop on its last pass, so
                                                                        // reading this file still follows.
                                                                        continue;

                                                                    }
                                                                }

                                                                // An empty file stands for an intermediate folder,
                                                                // so the level exists even with no messages of its
                                                                // own.
                                                                File.Create(msaTempFilePath).Close();
                                                            }
                                                        }
                                                        catch (Exception ex1)
                                                        {
                                                            string str = string.Format("{0} exception caught", ex1);
                                                            Log.WriteErrorLog(" " + str + " in VC.Thread156");
                                                            iFileCount = iFileCount + 1;
                                                            iFileCountForDispaly++;
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex1)
                                        {
                                            string str = string.Format("{0} exception caught", ex1);
                                            Log.WriteErrorLog(" " + str + " in VC.Thread157");
                                            SkipFileInThread();
                                            continue;
                                        }
                                    }
                                    else
                                    {
                                        if (folderMissing == 1)
                                        {
                                            fullPath = strDestFilePath;
                                        }
                                        else
                                        {
                                            fullPath = originalPath;
                                        }
                                        if (fileNameOnly == "mbox")
                                        {
                                            String suppath = fileInfo.DirectoryName;
                                            int lastSlash = suppath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                            if (lastSlash != -1)
                                            {
                                                suppath = suppath.Substring(lastSlash + 1, suppath.Length - lastSlash - 1);
                                                upperPath = suppath;
                                            }
                                        }
                                        else
                                        {
                                            // Here the full file name, extension included, names
                                            // the folder. Example: "Inbox.mbox" gives directory
                                            // R/Inbox.mbox.sbd and mbox file R/Inbox.mbox.
                                            upperPath = fileNameOnly;
                                        }

                                        parentDirPath = "";
                                        parentDirPath = fullPath + "/" + upperPath + ".sbd";

                                        if (!Directory.Exists(parentDirPath))
                                        {
                                            Directory.CreateDirectory(parentDirPath);
                                        }

                                        if (Directory.Exists(parentDirPath))
                                        {
                                            try
                                            {
                                                String msaTempFilePath = fullPath + "/" + upperPath;
                                                try
                                                {
                                                    // FileMode.Append creates the file if needed and
                                                    // keeps messages already in it.
                                                    outputStream1 = new FileStream(msaTempFilePath, FileMode.Append, FileAccess.Write);
                                                    writerObj1 = new MboxrdStorageWriter(outputStream1, false);
                                                }
                                                catch (Exception ex1)
                                                {
                                                    string str = string.Format("{0} exception caught", ex1);
                                                    Log.WriteErrorLog(" " + str + " in VC.Thread155-0");
                                                    if (writerObj1 != null)
                                                    {
                                                        writerObj1.Dispose();
                                                    }
                                                    BeginInvokeOnMainThread(() => { MboxErrorAlert(); });
                                                    SkipFileInThread();
                                                    continue;

                                                }

                                            }
                                            catch (Exception ex1)
                                            {
                                                string str = string.Format("{0} exception caught", ex1);
                                                Log.WriteErrorLog(" " + str + " in VC.Thread156-0");
                                                SkipFileInThread();
                                                continue;
                                            }
                                        }
                                    }
                                }
                                catch (Exception ex1)
                                {
                                    string str = string.Format("{0} exception caught", ex1);
                                    Log.WriteErrorLog(" " + str + " in VC.Thread158");
                                    SkipFileInThread();
                                    continue;
                                }


                                try
                                {
                                    inputStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                                    readerObj = new MboxrdStorageReader(inputStream, false);
                                    iExportedMailCount = 0;
                                    iTotalMailCount = 0;
                                    new Thread(GetTotalMailsCount).Start();
                                }
                                catch (Exception ex1)
                                {
                                    string str = string.Format("{0} exception caught", ex1);
                                    Log.WriteErrorLog(" " + str + " in VC.Thread159");
                                    if (inputStream != null)
                                    {
                                        inputStream.Close();
                                    }
                                    SkipFileInThread();
                                    continue;
                                }

                                try
                                {
                                    iFileCountForDispaly++;
                                    TotMailCountList.Insert(iFileCount, iTotalMailCount);
                                    ExportedStatusList.Insert(iFileCount, "InProgress");
                                    TotExportedCountList.Insert(iFileCount, 0);

                                    if (iTotalMailCount <= 0)
                                    {
                                        IntermediateProgressValue = 0;
                                    }
                                    else
                                    {
                                        IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                    }

                                }
                                catch (Exception ex1)
                                {
                                    string str = string.Format("{0} exception caught", ex1);
                                    Log.WriteErrorLog(" " + str + " in VC.Thread160");
                                    iFileCount = iFileCount + 1;
                                    readerObj.Dispose();
                                    inputStream.Close();
                                    continue;
                                }
                                try
                                {
                                    message = readerObj.ReadNextMessage();
                                    message.BodyEncoding = Encoding.UTF8;

                                }
                                catch (Exception ex1)
                                {
                                    string str = string.Format("{0} exception caught", ex1);
                                    Log.WriteErrorLog(" " + str + " in VC.Thread161");
                                    iFileCount = iFileCount + 1;
                                    readerObj.Dispose();
                                    inputStream.Close();
                                    continue;
                                }

                                mailCount = 0;

                                while (message != null)
                                {
                                    try
                                    {
                                        if ((strProductType.CompareTo("1") == 0) && (iExportedMailCount >= 25))
                                        {
                                            break;
                                        }
                                        mailCount++;

                                        try
                                        {
                                            if (fileFormatType == "D")
                                            {
                                                try
                                                {

                                                    // Messages are copied into the mbox as read, with no
                                                    // conversion.
                                                    writerObj1.WriteMessage(message);
                                                    iExportedMailCount += 1;
                                                }
                                                catch (Exception ex1)
                                                {

                                                    string str = string.Format("{0} exception caught", ex1);
                                                    Log.WriteErrorLog(" " + str + " in VC.Thread162");
                                                    if (writerObj1 != null)
                                                    {
                                                        writerObj1.Dispose();
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    writerObj1.WriteMessage(message);
                                                    iExportedMailCount += 1;
                                                }
                                                catch (Exception ex1)
                                                {
                                                    string str = string.Format("{0} exception caught", ex1);
                                                    Log.WriteErrorLog(" " + str + " in VC.Thread163");
                                                    if (writerObj1 != null)
                                                    {
                                                        writerObj1.Dispose();
                                                    }
                                                }
                                            }
                                        }
                                        catch (Exception ex1)
                                        {
                                            string str = string.Format("{0} exception caught", ex1);
                                            Log.WriteErrorLog(" " + str + " in VC.Thread165");
                                            message = readerObj.ReadNextMessage();
                                            message.BodyEncoding = Encoding.UTF8;
                                            iFileCount = iFileCount + 1;
                                            continue;
                                        }

                                        TotExportedCountList[iFileCount] = iExportedMailCount;

                                        if (StopFlag == true)
                                        {
                                            break;
                                        }
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread166");
                                    }

                                    bool readFlag = true;
                                    int countReadTry = 0;
                                    // Same end-of-mailbox handling: up to 12 reads, ending early
                                    // once the counted total is reached.
                                    while (readFlag)
                                    {
                                        try
                                        {
                                            message = readerObj.ReadNextMessage();
                                            message.BodyEncoding = Encoding.UTF8;
                                            readFlag = false;
                                        }
                                        catch (Exception ex1)
                                        {
                                            string str = string.Format("{0} exception caught", ex1);
                                            Log.WriteErrorLog(" " + str + " in VC.Thread166-01");

                                            if ((iTotalMailCount - iExportedMailCount) <= 0)
                                            {
                                                message = null;
                                                readFlag = false;
                                                break;
                                            }
                                            if (countReadTry > 10)
                                            {
                                                readFlag = false;

                                            }
                                            countReadTry++;
                                        }


                                    }

                                    if (iTotalMailCount != 0)
                                    {
                                        IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                    }
                                    BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                    BeginInvokeOnMainThread(() => { UpdateIntermediateProgressBar(); });
                                    BeginInvokeOnMainThread(() => { UpdateExportStatus(); });

                                }
                                readerObj.Dispose();
                                inputStream.Close();

                                if (StopFlag == true)
                                {
                                    ExportedStatusList[iFileCount] = "Aborted";
                                }
                                else
                                {
                                    ExportedStatusList[iFileCount] = "Complete";
                                }
                                BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                                BeginInvokeOnMainThread(() => { UpdateProgressBar(); });
                                iFileCount++;
                                Log.WriteLog("Path : " + path);
                                if (iTotalMailCount == 0)
                                {
                                    Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString());
                                }
                                else
                                {
                                    Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString() + "/" + iTotalMailCount.ToString());
                                }
                                Log.WriteLog("\n");

                                // Each file's writer and stream are released before the next file
                                // opens its mbox, which may be the same one.
                                try
                                {
                                    if (outputStream1 != null)
                                    {
                                        outputStream1.Close();
                                        outputStream1 = null;
                                    }

                                    if (writerObj1 != null)
                                    {
                                        writerObj1.Dispose();
                                        writerObj1 = null;
                                    }
                                }
                                catch (Exception ex1)
                                {
                                    string str = string.Format("{0} exception caught", ex1);
                                    Log.WriteErrorLog(" " + str + " in VC.Thread168");
                                    if (writerObj1 != null)
                                    {
                                        writerObj1.Dispose();
                                    }
                                }
                            }
                            Log.WriteLog("Destination Path : " + strDestFilePath);
                            Log.WriteLog("\n");
                            BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                            BeginInvokeOnMainThread(() => { UpdateExportStatusOnComplete(); });
                            BeginInvokeOnMainThread(() => { OnExportComplete(); });

                            // The top-level writer opened before the loop is released only after
                            // every file.
                            try
                            {

                                if (outputStream != null)
                                {
                                    outputStream.Close();
                                    outputStream = null;
                                }


                                if (writerObj != null)
                                {
                                    writerObj.Dispose();
                                    writerObj = null;
                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread169");
                                if (writerObj != null)
                                {
                                    writerObj.Dispose();
                                }
                            }

                        }
                        catch (Exception ex1)
                        {
                            string str = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + str + " in VC.Thread170");
                        }
                    }
                    catch (Exception ex1)
                    {
                        string str = string.Format("{0} exception caught", ex1);
                        Log.WriteErrorLog(" " + str + " in VC.Thread171");
                        StopFlag = true;
                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                        BeginInvokeOnMainThread(() => { OnExportCompleteInCaseOfError(); });
                    }
                }

                if (iExportType == 9)
                {
                    try
                    {
                        try
                        {
                            if (inputListFin.Count > 0)
                            {
                                int intPort;
                                // A non-numeric port throws here and reaches the outer catch. That
                                // catch shows the general IMAP alert unless the exception text
                                // matches one of its two checks.
                                intPort = Int32.Parse(IMAPPort);
                                try
                                {
                                    imapClient = new ImapClient(IMAPHost, intPort, IMAPEmail, IMAPPass);
                                    // Timeout in milliseconds, so 40 seconds per IMAP operation.
                                    imapClient.Timeout = 40000;
                                    imapClient.SecurityOptions = Aspose.Email.Clients.SecurityOptions.Auto;
                                }
                                catch (Exception ex1)
                                {
                                    string str = string.Format("{0} exception caught", ex1);
                                    Log.WriteErrorLog(" " + str + " in VC.Thread172");
                                    // The alert is chosen by searching the exception text. If the
                                    // wording the library puts in its exceptions changes, so does
                                    // the alert that appears.
                                    if (str.IndexOf("Invalid Credentials", StringComparison.OrdinalIgnoreCase) > -1)
                                    {
                                        BeginInvokeOnMainThread(() => { IMAPLoginAlert(); });
                                    }
                                    else if (str.IndexOf("TimeoutException", StringComparison.OrdinalIgnoreCase) > -1)
                                    {
                                        BeginInvokeOnMainThread(() => { IMAPTimeOutAlert(); });
                                    }
                                    else
                                    {
                                        BeginInvokeOnMainThread(() => { IMAPAlert(); });
                                    }

                                    BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                    BeginInvokeOnMainThread(() => { ShowXButton(); });
                                    BeginInvokeOnMainThread(() => { EnableTab4BackButton(); });
                                    BeginInvokeOnMainThread(() => { BackButtonClick(null); });
                                    // The export returns here without OnExportComplete. The posted
                                    // BackButtonClick takes the UI back instead.
                                    return;

                                }
                                var accessToken = imapClient.AccessToken;
                                var currentconnection = imapClient.CurrentConnection;
                                if (imapClient == null)
                                {
                                    Log.WriteErrorLog("imapclient is null in VC.Thread173");
                                    BeginInvokeOnMainThread(() => { BackButtonClick(null); });
                                    return;
                                }

                            }
                        }
                        catch (Exception ex1)
                        {
                            string str = string.Format("{0} exception caught", ex1);
                            Log.WriteErrorLog(" " + str + " in VC.Thread174");
                            if (str.IndexOf("Invalid Credentials", StringComparison.OrdinalIgnoreCase) > -1)
                            {
                                BeginInvokeOnMainThread(() => { IMAPLoginAlert(); });
                            }
                            else if (str.IndexOf("TimeoutException", StringComparison.OrdinalIgnoreCase) > -1)
                            {
                                BeginInvokeOnMainThread(() => { IMAPTimeOutAlert(); });
                            }
                            else
                            {
                                BeginInvokeOnMainThread(() => { IMAPAlert(); });
                            }

                            BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                            BeginInvokeOnMainThread(() => { ShowXButton(); });
                            BeginInvokeOnMainThread(() => { EnableTab4BackButton(); });
                            BeginInvokeOnMainThread(() => { BackButtonClick(null); });
                            return;
                        }

                        imapDelimeter = imapClient.Delimiter;
                        string folderPath = "";
                        DateTime thedt = DateTime.Now;
                        String displayName = thedt.GetDateTimeFormats()[15];
                        // When the server's hierarchy delimiter is ".", dots in the date text
                        // would split the top folder into nested folders. They are turned into
                        // "-".
                        if (imapDelimeter == ".")
                        {
                            displayName = displayName.Replace(".", "-");
                        }
                        // IMAPDestPath keeps the top folder name, with any "." already replaced.
                        IMAPDestPath = displayName;
                        foreach (string path in inputListFin)
                        {
                            // SkipFile is cleared at the start of each file. If it becomes true
                            // while the file runs, the message loop stops and the file is marked
                            // "Aborted".
                            SkipFile = false;
                            if (StopFlag == true)
                            {
                                break;
                            }
                            IntermediateProgress = 0;

                            FileInfo fileInfo;
                            string fileNameOnly = "";
                            string fileNameOnlyWithoutExt = " ";
                            string upperPath;
                            try
                            {
                                fileInfo = new FileInfo(path);
                                fileNameOnly = fileInfo.Name;
                                string fileExt = fileInfo.Extension;
                                if (fileInfo.Length <= 0)
                                {
                                    TotMailCountList.Insert(iFileCount, 0);
                                    TotExportedCountList.Insert(iFileCount, 0);
                                    ExportedStatusList.Insert(iFileCount, "Skipped");
                                    iFileCount = iFileCount + 1;
                                    iFileCountForDispaly++;
                                    continue;
                                }
                                // The extension is removed only when the delimiter is ".", because
                                // the dot before it would otherwise start a subfolder. With any
                                // other delimiter the full file name, dot included, is kept.
                                if (imapDelimeter == ".")
                                {
                                    fileNameOnlyWithoutExt = fileNameOnly.Remove(fileNameOnly.Length - fileExt.Length, fileExt.Length);
                                }
                                else
                                {
                                    fileNameOnlyWithoutExt = fileNameOnly;
                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread175");
                                SkipFileInThread();
                                continue;
                            }
                            upperPath = "";
                            int iTab2Index = inputListTab2.FindIndex(entry => entry.Substring(1) == path);
                            try
                            {
                                if (inputListTab2[iTab2Index].Substring(0, 1) == "D")
                                {
                                    upperPath = RootFolder[iTab2Index];
                                    int indOfMatch = path.IndexOf(upperPath, StringComparison.OrdinalIgnoreCase);
                                    if (indOfMatch != -1)
                                    {
                                        upperPath = path.Remove(indOfMatch, upperPath.Length + 1);
                                    }
                                    // With a delimiter other than "/", characters in the relative
                                    // path that equal the delimiter are replaced first. Only then
                                    // does "/" become the delimiter, so only the original
                                    // directory boundaries turn into IMAP levels. Example with
                                    // ".": "Work/Inbox.mbox/mbox" becomes "Work/Inbox_mbox/mbox",
                                    // then "Work.Inbox_mbox.mbox".
                                    if (imapDelimeter != "/")
                                    {
                                        String multiStr = imapDelimeter;
                                        switch (multiStr)
                                        {
                                            case "`":
                                            case "~":
                                            case "!":
                                            case "@":
                                            case "#":
                                            case "$":
                                            case "%":
                                            case "^":
                                            case "&":
                                            case "(":
                                            case ")":
                                            case "-":
                                                {
                                                    imapDelimeterNew = "_";
                                                    break;
                                                }
                                            // A "_" delimiter is replaced in the path by ".", and
                                            // every other listed delimiter by "_". For an unlisted
                                            // delimiter, imapDelimeterNew keeps the value it
                                            // already held.
                                            case "_":
                                                {
                                                    imapDelimeterNew = ".";
                                                    break;
                                                }
                                            case "+":
                                            case "=":
                                            case "[":
                                            case "{":
                                            case "}":
                                            case "]":
                                            case "'":
                                            case ";":
                                            case ".":
                                            case ",":
                                                {
                                                    imapDelimeterNew = "_";
                                                    break;
                                                }
                                            default:
                                                {
                                                    break;
                                                }
                                        }

                                        upperPath = upperPath.Replace(imapDelimeter, imapDelimeterNew);
                                        upperPath = upperPath.Replace("/", imapDelimeter);
                                    }
                                    else
                                    {
                                        upperPath = upperPath.Replace("/", imapDelimeter);
                                    }
                                    // A file named "mbox" takes its folder name from its
                                    // directory. When it sits directly under the root, the
                                    // relative path is just "mbox" and the parent directory name
                                    // is used. Otherwise the trailing delimiter plus "mbox" is
                                    // cut, e.g. "Work.Inbox_mbox.mbox" becomes "Work.Inbox_mbox".
                                    if (fileNameOnly == "mbox")
                                    {
                                        if (upperPath == "mbox")
                                        {
                                            String suppath = fileInfo.DirectoryName;
                                            int lastSlash = suppath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                            if (lastSlash != -1)
                                            {
                                                suppath = suppath.Substring(lastSlash + 1, suppath.Length - lastSlash - 1);
                                                upperPath = suppath;
                                            }
                                        }
                                        else
                                        {
                                            // Cutting 5 characters assumes a one-character
                                            // delimiter before "mbox".
                                            upperPath = upperPath.Substring(0, (upperPath.Length - 5));
                                        }
                                    }

                                }

                                else
                                {
                                    if (fileNameOnly == "mbox")
                                    {
                                        String suppath = fileInfo.DirectoryName;
                                        int lastSlash = suppath.LastIndexOf("/", StringComparison.OrdinalIgnoreCase);
                                        if (lastSlash != -1)
                                        {
                                            suppath = suppath.Substring(lastSlash + 1, suppath.Length - lastSlash - 1);
                                            upperPath = suppath;
                                        }
                                    }
                                    else
                                    {
                                        upperPath = fileNameOnlyWithoutExt;
                                    }
                                }

                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread76");
                                SkipFileInThread();
                                continue;
                            }
                            // Every folder goes under the date-named top folder, joined with the
                            // server delimiter. A file with no relative path goes into the top
                            // folder itself.
                            if (upperPath.Length > 0)
                            {
                                folderPath = displayName + imapDelimeter + upperPath;
                            }
                            else
                            {
                                folderPath = displayName;
                            }


                            // When CreateIMAPFolder returns 1, the folder is created again under
                            // an "INBOX." prefix. Messages are then appended to that prefixed
                            // path.
                            if (CreateIMAPFolder(folderPath, imapClient) == 1)
                            {
                                folderPath = "INBOX." + folderPath;
                                CreateIMAPFolder(folderPath, imapClient);
                            }

                            MboxrdStorageReader readerObj = null;
                            FileStream inputStream = null;
                            MailMessage message = null;

                            try
                            {
                                inputStream = new FileStream(path, FileMode.Open, FileAccess.Read);
                                readerObj = new MboxrdStorageReader(inputStream, false);
                                iExportedMailCount = 0;
                                iTotalMailCount = 0;

                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread177");
                                if (inputStream != null)
                                {
                                    inputStream.Close();
                                }
                                SkipFileInThread();
                                continue;
                            }

                            try
                            {
                                iFileCountForDispaly++;
                                TotMailCountList.Insert(iFileCount, iTotalMailCount);
                                ExportedStatusList.Insert(iFileCount, "InProgress");
                                TotExportedCountList.Insert(iFileCount, 0);
                                new Thread(GetTotalMailsCount).Start();

                                if (iTotalMailCount <= 0)
                                {
                                    IntermediateProgressValue = 0;
                                }
                                else
                                {
                                    IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                }
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread178");
                                iFileCount = iFileCount + 1;
                                readerObj.Dispose();
                                inputStream.Close();
                                continue;
                            }

                            try
                            {
                                message = readerObj.ReadNextMessage();
                                message.BodyEncoding = Encoding.UTF8;
                            }
                            catch (Exception ex1)
                            {
                                string str = string.Format("{0} exception caught", ex1);
                                Log.WriteErrorLog(" " + str + " in VC.Thread179");
                                iFileCount = iFileCount + 1;
                                readerObj.Dispose();
                                inputStream.Close();
                                continue;
                            }

                            int mailCount = 0;
                            while (message != null)
                            {

                                try
                                {
                                    if ((strProductType.CompareTo("1") == 0) && (iExportedMailCount >= 25))
                                    {
                                        break;
                                    }

                                    if (StopFlag == true)
                                    {
                                        break;
                                    }

                                    // SkipFile ends only the current file. StopFlag, checked just
                                    // above, ends the whole run.
                                    if (SkipFile == true)
                                    {
                                        break;
                                    }

                                    mailCount++;
                                    try
                                    {
                                        bool imapFlag = false;
                                        try
                                        {

                                            // The message is written to memory only to measure its
                                            // EML size. The stream is discarded afterwards.
                                            MemoryStream outputStream1 = new MemoryStream();
                                            message.Save(outputStream1, SaveOptions.DefaultEml);
                                            // 26214400 is 25 × 1024 × 1024 bytes (25 MiB). A
                                            // message whose EML form reaches that size is not
                                            // appended and not counted. A failure while measuring
                                            // also leaves imapFlag false, so that message is
                                            // skipped as well.
                                            if (outputStream1.Length < 26214400)
                                            {
                                                imapFlag = true;
                                            }
                                            try
                                            {
                                                if (outputStream1 != null)
                                                {
                                                    outputStream1.Dispose();
                                                }
                                            }
                                            catch (Exception outx)
                                            {
                                                string str = string.Format("{0} exception caught", outx);
                                                Log.WriteErrorLog(" " + str + " in VC.Thread17901");
                                            }

                                        }
                                        catch (Exception outx)
                                        {
                                            string str = string.Format("{0} exception caught", outx);
                                            Log.WriteErrorLog(" " + str + " in VC.Thread180");
                                        }
                                        // A failed append asks the user each time, so one message
                                        // can be tried many times. The count rises only after
                                        // AppendMessages returns.
                                        while (true)
                                        {
                                            try
                                            {
                                                if (imapFlag == true)
                                                {
                                                    imapClient.AppendMessages(folderPath, message);
                                                    iExportedMailCount += 1;
                                                }
                                                break;
                                            }
                                            catch (Exception ex1)
                                            {
                                                string str = string.Format("{0} exception caught", ex1);
                                                Log.WriteErrorLog(" " + str + " in VC.Thread181");

                                                // 2 means no answer yet. The loop below waits for
                                                // the value to change.
                                                IMAPAppendAlertReturnFlag = 2;
                                                BeginInvokeOnMainThread(() => { IMAPAppendAlert(); });
                                                // The worker waits in an empty loop until the
                                                // alert's handler replaces the 2. The alert is
                                                // posted to the main thread, so this wait relies on
                                                // ThreadRunFunc running on a worker thread. On the
                                                // main thread the alert could never be shown and the
                                                // loop would never end.
                                                do
                                                {

                                                } while (IMAPAppendAlertReturnFlag == 2);
                                                // A reply of 1 drops this message and moves on. Any
                                                // other reply retries the append.
                                                if (IMAPAppendAlertReturnFlag == 1)
                                                {
                                                    break;
                                                }
                                            }
                                        }



                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread182");

                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        continue;
                                    }

                                    TotExportedCountList[iFileCount] = iExportedMailCount;
                                    if (StopFlag == true)
                                    {
                                        break;
                                    }
                                }
                                catch (Exception ex1)
                                {
                                    string str = string.Format("{0} exception caught", ex1);
                                    Log.WriteErrorLog(" " + str + " in VC.Thread183");
                                }

                                bool readFlag = true;
                                int countReadTry = 0;
                                // Same end-of-mailbox handling: up to 12 reads, ending early once
                                // the counted total is reached.
                                while (readFlag)
                                {
                                    try
                                    {
                                        message = readerObj.ReadNextMessage();
                                        message.BodyEncoding = Encoding.UTF8;
                                        readFlag = false;
                                    }
                                    catch (Exception ex1)
                                    {
                                        string str = string.Format("{0} exception caught", ex1);
                                        Log.WriteErrorLog(" " + str + " in VC.Thread183-01");

                                        if ((iTotalMailCount - iExportedMailCount) <= 0)
                                        {
                                            message = null;
                                            readFlag = false;
                                            break;
                                        }
                                        if (countReadTry > 10)
                                        {
                                            readFlag = false;

                                        }
                                        countReadTry++;
                                    }


                                }

                                if (iTotalMailCount != 0)
                                {
                                    IntermediateProgressValue = ProgressValue / iTotalMailCount;
                                }
                                BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateIntermediateProgressBar(); });
                                BeginInvokeOnMainThread(() => { UpdateExportStatus(); });

                            }

                            readerObj.Dispose();
                            inputStream.Close();

                            if (StopFlag == true)
                            {
                                ExportedStatusList[iFileCount] = "Aborted";
                            }
                            else if (SkipFile == true)
                            {
                                ExportedStatusList[iFileCount] = "Aborted";
                            }
                            else
                            {
                                ExportedStatusList[iFileCount] = "Complete";
                            }
                            BeginInvokeOnMainThread(() => { UpdateExportStatus(); });
                            BeginInvokeOnMainThread(() => { UpdateProgressBar(); });
                            iFileCount++;
                            Log.WriteLog("Path : " + path);
                            if (iTotalMailCount == 0)
                            {
                                Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString());
                            }
                            else
                            {
                                Log.WriteLog("Total Messages Converted : " + iExportedMailCount.ToString() + "/" + iTotalMailCount.ToString());
                            }
                            Log.WriteLog("\n");
                        }

                        // For IMAP the log names the account and the date-named top folder instead
                        // of a local path.
                        Log.WriteLog("Destination Path : " + IMAPEmail + " / " + displayName);
                        Log.WriteLog("\n");
                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                        BeginInvokeOnMainThread(() => { UpdateExportStatusOnComplete(); });
                        BeginInvokeOnMainThread(() => { OnExportComplete(); });
                        imapClient.Dispose();
                    }
                    catch (Exception ex1)
                    {
                        string str = string.Format("{0} exception caught", ex1);
                        Log.WriteErrorLog(" " + str + " in VC.Thread185");
                        StopFlag = true;
                        BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                        BeginInvokeOnMainThread(() => { OnExportCompleteInCaseOfError(); });
                    }
                }

                // StopFlag is also set by the error handlers of most branches, so a run that
                // failed logs "aborted".
                if (StopFlag == true)
                {
                    Log.WriteLog("Conversion aborted.");
                }
                else
                {
                    Log.WriteLog("Conversion completed successfully");
                }
                Log.WriteLog("----------------------------------------------");

            }
            catch (Exception ex1)
            {
                BeginInvokeOnMainThread(() => { HideFirstProgressBar(); });
                BeginInvokeOnMainThread(() => { UpdateExportStatusOnComplete(); });
                BeginInvokeOnMainThread(() => { OnExportCompleteInCaseOfError(); });
                string str = string.Format("{0} exception caught", ex1);
                Log.WriteErrorLog(" " + str + " in VC.Thread186");

            }


        }
    }
}
