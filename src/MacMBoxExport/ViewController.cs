/*
 * Runs a tabbed wizard that converts mbox mail files. The first tab collects paths in inputList,
 * and FillDataforTab2 expands folders into individual mbox files in inputListTab2, with RootFolder
 * as a parallel list. Later tabs set saving options and show a per-file status table rebuilt from
 * parallel lists indexed up to iFileCountForDispaly. ViewWillAppear applies the mail library
 * license and calls initFunc to reset controls and state, unless ViewWillDisappear set downButton
 * just before. Work started off the UI thread comes back through BeginInvokeOnMainThread, as in
 * Tab1NextThread.
 */
using System;
using AppKit;
using Foundation;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Aspose.Email.Mapi;
using Aspose.Email.Clients.Imap;
using System.Text;

namespace MacMBoxExport {
    [Register ("ViewController")]
    public partial class ViewController : NSViewController {
        //Initialization
        Tab1TableDataSource Tab1DataSourceObj;
        /// <summary>
        /// FillDataforTab2 builds a new Tab2 source on every call, while initFunc creates the Tab1
        /// and Tab4 sources.
        /// </summary>
        Tab2TableDataSource Tab2DataSourceObj;
        Tab4TableDataSource Tab4DataSourceObj;

        //Global variables
        public List<string> inputList = new List<string>();     //Import page list
        /// <summary>
        /// Folder-derived entries are stored as "D" + path and directly chosen files as "F" + path;
        /// FindFileInInputList2 depends on this one-character prefix.
        /// </summary>
        public List<string> inputListTab2 = new List<string>(); //File choice page list.
        //Tab2 has path as input list. Path added as "F" or "D" followed by path.         
        public List<string> inputListFin = new List<string>();
        /// <summary>
        /// Mail counters for the current export.
        /// </summary>
        int iTotalMailCount;
        int iExportedMailCount;
        /// <summary>
        /// UpdateExportStatus reads TotMailCountList, TotExportedCountList, ExportedStatusList and
        /// inputListFin at the same index, so each needs at least iFileCountForDispaly entries.
        /// </summary>
        public List<int> TotMailCountList = new List<int>();
        public List<int> TotExportedCountList = new List<int>();
        public List<string> ExportedStatusList = new List<string>();
        /// <summary>
        /// Runs parallel to inputListTab2: the folder a file was found under, or "" for a file
        /// chosen on its own.
        /// </summary>
        public List<string> RootFolder = new List<string>();

        /// <summary>
        /// OnExportComplete names and opens this path when the export type is anything other than
        /// 9.
        /// </summary>
        string strDestFilePath;
        /// <summary>
        /// initFunc clears this flag; OnExportComplete reads it to choose between the "aborted" and
        /// "completed" messages.
        /// </summary>
        bool StopFlag;

        /// <summary>
        /// The Tab4 progress bar shows FileProgress plus IntermediateProgress; see
        /// UpdateProgressBar and UpdateIntermediateProgressBar.
        /// </summary>
        double FileProgress, IntermediateProgress;
        double ProgressValue, IntermediateProgressValue;
        int iFileCount;
        /// <summary>
        /// initFunc sets iExportType to 9, the value OnExportComplete treats as IMAP output.
        /// iSelectedCheckBox3Val is the index chosen in the split-size popup.
        /// </summary>
        int iExportType, SelectedNamingCon, iSelectedCheckBox3Val;
        bool bSelectedChcekBox1Val;
        /// <summary>
        /// Split size in bytes, set by PSTSplitSizeCalculation.
        /// </summary>
        long lPSTFileSplitSize;

        /// <summary>
        /// Number of rows drawn in the Tab4 status table.
        /// </summary>
        int iFileCountForDispaly;
        /// <summary>
        /// Read from the config file's "PType:" entry. "2" hides license activation, and "1" adds a
        /// trial notice after an export.
        /// </summary>
        string strProductType;
        //Tab3 vars
        string strDestFilePathTab3;
        string strConfigBasePath;
        string CONFIGFILEPATH;
        string CONFIGFILENAMEWITHPATH;
        string strExpString;
        /// <summary>
        /// Cycles 0 → 1 → 2 → 0 to animate the dots of the "Fetching" text in UpdateExportStatus.
        /// </summary>
        int iProgressFlag;
        bool bSelectedChcekBox2Val;
        /// <summary>
        /// ViewWillDisappear sets this and the next ViewWillAppear consumes it, so the wizard is
        /// not reset when the view comes back.
        /// </summary>
        bool downButton;

        //Tab3 IMAP Vars
        string IMAPEmail, IMAPPass, IMAPHost, IMAPPort;
        /// <summary>
        /// initFunc resets this to null.
        /// </summary>
        ImapClient imapClient;
        int IMAPAppendAlertReturnFlag;
        bool SkipFile;
        int TBInstallFlag;
        string strDestFilePathForDisplay;
        string IMAPDestPath;
        /// <summary>
        /// initFunc sets imapDelimeter to "/" and imapDelimeterNew to "_".
        /// </summary>
        string imapDelimeter;      
        string imapDelimeterNew;

        /// <summary>
        /// Native-handle constructor. All state setup happens in initFunc, not here.
        /// </summary>
        public ViewController (IntPtr handle) : base (handle)
        {
        }

        /// <summary>
        /// Recolors the help button's title red by replacing its title with an attributed copy.
        /// </summary>
        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            try{
                var color=NSColor.Red;
                var coloredtitle=new NSMutableAttributedString(Tab3Box2THelp.Cell.Title);
                // The range covers the whole title, so every character gets the foreground color.
                var range=new NSRange(0,Tab3Box2THelp.Cell.Title.Length);
                coloredtitle.AddAttribute(NSStringAttributeKey.ForegroundColor,color,range);
                Tab3Box2THelp.Cell.AttributedTitle = coloredtitle;
            }catch(Exception ex){
                string errorText = string.Format("{0} exception caught", ex);
                Log.WriteErrorLog(" "+errorText+" in VC.AwakeFromNib func");
            }
        }

        //For MD5.
        public string GetMD5Hash(byte[] byteInput)
        {
            // Returns the 16-byte MD5 digest as 32 uppercase hex characters, or "" if any step
            // throws.
            try {
                MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider ();
                byte[] hashedBytes = md5Hasher.ComputeHash (byteInput);
                StringBuilder sb = new StringBuilder ();
                for (int i = 0; i < hashedBytes.Length; i++) {
                    // "X2" always gives two uppercase digits per byte, so 0x0A becomes "0A", not
                    // "A".
                    sb.Append (hashedBytes [i].ToString ("X2"));
                }
                return sb.ToString ();
            } catch(Exception e){
                 string p = string.Format("{0} exception caught", e);
                 Log.WriteErrorLog(" "+p+" in GetMD5Hash func");
                 return "";
            }
        }

        /// <summary>
        /// If the window's close button is in the On state, the process is killed outright.
        /// Otherwise the view is only hiding, and downButton tells ViewWillAppear not to reset the
        /// wizard.
        /// </summary>
        public override void ViewWillDisappear()
        {
            if (View.Window.StandardWindowButton (NSWindowButton.CloseButton).State == NSCellStateValue.On) {
                Process.GetCurrentProcess().Kill();
            }
            downButton = true;            
        }

        /// <summary>
        /// Applies the mail library license from embedded base64 text. Any failure is swallowed,
        /// and the library keeps whatever license state it had.
        /// </summary>
        void ReadEncodedLicenceRead()
        {
            try{
                byte[] licenceBytes=Convert.FromBase64String("ASPOSE_LICENSE_BASE64_PLACEHOLDER");
                // The decoded bytes are turned into a UTF-8 string and back into bytes before
                // being wrapped in a stream for SetLicense.
                string decodedString = System.Text.Encoding.UTF8.GetString(licenceBytes);
                MemoryStream licStream=new MemoryStream(System.Text.Encoding.UTF8.GetBytes(decodedString));
                var licenceObj=new Aspose.Email.License();
                licenceObj.SetLicense(licStream);
            }catch{} //Ignoring Error if any
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();
            try{
                // The license is applied on every appearance, even when re-initialization is
                // skipped below.
                ReadEncodedLicenceRead();
                // Coming back after ViewWillDisappear, the flag is cleared and initFunc is
                // skipped, so lists, paths and tab position stay as they were.
                if(downButton){
                    downButton=false;
                    return;
                }
                initFunc();
                ProdNameLabelText1.StringValue=Constants.PRODUCTNAMEFORIMAGE1;
                ProdNameLabelText2.StringValue=Constants.PRODUCTNAMEFORIMAGE2;
                // The product type comes from the config file and decides how the rest of this
                // method sets up the window.
                strProductType = ReadEntryFromConfigFile (Constants.CONFIGFILE, "PType:");
                // In both branches SAVING_TYPE ends up at index 0 and selected. Only the branch
                // for other values clears the popup first.
                if(strProductType=="2") {
                    ActLic.Enabled = false;
                    ActLic.Hidden = true;
                    SetWindowTitle (Constants.PRODUCTNAME);
                    PopupExportType.AddItem (Constants.SAVING_TYPE);
                    PopupExportType.SelectItem (0);                                                            
                }
                else {
                    ActLic.Enabled = true;
                    ActLic.Hidden = false;
                    SetWindowTitle (Constants.PRODUCTNAMEDEMO);
                    PopupExportType.RemoveAllItems ();
                    PopupExportType.AddItem (Constants.SAVING_TYPE);
                    PopupExportType.SelectItem (0);
                }
            }catch(Exception q){
                 string q1 = string.Format("{0} exception caught", q);
                 Log.WriteErrorLog(" "+q1+" in ViewWillAppear func");
                 // On any failure the activation button is left visible and enabled.
                 ActLic.Enabled = true;
                 ActLic.Hidden = false;
            }
        }
        
        //Init Function
        public void initFunc()
        {
            // Each group of controls is reset in its own try block, so one failing group is logged
            // under its own tag (init00, init1 … init8) and the later groups still run.
            try{
                //Setting Saving Option
                try {                    
                    Tab3Box1Text.StringValue = "Saving Option";
                    CheckPST1.Hidden = true;
                    CheckPst2.Hidden = true;
                    CheckPST3.Hidden = true;
                    Tab3Box2.Hidden = true;
                    Tab3Box2DestText.Hidden = true;
                    Tab3Box2DestEdit.Hidden = true;
                    Tab3Box2DestBrowseButton.Hidden = true;
                    Tab3Box3.Hidden = true;
                    Tab3Box3C2.Hidden = true;
                    Tab3Box3Text.Hidden = true;
                    Tab3Box4.Hidden = false;
                    Tab3Box4Text.Hidden = false;Tab3Box4EditEmail.Hidden=false;
                    Tab3Box4EditPassword.Hidden=false;Tab3Box4TeaxPass.Hidden=false;Tab3Box4TextEmail.Hidden=false;
                    Tab3Box4TextHost.Hidden=true;Tab3Box4EditHost.Hidden=true;Tab3Box4TextPort.Hidden=true;Tab3Box4EditPort.Hidden=true;
                    // The host and port fields are hidden, so the user enters only email and
                    // password, and host and port default to the Yahoo constants.
                    IMAPEmail="";IMAPPass="";IMAPHost=Constants.YAHOO_HOST;IMAPPort=Constants.YAHOO_PORT;
                } catch (Exception e) {
                    string q = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" "+q+" in init00 func");
                }
                try{
                    imapDelimeterNew = "_";imapDelimeter = "/";
                    Tab3Box2THelp.Hidden = true;
                    Tab3Box2THelp.ToolTip=Constants.TAB3_TB_HELP_TEXT;
                    TBInstallFlag=0;
                    SkipFile=false;
                    imapClient = null;
                    IMAPDestPath = "";
                    // 993 is the standard port for IMAP over TLS.
                    Tab3Box4EditPort.StringValue="993";
                    ComboExportType.Hidden=true;
                }catch (Exception e) {
                    string q = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" "+q+" in init1 func");
                }
                //Saving Data Naming Convention
                try {
                    // The naming popup is filled but left disabled. SelectedNamingCon = 0 below
                    // matches its first item.
                    ComboNameCon.Hidden = true;
                    PopupNameCon.RemoveAllItems ();
                    PopupNameCon.AddItem ("Subject + Date (dd-mm-yyyy)");
                    PopupNameCon.AddItem ("From + Subject + Date (yyyy-mm-dd)");
                    PopupNameCon.AddItem ("From + Subject + Date (dd-mm-yyyy)");
                    PopupNameCon.AddItem ("Date (dd-mm-yyyy) + From + Subject");
                    PopupNameCon.AddItem ("Date (yyyy-mm-dd hh:mm:ss) + From + Subject");
                    PopupNameCon.AddItem ("Date (yyyy-mm-dd-hhmm)");
                    PopupNameCon.AddItem ("From + Date(yyyy-mm-dd-hhmm)");
                    PopupNameCon.AddItem ("Date (mm-dd-yyyy) + Subject + From");
                    PopupNameCon.AddItem ("Date(yyyy-mm-dd) + From + Subject");
                    PopupNameCon.AddItem ("Auto Increment");
                    PopupNameCon.SelectItem (0);
                    PopupNameCon.Enabled = false;
                } catch (Exception e) {
                    string q = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" "+q+" in init2");
                }
                try {//Checkboxes
                    CheckPST1.Enabled = true;
                    CheckPST1.State = NSCellStateValue.Off;
                    CheckPst2.Enabled = true;
                    CheckPst2.State = NSCellStateValue.Off;
                    CheckPST3.Enabled = true;
                } catch(Exception e) {
                    string q = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" "+q+" in init3");
                }
                // The positions of these seven items, 0 to 6, are the cases
                // PSTSplitSizeCalculation maps to byte counts.
                try {//Populating CheckPST3 with values
                    CheckPST3.RemoveAllItems ();
                    CheckPST3.AddItem ("500 MB");
                    CheckPST3.AddItem ("1 GB");
                    CheckPST3.AddItem ("2 GB");
                    CheckPST3.AddItem ("3 GB");
                    CheckPST3.AddItem ("4 GB");
                    CheckPST3.AddItem ("5 GB");
                    CheckPST3.AddItem ("10 GB");
                    CheckPST3.SelectItem (0);
                } catch(Exception e) {
                    string q = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" "+q+" in init4");
                }
                
                //Creating log folder if doesn't exist
                string strlogStorePath="";
                try {
                    // The log folder lives under the Desktop. OnExportComplete later opens
                    // SavingLog.txt from this same folder.
                    strlogStorePath = System.Environment.GetFolderPath (System.Environment.SpecialFolder.Desktop);
                    strlogStorePath += "/TalsaTix/MBOXConverter";
                    if (!Directory.Exists (strlogStorePath)) {
                        Directory.CreateDirectory (strlogStorePath);
                    }
                } catch (Exception e) {
                    string q = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" "+q+" in init5");
                }
                
                //Set Syncfusion licence
                try {
                    // If registering the PDF library license throws, the user is warned that PDF
                    // conversion will not work, and setup goes on.
                    Syncfusion.Licensing.SyncfusionLicenseProvider.RegisterLicense("SYNCFUSION_LICENSE_KEY_PLACEHOLDER");
                } catch (Exception e) {
                    string q = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" "+q+" in init6");
                    NSAlert alert = new NSAlert () { 
                        AlertStyle = NSAlertStyle.Warning, 
                        Icon = NSImage.ImageNamed (NSImageName.Caution), 
                        MessageText = "Couldn't initialize PDF conversion functionality. PDF conversion will not work."
                    };
                    alert.RunModal ();
                }
                try {//Navigation buttons initialization
                    BackButton.Enabled = false;
                    BackButton.Hidden = true;
                    StopButton.Hidden = true;
                    StopFlag = false;
                } catch (Exception e) {
                    string q = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" "+q+" in init7");
                }
                try {//Tab View Initialization
                    // The Tab2 data source is not created here; FillDataforTab2 makes it when
                    // leaving tab 1.
                    Tab1DataSourceObj = new Tab1TableDataSource ();
                    Tab4DataSourceObj = new Tab4TableDataSource ();
                    var objTab1 = TabView.Item (0);
                    TabView.Select (objTab1);
                } catch (Exception e) {
                    string q = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" "+q+" in init8");
                }
                // These lines and the value resets below sit only in the outer try. An exception
                // here skips every remaining reset, including the config paths.
                FirstProgressBar.Hidden = true;
                Tab1BusyCursor.Hidden = true;

                // Value initialization.
                ProgressValue = 0.0;
                FileProgress = 0.0;
                iFileCount = 0;
                // Export type 9 makes OnExportComplete report IMAPDestPath instead of
                // strDestFilePath.
                iExportType = 9;SelectedNamingCon = 0;
                bSelectedChcekBox1Val = true;
                iFileCountForDispaly = 0;
                IntermediateProgressValue = 0.0;
                IntermediateProgress = 0.0;

                //Tab3 Initialization
                DestPathField.StringValue=System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                strDestFilePathTab3=System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                // The config file path is user profile + "/" + product folder + "/" + config file
                // name.
                strConfigBasePath=System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
                CONFIGFILEPATH=strConfigBasePath+"/"+Constants.PRODUCTNAMEDIR;
                CONFIGFILENAMEWITHPATH=CONFIGFILEPATH+"/"+Constants.CONFIGFILE;
                strExpString=" ";
                bSelectedChcekBox2Val=false;
                // Clears any pending skip so the next ViewWillAppear behaves normally.
                downButton=false;
            }catch(Exception q){
                string q1 = string.Format("{0} exception caught", q);
                Log.WriteErrorLog(" "+q1+" in init9");
            }
        }
        
        //Handling ViewDidLoad event used to initialize variables
        public override void ViewDidLoad()
        {
            // Only calls the base implementation and logs any exception. Setup is done in
            // ViewWillAppear.
            try {
             base.ViewDidLoad ();
            }catch(Exception e){
                 string p = string.Format("{0} exception caught", e);
                 Log.WriteErrorLog(" "+p+" in ViewDidLoad func");
            }
        }

        /// <summary>
        /// Errors are logged, for example when the view is not yet attached to a window.
        /// </summary>
        public void SetWindowTitle(string strTitle)
        {
            try {
                View.Window.Title = strTitle;
            } catch(Exception e) {
                 string p = string.Format("{0} exception caught", e);
                 Log.WriteErrorLog(" "+p+" in SetWindowTitle func");
            }
        }
        /// <summary>
        /// Passes straight through to the base property.
        /// </summary>
        public override NSObject RepresentedObject {
            get {
                return base.RepresentedObject;
            }
            set {
                base.RepresentedObject = value;
            }
        }
        
        /// <summary>
        /// Uses a substring match: true if any entry contains fileName, so "b.mbox" matches
        /// "/a/b.mbox". An empty list makes Find return null, so the result is false.
        /// </summary>
        public bool FindFileInInputList(string fileName)
        {
            try {
                bool rtn=true;
                if(inputList.Count==0){
                    rtn=false;
                }
                var obj = inputList.Find (delegate(string obj1) {
                    return obj1.Contains(fileName);
                });

                if(obj==null){
                    rtn= false;
                }
                return rtn;
            } catch(Exception e) {
                string p = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" "+p+" in FindFileInInputList func");
                return false;
            }
        }
        
        /// <summary>
        /// Drops the first character of fileName and looks for an exact "D" + rest, then "F" +
        /// rest. A path already listed under either prefix counts as present. For example,
        /// "D/x/y.mbox" checks "D/x/y.mbox" and then "F/x/y.mbox".
        /// </summary>
        public bool FindFileInInputList2(string fileName)
        {
            try {
                bool rtn=true;
                if(inputListTab2.Count==0){
                    rtn=false;
                }
                // An empty fileName makes Remove throw, and the catch returns false.
                string fileName1 = fileName.Remove(0, 1);
                String strTemp1 = "D";
                strTemp1 += fileName1;
                var obj = inputListTab2.Find (delegate(string objval) {
                    return (objval == strTemp1);
                });
                if(obj==null){
                    //Check for file
                    String strTemp2 = "F";
                    strTemp2 += fileName1;
                    var obj1 = inputListTab2.Find (delegate(string objval) {
                        return (objval == strTemp2);
                    });
                    if(obj1==null){
                        rtn=false;
                    }
                }
                return rtn;
            } catch(Exception e) {
                string p = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" "+p+" in FindFileInInputList2 func");
                return false;
            }
        }
        
        /// <summary>
        /// Exact string match against inputListFin. False on an empty list or no match.
        /// </summary>
        public bool FindFileInInputListFin(string fileName)
        {
            try {
                bool rtn=true;
                if(inputListFin.Count==0){
                    rtn=false;
                }
                var obj = inputListFin.Find (delegate(string obj1) {
                    return (obj1 == fileName);
                });

                if(obj==null){
                    rtn= false;
                }
                return rtn;
            } catch(Exception e) {
                string p = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" "+p+" in FindFileInInputListFin func");
                return false;
            }
        }

        /// <summary>
        /// Queues Tab1NextThreadFunc on the main thread, since it changes UI controls and shows
        /// alerts.
        /// </summary>
        public void Tab1NextThread()
        {
            BeginInvokeOnMainThread (Tab1NextThreadFunc);
        }

        public void Tab1NextThreadFunc()
        {
            try {
                int mret = 0;
                try {
                    // FillDataforTab2 returns 1 after its own caught errors. An exception escaping
                    // it is mapped to 1 here as well.
                    mret = FillDataforTab2 ();
                } catch (Exception e) {
                    mret = 1;Tab1HideBusyCursor ();NextButton.Enabled = true;
                    string q = string.Format("{0} exception caught", e);
                    Log.WriteErrorLog(" "+q+" in NextButtonClick01 func");
                }
                if (mret == 1) {
                    NSAlert alert = new NSAlert () { 
                        AlertStyle = NSAlertStyle.Critical, 
                        Icon = NSImage.ImageNamed (NSImageName.Caution), 
                        MessageText = "Ctitical error in initializing page 2 data." };
                    alert.RunModal ();
                    Tab1HideBusyCursor ();NextButton.Enabled = true;
                    return;
                }
                // When no mbox file is found, the wizard stays on tab 1 and re-enables Next.
                if (inputListTab2.Count == 0) {
                    NSAlert alert = new NSAlert () { 
                        AlertStyle = NSAlertStyle.Informational, 
                        Icon = NSImage.ImageNamed (NSImageName.Caution), 
                        MessageText = "No mbox file found" };
                    alert.RunModal ();
                    Tab1HideBusyCursor ();NextButton.Enabled = true;
                    return;
                }
                // Moves to the second tab and shows Back. Stop stays hidden until export.
                var objTab2 = TabView.Item (1);
                TabView.Select (objTab2);
                BackButton.Enabled = true;BackButton.Hidden=false;StopButton.Enabled = true;
                StopButton.Hidden=true;NextButton.Enabled = true;NextButton.Hidden=false;
                NextButton.Title = "Next";Tab1HideBusyCursor ();NextButton.Enabled = true;
            } catch (Exception e) {
                Tab1HideBusyCursor ();NextButton.Enabled = true;
                string q = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" "+q+" in NextButtonClick02 func");
            }
        }

        /// <summary>
        /// Maps the popup index to bytes. Case 0 is 500 × 1024² = 524,288,000; case 1 is 1024³ =
        /// 1,073,741,824; case 6 is 10 × 1024³ = 10,737,418,240, past int range, hence long. Any
        /// other index leaves the previous value.
        /// </summary>
        public void PSTSplitSizeCalculation()
        {
            try {
                switch (iSelectedCheckBox3Val) {
                case 0:
                    lPSTFileSplitSize = (long)(System.Math.Pow (1024, 2) * 500);
                    break;
                case 1:
                    lPSTFileSplitSize = (long)(System.Math.Pow (1024, 3));
                    break;
                case 2:
                    lPSTFileSplitSize = (long)(System.Math.Pow (1024, 3) * 2);
                    break;
                case 3:
                    lPSTFileSplitSize = (long)(System.Math.Pow (1024, 3) * 3);
                    break;
                case 4:
                    lPSTFileSplitSize = (long)(System.Math.Pow (1024, 3) * 4);
                    break;
                case 5:
                    lPSTFileSplitSize = (long)(System.Math.Pow (1024, 3) * 5);
                    break;
                case 6:
                    lPSTFileSplitSize = (long)(System.Math.Pow (1024, 3) * 10);
                    break;
                default:
                    break;
                }
            } catch(Exception e) {
                 string p = string.Format("{0} exception caught", e);
                 Log.WriteErrorLog(" "+p+" in PSTSplitSizeCalculation func");
                 // If anything throws, the size falls back to the 500 MB value.
                 lPSTFileSplitSize = (long)(System.Math.Pow (1024, 2) * 500);
            }
        }

        /// <summary>
        /// Rebuilds the Tab2 tree and inputListTab2 from inputList and returns 0, or 1 on any
        /// exception. Entries ending in "_D" are folders, scanned recursively; any other entry is a
        /// single file.
        /// </summary>
        public int FillDataforTab2 ()
        {
            try {
                inputListTab2.Clear ();
                RootFolder.Clear ();
                Tab2DataSourceObj = new Tab2TableDataSource ();
                foreach (string obj in inputList) {
                    if (obj.EndsWith ("_D",StringComparison.Ordinal) == true) {

                        int subdirFlag = 0;
                        int pathEndVal = obj.Length;
                        // Strips the two-character "_D" marker, so "/m/Mail_D" becomes "/m/Mail".
                        string strWSubStrip = obj.Remove (pathEndVal - 2);
                        string searchPattern = "*.*";
                        IEnumerable<string> fileList;
                        var objparentDir = new Tab2Table (strWSubStrip);
                        int innerflag = 0;
                        //Check for file
                        fileList = Directory.EnumerateFiles (strWSubStrip, searchPattern, SearchOption.AllDirectories);
                        foreach (string f in fileList) {
                            
                            //Check for File ending with "mbox"
                            if ((f.EndsWith ("mbox", StringComparison.CurrentCultureIgnoreCase) == true)) {
                                if(Path.GetFileName(f) == "mbox"){
                                    subdirFlag=1;
                                }else{
                                    objparentDir.Tab2TableList.Add (new Tab2Table (f));
                                    String strTemp = "D";
                                    strTemp += f;
                                    innerflag=1;
                                    if (FindFileInInputList2 (strTemp) == false) {
                                        inputListTab2.Add (strTemp);
                                        RootFolder.Add (strWSubStrip);
                                    }
                                }
                            }

                        }
                        if(subdirFlag==1){
                            //Add the files with .mbox extension
                            IEnumerable<string> fileList1 = Directory.EnumerateFiles (strWSubStrip, Constants.FILEEXT, SearchOption.AllDirectories);
                            // innerflag is reset here, so after this pass the folder row is added
                            // only if this pass itself finds a file.
                            innerflag=0;
                            foreach (string f1 in fileList1) {
                                objparentDir.Tab2TableList.Add (new Tab2Table (f1));
                                innerflag=1;
                                String strTemp = "D";
                                strTemp += f1;
                                if (FindFileInInputList2 (strTemp) == false) {
                                    inputListTab2.Add (strTemp);
                                    RootFolder.Add (strWSubStrip);
                                }
                            }
                        }
                        // A folder row appears in the table only when innerflag is 1 at this
                        // point.
                        if(innerflag==1){
                            Tab2DataSourceObj.Tab2TableList.Add (objparentDir);
                        }
                    } else {
                        // A directly chosen file becomes a top-level row, is stored with the "F"
                        // prefix, and gets "" in RootFolder.
                        Tab2DataSourceObj.Tab2TableList.Add (new Tab2Table (obj));
                        String strTemp = "F";
                        strTemp += obj;
                        if (FindFileInInputList2 (strTemp) == false) {
                            inputListTab2.Add (strTemp);
                            RootFolder.Add ("");
                        }
                    }
                }
                // A new delegate is made for the fresh data source on every rebuild.
                Tab2Table.DataSource = Tab2DataSourceObj;
                Tab2Table.Delegate = new Tab2TableDelegate (Tab2DataSourceObj);
                return 0;
            } catch(Exception e) {
                 string q = string.Format("{0} exception caught", e);
                 Log.WriteErrorLog(" "+q+" in FillDataforTab2 func");
                 return 1;
            }
        }
        
        /// <summary>
        /// Hides the window's close button; OnExportComplete shows it again through ShowXButton.
        /// </summary>
        public void HideXButton()
        {            
            View.Window.StandardWindowButton (NSWindowButton.CloseButton).Hidden = true;
        }

        public void ShowXButton()
        {            
            View.Window.StandardWindowButton (NSWindowButton.CloseButton).Hidden = false;
        }

        /// <summary>
        /// Rebuilds the status table from the parallel lists. A row with a total of 0 but exported
        /// mails above 0 shows "Fetching" with one to three dots, advancing one step per call
        /// through the shared iProgressFlag.
        /// </summary>
        public void UpdateExportStatus()
        {
            try {
                Tab4DataSourceObj.Tab4TableList.Clear ();
                for (int i = 0; i < iFileCountForDispaly; i++) {
                    string strMailCountToAdd;
                    // When both the total and the exported count are 0, the row shows "0".
                    if (TotMailCountList [i] == 0) {
                        if (TotExportedCountList [i] == 0) {
                            strMailCountToAdd = "0";
                        } else {
                            switch (iProgressFlag) {
                            case 0:
                                strMailCountToAdd = "Fetching.";
                                iProgressFlag=1;
                                break;
                            case 1:
                                strMailCountToAdd = "Fetching..";
                                iProgressFlag=2;
                                break;
                            case 2:
                                strMailCountToAdd = "Fetching...";
                                iProgressFlag=0;
                                break;
                            default:
                                strMailCountToAdd = "0";
                                break;
                            }
                        }
                    } else {
                        strMailCountToAdd = TotMailCountList [i].ToString ();
                    }

                    Tab4DataSourceObj.Tab4TableList.Add (new Tab4Table (inputListFin [i], strMailCountToAdd, TotExportedCountList [i].ToString (), ExportedStatusList [i]));
                }

                Tab4Table.DataSource = Tab4DataSourceObj;
                Tab4Table.Delegate = new Tab4TableDelegate (Tab4DataSourceObj);
                Tab4Table.ReloadData ();
                // Scrolls so the newest row is visible. With no rows the index is -1.
                Tab4Table.ScrollRowToVisible (iFileCountForDispaly - 1);
                
                // The file counter shows iFileCount, not the number of rows.
                Tab4FileCount.DoubleValue = iFileCount;
            } catch(Exception e) {
                string q = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" "+q+" in UpdateExportStatus func");
            }
        }

        /// <summary>
        /// Final table rebuild with no animation. A row with an unknown total (0) but mails
        /// exported above 0 shows "..." instead of a number.
        /// </summary>
        public void UpdateExportStatusOnComplete()
        {
            try {
                Tab4DataSourceObj.Tab4TableList.Clear ();
                for (int i = 0; i < iFileCountForDispaly; i++) {
                    string strMailCountToAdd;
                    strMailCountToAdd= TotMailCountList [i].ToString ();
                    if (TotMailCountList [i] == 0) {
                        if (TotExportedCountList [i] != 0) {
                            strMailCountToAdd = "...";
                        }
                    }

                    Tab4DataSourceObj.Tab4TableList.Add (new Tab4Table (inputListFin [i], strMailCountToAdd, TotExportedCountList [i].ToString (), ExportedStatusList [i]));
                }

                Tab4Table.DataSource = Tab4DataSourceObj;
                Tab4Table.Delegate = new Tab4TableDelegate (Tab4DataSourceObj);
                Tab4Table.ReloadData ();

                Tab4FileCount.DoubleValue = iFileCount;
            } catch(Exception e) {
                string q = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" "+q+" in UpdateExportStatusOnComplete func");
            }
        }
        
        public void UpdateProgressBar()
        {
            try {
                // For example, ProgressValue 25 with 2 files gives 50.
                FileProgress = ProgressValue * iFileCountForDispaly;
                Tab4ProgressBar.DoubleValue = FileProgress;
            } catch(Exception e) {
                string q = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" "+q+" in UpdateProgressBar func");
            }
        }

        /// <summary>
        /// Adds one step to IntermediateProgress and shows its sum with FileProgress. This method
        /// only adds to IntermediateProgress; nothing here resets it.
        /// </summary>
        public void UpdateIntermediateProgressBar()
        {
            try {
                IntermediateProgress += IntermediateProgressValue;
                Tab4ProgressBar.DoubleValue = FileProgress+IntermediateProgress;
            } catch(Exception e) {
                string q = string.Format("{0} exception caught", e);
                Log.WriteErrorLog(" "+q+" in UpdateIntermediateProgressBar func");
            }
        }
        
        /// <summary>
        /// Shows the text last stored in strExpString, which initFunc sets to " ", as a critical
        /// modal alert.
        /// </summary>
        public void OnExceptionRaisedInThread()
        {
            NSAlert alert = new NSAlert () { 
                AlertStyle = NSAlertStyle.Critical, 
                Icon = NSImage.ImageNamed (NSImageName.Caution), 
                MessageText = strExpString
            };
            alert.RunModal ();
        }
        
        /// <summary>
        /// Restores the close button, sets the bar to 100, and reports the destination. If the user
        /// chooses "Ok", it opens the saving log, and for non-IMAP exports it also opens the
        /// destination folder.
        /// </summary>
        public void OnExportComplete()
        {
            try {
                ShowXButton ();
                BackButton.Enabled = true;StopButton.Title = "Show Report";
                Tab4ProgressBar.DoubleValue = 100;
                NSAlert alert;
                string strTemp="";
                // Export type 9 reports the IMAP destination; any other type reports the file
                // destination.
                if(iExportType==9) {
                    strTemp=IMAPDestPath;
                }
                else {
                    strTemp=strDestFilePath;
                }
                if (StopFlag == true) {
                    alert = new NSAlert () { 
                        AlertStyle = NSAlertStyle.Informational, 
                        InformativeText = "MBox file conversion aborted. Please check destination folder "+strTemp, 
                        Icon = NSImage.ImageNamed (NSImageName.Caution), 
                        MessageText = "Conversion Aborted"
                    };

                }
                else {
                    alert = new NSAlert () { 
                        AlertStyle = NSAlertStyle.Informational, 
                        InformativeText = "MBox file conversion completed successfully. Please check destination folder "+strTemp,
                        Icon = NSImage.ImageNamed (NSImageName.InfoFreestanding), 
                        MessageText = "Conversion Complete"
                    };
                }
                alert.AddButton("Ok");
                alert.AddButton("Cancel");
                // RunModal returns which button was pressed; the first added button, "Ok", maps to
                // NSAlertButtonReturn.First.
                var iRtnVal=alert.RunModal();
                // For product type "1", the trial notice always follows the result alert,
                // whichever button was pressed.
                if(strProductType=="1") {
                    alert = new NSAlert () { 
                        AlertStyle = NSAlertStyle.Informational, 
                        InformativeText = "This will convert first 25 mails in trial edition. Purchase licensed edition for converting all data.",
                        Icon = NSImage.ImageNamed (NSImageName.InfoFreestanding), 
                        MessageText = "Trial version"
                    };
                    alert.RunModal ();
                }
                if(iRtnVal==(int)NSAlertButtonReturn.First){
                    // Opens SavingLog.txt from the Desktop log folder made in initFunc, using the
                    // shell so the default app handles it.
                    Process.Start(new ProcessStartInfo(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop)+"/TalsaTix/MBOXConverter/SavingLog.txt") { UseShellExecute = true });
                }
                if(iExportType!=9) {
                    // For non-IMAP exports, the destination path opens whichever button was
                    // pressed.
                    Process.Start(strDestFilePath);                
                }
            } catch(Exception e) {
                 string q = string.Format("{0} exception caught", e);
                 Log.WriteErrorLog(" "+q+" in OnExportComplete func");
            }
        }
    }
}
