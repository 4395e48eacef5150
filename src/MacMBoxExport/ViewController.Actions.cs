/*
 * Handles the buttons and the export-type popup of a four-tab wizard. The wizard collects mbox
 * files and folders, lets the user tick which ones to use, gathers export settings and starts the
 * export. Next and Back read TabView.Selected and move one tab at a time, resetting button
 * visibility and titles at each step. Tab1 keeps inputList and Tab1DataSourceObj.Tab1TableList in
 * step, the Tab2 Next builds inputListFin from ticked rows, and the Tab3 Next copies settings into
 * fields, clears StopFlag and starts ThreadRunFunc on a new thread. StopButtonClick either sets
 * StopFlag or opens the report, depending on the Stop button's title.
 */
using System;
using AppKit;
using Foundation;
using System.IO;
using System.Threading;
using System.Diagnostics;

namespace MacMBoxExport
{
    public partial class ViewController : NSViewController
    {
        #region Desclaration

		/// <summary>
		/// Outlets wired from the interface file; TabView is the control every navigation handler
		/// compares against Tab1 to Tab4.
		/// </summary>
		[Outlet]
		NSTableColumn Tab4TableColumn3 { get; set; }
		[Outlet]
		NSTableColumn Tab4TableColumn4 { get; set; }
		[Outlet]
		NSTabView TabView { get; set; }
        #endregion

		#region Methods
		//About button click
		[Action("AboutUsButtonClick:")]
		private void AboutUsButtonClick(NSObject sender)
        {
        }
        //Back button click
        [Action("BackButtonClick:")]
        private void BackButtonClick(NSObject sender)
        {
            // Back is split into one try block per tab, each with its own log tag (01, 02, 03), so
            // the error log shows which step failed; a block that acts returns so later blocks do
            // not act on the tab it has just selected.
            try
            {
                if (TabView.Selected == Tab2)
                {
                    // Going back to the first tab hides Back entirely, since there is no earlier
                    // tab, and Next gets back its plain title.
                    var item = TabView.Item(0);
                    TabView.Select(item);

                    BackButton.Enabled = false;
                    BackButton.Hidden = true;

                    StopButton.Hidden = true;

                    NextButton.Enabled = true;
                    NextButton.Hidden = false;
                    NextButton.Title = "Next";
                    return;
                }
            }
            catch (Exception Err)
            {
                // The alert and log carry the full exception text, including the stack trace,
                // because {0} formats the exception through ToString.
                string message = string.Format("{0} exception caught", Err);
                Log.WriteErrorLog(" "+message+" in BackButtonClick01 func");
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = message
                };
                alert.RunModal();
                return;
            }

            try
            {
                if (TabView.Selected == Tab3)
                {
                    // Back from Tab3 selects index 1 and leaves Back visible and enabled, so the
                    // user can step back once more.
                    var item = TabView.Item(1);
                    TabView.Select(item);
                    BackButton.Enabled = true;
                    BackButton.Hidden = false;

                    StopButton.Hidden = true;

                    NextButton.Enabled = true;
                    NextButton.Hidden = false;
                    NextButton.Title = "Next";
                    return;
                }
            }
            catch (Exception Err)
            {
                string message = string.Format("{0} exception caught", Err);
                Log.WriteErrorLog(" "+message+" in BackButtonClick02 func");
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = message
                };
                alert.RunModal();
                return;
            }

            try
            {
                if (TabView.Selected == Tab4)
                {
                    // Back from Tab4 selects index 2, where Next acts as the start button, so its
                    // title is set to Export again.
                    var item =  TabView.Item(2);
                    TabView.Select(item);

                    NextButton.Title = "Export";
                    BackButton.Enabled = true;
                    BackButton.Hidden = false;
                    StopButton.Hidden = true;
                    // Restoring the title matters because StopButtonClick chooses between
                    // confirming a stop and opening the report by comparing this title.
                    StopButton.Title = "Stop";
                    NextButton.Enabled = true;
                    NextButton.Hidden = false;
                }
            }
            catch (Exception Err)
            {
                string message = string.Format("{0} exception caught", Err);
                Log.WriteErrorLog(" "+message+" in BackButtonClick03 func");
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = message
                };
                alert.RunModal();
            }
        }
        //BrowseButton click
        [Action("BrowseButtonClick:")]
        private void BrowseButtonClick(NSObject sender)
        {
            try
            {
                // Single-choice, folders-only panel for choosing the export destination.
                var dlg = NSOpenPanel.OpenPanel;
                dlg.CanChooseFiles = false;
                dlg.AllowsMultipleSelection = false;
                dlg.CanChooseDirectories = true;
                // RunModal returns 1 when the user confirms; cancelling leaves the current
                // destination as it was.
                if (dlg.RunModal() == 1)
                {
                    var Path = dlg.Url.Path;
                    DestPathField.StringValue = Path;
                    // strDestFilePathTab3 is the base folder to which the Tab3 Next appends a
                    // per-run subfolder; the text field only displays it.
                    strDestFilePathTab3 = Path;
                }
            }
            catch (Exception err)
            {
                string message = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" "+message+" in BrowseButtonClick func");
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = ("Error003: Error occured during destination folder selection. " + message + " Desktop has been set as a destination folder."),
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };
                alert.RunModal();
                // On any failure the destination falls back to the Desktop in both the field and
                // the path variable, so the two keep the same value.
                DestPathField.StringValue = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            }
        }
        //Buy button click
        [Action("BuyButtonClick:")]
        private void BuyButtonClick(NSObject sender)
        {
            try
            {
                // UseShellExecute hands the URL to the system's default handler; a failure here is
                // only logged, with no alert to the user.
                Process.Start(new ProcessStartInfo(Constants.BUYURL) { UseShellExecute = true });
            }
            catch (Exception err)
            {
                string message = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" "+message+" in BuyBottonClick func");
            }
        }
        //Help button click
        [Action("HelpButtonClick:")]
        private void HelpButtonClick(NSObject sender)
        {
            try
            {
                // Same pattern as the Buy button: open through the shell and log any failure
                // silently.
                Process.Start(new ProcessStartInfo(Constants.HELPURL) { UseShellExecute = true });
            }
            catch (Exception err)
            {
                string message = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" "+message+" in HelpButtonClick func");
            }
        }
        //Next button click
        [Action("NextButtonClick:")]
        private void NextButtonClick(NSObject sender)
        {
            // ItemSelected becomes true only when the Tab2 pass adds at least one path that was
            // not already in inputListFin.
            bool ItemSelected = false;
            try
            {
                // Each tab has its own try block and returns once it acts, so one click of Next
                // advances exactly one step.
                if (TabView.Selected == Tab1) //Next Pressed
                {
                    Tab1ShowBusyCursor();
                    // An empty Tab1 list stops here with an alert, and the busy cursor is hidden
                    // again so it does not stay busy after a refused click.
                    if (Tab1DataSourceObj.Tab1TableList.Count == 0)
                    {
                        var alert = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            MessageText = "You have not selected any files or folders.",
                            Icon = NSImage.ImageNamed(NSImageName.Caution)
                        };
                        alert.RunModal();
                        Tab1HideBusyCursor();
                        return;
                    }

                    // Next is disabled before the thread starts so a second click cannot launch
                    // another Tab1NextThread; this handler returns without waiting for that
                    // thread.
                    NextButton.Enabled = false;
                    Thread t = new Thread(new ThreadStart(Tab1NextThread));
                    t.Start();
                    return;
                }
            }
            catch (Exception err)
            {
                // On failure the cursor and Next are restored, undoing what the Tab1 branch set up
                // before the exception.
                Tab1HideBusyCursor();
                NextButton.Enabled = true;
                string message = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" "+message+" in NextButtonClick01 func");
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = message
                };
                alert.RunModal();
                return;
            }

            try
            {
                if (TabView.Selected == Tab2) //Next Pressed
                {
                    // inputListFin is rebuilt from scratch on every Next from Tab2, so unticking a
                    // row and pressing Next again drops it.
                    inputListFin.Clear();

                    foreach (Tab2Table Tab2RootEntry in Tab2DataSourceObj.Tab2TableList)
                    {
                        // Group rows contribute only their ticked children, and the group row's
                        // own State is not read; a group with A ticked and B unticked adds just A.
                        if (Tab2RootEntry.IsItemGroup)
                        {
                            foreach (Tab2Table Tab2Entry in Tab2RootEntry.Tab2TableList)
                            {
                                if (Tab2Entry.State)
                                {
                                    String files = Tab2Entry.Files;
                                    // FindFileInInputListFin keeps duplicates out, so a path that
                                    // is ticked in two places is added once.
                                    if (!FindFileInInputListFin(files))
                                    {
                                        inputListFin.Add(files);
                                        ItemSelected = true;
                                    }
                                }
                            }
                            continue;
                        }
                        else
                        {
                            if (Tab2RootEntry.State && !FindFileInInputListFin(Tab2RootEntry.Files))
                            {
                                inputListFin.Add(Tab2RootEntry.Files);
                                ItemSelected = true;
                            }
                        }
                    }

                    // Because the list was just cleared, no new addition means no row was ticked;
                    // the user stays on Tab2.
                    if (!ItemSelected)
                    {
                        var alert = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            MessageText = "You have not selected any files or folders."
                        };
                        alert.RunModal();
                        return;
                    }
                    // The return after this switch keeps the next block from testing the tab just
                    // selected, which would start the export in the same click if that tab is
                    // Tab3.
                    var item = TabView.Item(2);
                    TabView.Select(item);

                    BackButton.Enabled = true;
                    BackButton.Hidden = false;
                    StopButton.Hidden = true;

                    NextButton.Enabled = true;
                    NextButton.Hidden = false;
                    NextButton.Title = "Export";
                    return;
                }
            }
            catch (Exception err)
            {
                string message = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" "+message+" in NextButtonClick02 func");
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = message
                };
                alert.RunModal();
                return;
            }

            try
            {
                if (TabView.Selected == Tab3) //Next Pressed
                {
                    // The Tab4 result table is emptied and rebound before the input checks, so it
                    // is already cleared even when a check below refuses to go on.
                    Tab4DataSourceObj.Tab4TableList.Clear();

                    this.Tab4Table.DataSource = Tab4DataSourceObj;
                    this.Tab4Table.Delegate = new Tab4TableDelegate(Tab4DataSourceObj);
                    this.Tab4Table.ReloadData();

                    // An empty email or password stops here with an alert, and the wizard stays on
                    // Tab3.
                    if (Tab3Box4EditEmail.StringValue.Length == 0)
                    {
                        var alert = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            MessageText = "You have not entered IMAP email address."
                        };
                        alert.RunModal();
                        return;
                    }

                    if (Tab3Box4EditPassword.StringValue.Length == 0)
                    {
                        var alert = new NSAlert()
                        {
                            AlertStyle = NSAlertStyle.Warning,
                            Icon = NSImage.ImageNamed(NSImageName.Caution),
                            MessageText = "You have not entered IMAP password."
                        };
                        alert.RunModal();
                        return;
                    }

                    IMAPEmail = Tab3Box4EditEmail.StringValue.Trim();
                    // Text with no @ has Constants.YAHOO_ID appended; text that already contains @
                    // is kept as typed apart from the trim.
                    if (IMAPEmail.LastIndexOf("@") == -1)
                    {
                        IMAPEmail = IMAPEmail + Constants.YAHOO_ID;
                    }
                    IMAPPass = Tab3Box4EditPassword.StringValue.Trim();

                    var item = TabView.Item(3);
                    TabView.Select(item);

                    FirstProgressBar.Hidden = false;
                    FirstProgressBar.StartAnimation(this);

                    // On Tab4, Back stays visible but disabled, and Stop is the only active button
                    // while the worker runs.
                    BackButton.Enabled = false;
                    BackButton.Hidden = false;

                    StopButton.Hidden = false;
                    StopButton.Enabled = true;

                    NextButton.Enabled = false;
                    NextButton.Hidden = true;


                    // Counters and progress bars are zeroed so a second export does not start from
                    // the previous run's values.
                    iFileCount = 0;
                    Tab4ProgressBar.DoubleValue = 0;
                    Tab4FileCount.DoubleValue = 0;
                    FileProgress = 0;
                    IntermediateProgress = 0;
                    // Integer division gives each input's share of 100: 3 files give 33 each, 4
                    // give 25, and more than 100 files give 0. inputListFin holds at least one
                    // entry once the Tab2 Next has passed its check.
                    ProgressValue = 100 / inputListFin.Count;
                    // Checkbox and popup choices are copied into plain fields here, which fixes
                    // the options as they were when Export was pressed.
                    if (CheckPST1.State == NSCellStateValue.On)
                    {
                        bSelectedChcekBox1Val = true;
                    }
                    else
                    {
                        bSelectedChcekBox1Val = false;
                    }
                    if (CheckPst2.State == NSCellStateValue.On)
                    {
                        bSelectedChcekBox2Val = true;
                    }
                    else
                    {
                        bSelectedChcekBox2Val = false;
                    }
                    SelectedNamingCon = (int)PopupNameCon.IndexOfSelectedItem;
                    iSelectedCheckBox3Val = (int)CheckPST3.IndexOfSelectedItem;

                    PSTSplitSizeCalculation();

                    // StopFlag is cleared before the worker starts, because StopButtonClick sets
                    // it on a confirmed stop and a stop from an earlier run would otherwise carry
                    // over.
                    StopFlag = false;
                    //Create output directory now
                    DateTime currentTime = DateTime.Now;
                    // One entry from the current culture's list of date-time formats names a new
                    // subfolder for each run under the chosen destination.
                    var StrTime = currentTime.GetDateTimeFormats()[15];
                    strDestFilePath = strDestFilePathTab3 + "/" + StrTime;
                    // Two export types get no subfolder created, though strDestFilePath still
                    // holds the combined path for them.
                    if (PopupExportType.SelectedItem.Title != "IMAP" && PopupExportType.SelectedItem.Title != "Thunderbird")
                    {
                        try
                        {
                            Directory.CreateDirectory(strDestFilePath);
                        }
                        catch
                        {
                            // If the subfolder cannot be created, output goes straight into the
                            // chosen folder instead.
                            strDestFilePath = strDestFilePathTab3;
                        }
                    }

                    HideXButton();

                    // ThreadRunFunc runs on its own thread, so the UI, including the Stop button,
                    // keeps responding during the export.
                    Thread t = new Thread(new ThreadStart(ThreadRunFunc));
                    t.Start();
                }
            }
            catch (Exception err)
            {
                // Hides the progress bar, which may already be animating if the failure came after
                // the tab switch.
                HideFirstProgressBar();
                string message = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" "+message+" in NextButtonClick03 func");
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = message
                };
                alert.RunModal();
            }
        }
        //Popup menu Click
        [Action("PopupExportTypeClick:")]
        private void PopupExportTypeClick(NSObject sender)
        {
            try
            {
                // Constants.SAVING_TYPE shows the account fields (email, password, host, port) and
                // hides the destination and option boxes; the destination path is not touched in
                // this branch.
                if (PopupExportType.SelectedItem.Title == Constants.SAVING_TYPE)
                {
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
                    Tab3Box4Text.Hidden = false;
                    Tab3Box4EditEmail.Hidden = false;
                    Tab3Box4EditPassword.Hidden = false;
                    Tab3Box4TeaxPass.Hidden = false;
                    Tab3Box4TextEmail.Hidden = false;
                    Tab3Box4TextHost.Hidden = false;
                    Tab3Box4EditHost.Hidden = false;
                    Tab3Box4TextPort.Hidden = false;
                    Tab3Box4EditPort.Hidden = false;
                }
                else
                {
                    Tab3Box2.Hidden = false;
                    Tab3Box2DestText.Hidden = false;
                    Tab3Box2DestEdit.Hidden = false;
                    Tab3Box2DestBrowseButton.Hidden = false;

                    Tab3Box3.Hidden = false;
                    Tab3Box3C2.Hidden = false;
                    Tab3Box3Text.Hidden = false;

                    // For every other type the three options are shown but disabled, and the
                    // branches below enable only what each type uses: the three options for PST,
                    // and the naming popup for types not matched by name.
                    CheckPST1.Hidden = false;
                    CheckPst2.Hidden = false;
                    CheckPST3.Hidden = false;
                    CheckPST1.Enabled = false;
                    CheckPst2.Enabled = false;
                    CheckPST3.Enabled = false;

                    Tab3Box4.Hidden = true;
                    Tab3Box4EditEmail.Hidden = true;
                    Tab3Box4EditPassword.Hidden = true;
                    Tab3Box4TeaxPass.Hidden = true;
                    Tab3Box4TextEmail.Hidden = true;
                    Tab3Box4Text.Hidden = true;
                    Tab3Box4TextHost.Hidden = true;
                    Tab3Box4EditHost.Hidden = true;
                    Tab3Box4TextPort.Hidden = true;
                    Tab3Box4EditPort.Hidden = true;

                    if (PopupExportType.SelectedItem.Title == "PST")
                    {
                        CheckPST1.Enabled = true;
                        CheckPst2.Enabled = true;
                        CheckPST3.Enabled = true;
                        PopupNameCon.Enabled = false;
                    }
                    else if (PopupExportType.SelectedItem.Title == "CSV")
                    {
                        PopupNameCon.Enabled = false;
                    }
                    else if (PopupExportType.SelectedItem.Title == "Thunderbird")
                    {
                        PopupNameCon.Enabled = false;
                    }
                    else if (PopupExportType.SelectedItem.Title == "IMAP")
                    {
                        // IMAP, handled inside this else branch, swaps back to the account fields
                        // as the SAVING_TYPE branch does and leaves PopupNameCon in whatever state
                        // it had.
                        Tab3Box2.Hidden = true;
                        Tab3Box2DestText.Hidden = true;
                        Tab3Box2DestEdit.Hidden = true;
                        Tab3Box2DestBrowseButton.Hidden = true;

                        Tab3Box3.Hidden = true;
                        Tab3Box3C2.Hidden = true;
                        Tab3Box3Text.Hidden = true;

                        Tab3Box4.Hidden = false;
                        Tab3Box4Text.Hidden = false;
                        Tab3Box4EditEmail.Hidden = false;
                        Tab3Box4EditPassword.Hidden = false;
                        Tab3Box4TeaxPass.Hidden = false;
                        Tab3Box4TextEmail.Hidden = false;
                        Tab3Box4TextHost.Hidden = false;
                        Tab3Box4EditHost.Hidden = false;
                        Tab3Box4TextPort.Hidden = false;
                        Tab3Box4EditPort.Hidden = false;
                    }
                    else
                    {
                        PopupNameCon.Enabled = true;
                    }

                    // Destination handling runs after the visibility changes. One type takes its
                    // path from FindThunderbirdPath, and every other type in this branch resets
                    // the path to the Desktop, replacing any folder picked with Browse.
                    if (PopupExportType.SelectedItem.Title == "Thunderbird")
                    {
                        var tThunderbirdPath = FindThunderbirdPath();
                        // FindThunderbirdPath reports failure with the string Not Found rather
                        // than with null.
                        if (tThunderbirdPath != "Not Found")
                        {
                            strDestFilePathTab3 = tThunderbirdPath;
                            DestPathField.StringValue = tThunderbirdPath;
                            Tab3Box2THelp.Hidden = true;
                        }
                        else
                        {
                            // When nothing is found, the destination field is cleared, the help
                            // text is shown and an alert explains what to do.
                            TBInstallFlag = 1; //Set flag to alert showing to user
                            DestPathField.StringValue = "";
                            Tab3Box2THelp.Hidden = false;
                            new NSAlert
                            {
                                AlertStyle = NSAlertStyle.Warning,
                                Icon = NSImage.ImageNamed(NSImageName.Caution),
                                MessageText = Constants.TAB3_TB_HELP_TEXT
                            }.RunModal();
                        }
                    }
                    else
                    {
                        Tab3Box2THelp.Hidden = true;
                        strDestFilePathTab3 = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                        DestPathField.StringValue = strDestFilePathTab3;
                    }
                }
            }
            catch (Exception err)
            {
                string message = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" "+message+" in PopupExportTypeClick func");
            }
        }
        //Stop button click
        [Action("StopButtonClick:")]
        private void StopButtonClick(NSObject sender)
        {
            try
            {
                // The Stop button has two roles chosen by its title: Stop asks for confirmation,
                // and Show Report opens the saving log.
                if (StopButton.Title == "Stop")
                {
                    var alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Informational,
                        MessageText = "Aborted",
                        Icon = NSImage.ImageNamed(NSImageName.Caution),
                        InformativeText = "Are you sure, you want to stop ?"
                    };
                    alert.AddButton("Ok");
                    alert.AddButton("Cancel");
                    // Ok was added first, so only that button returns NSAlertButtonReturn.First
                    // and sets StopFlag; Cancel leaves StopFlag as it was.
                    var value = (int)(alert.RunModal());
                    if (value == (int)NSAlertButtonReturn.First)
                    {
                        // Nothing is interrupted here; the handler only raises StopFlag.
                        StopFlag = true;
                    }
                }
                else if (StopButton.Title == "Show Report")
                {
                    // The log path is fixed under the Desktop and is opened with the default
                    // application through shell execute.
                    Process.Start(new ProcessStartInfo(Environment.GetFolderPath(Environment.SpecialFolder.Desktop) + "/TalsaTix/MBOXConverter/SavingLog.txt") { UseShellExecute = true });
                }
            }
            catch (Exception err)
            {
                string message = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" "+message+" in StopButtonClick func");
            }
        }
        //Support button click
        [Action("SuportBottonClick:")]
        private void SuportBottonClick(NSObject sender)
        {
            try
            {
                Process.Start(new ProcessStartInfo(Constants.SUPPORTURL) { UseShellExecute = true });
            }
            catch (Exception err)
            {
                string message = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" "+message+" in SuportBottonClick func");
            }
        }
        //Tab1 Add Files button click
        [Action("Tab1AddFilesClick:")]
        private void Tab1AddFilesClick(NSObject sender)
        {
            try
            {
                // Multi-select panel limited to files.
                var dlg = NSOpenPanel.OpenPanel;
                dlg.CanChooseFiles = true;
                dlg.AllowsMultipleSelection = true;
                dlg.CanChooseDirectories = false;

                if (dlg.RunModal() == 1)
                {
                    foreach (var Url in dlg.Urls)
                    {
                        var Path = Url.Path;
                        FileInfo fileInfo = new FileInfo(Path);
                        // A file is kept when its name contains mbox in any case and at any
                        // position, such as Inbox.MBOX or mbox-backup, and its path is not already
                        // in inputList.
                        if (fileInfo.Name.IndexOf("mbox", StringComparison.CurrentCultureIgnoreCase)!=-1 && !FindFileInInputList(Path))
                        {
                            // inputList and Tab1TableList are appended together so the same index
                            // refers to the same item in both, which Tab1RemoveClick depends on.
                            inputList.Add(Path);
                            Tab1DataSourceObj.Tab1TableList.Add(new Tab1Table(Path));
                        }
                    }
                    // A new delegate is created on each reload, wrapping the same data source
                    // object.
                    this.Tab1Table.DataSource = Tab1DataSourceObj;
                    this.Tab1Table.Delegate = new Tab1TableDelegate(Tab1DataSourceObj);
                    this.Tab1Table.ReloadData();
                }
            }
            catch (NullReferenceException err)
            {
                string message = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" "+message+" in Tab1AddFilesClick01 func");
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = message
                };
                alert.RunModal();
            }
            catch (ArgumentNullException err)
            {
                string message = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" "+message+" in Tab1AddFilesClick02 func");
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = message
                };
                alert.RunModal();
            }
            catch (Exception err)
            {
                string message = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" "+message+" in Tab1AddFilesClick03 func");
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    Icon = NSImage.ImageNamed(NSImageName.Caution),
                    MessageText = message
                };
                alert.RunModal();
            }
        }
        //Tab1 Add Folder button click
        [Action("Tab1AddFolderClick:")]
        private void Tab1AddFolderClick(NSObject sender)
        {
            try
            {
                var dlg = NSOpenPanel.OpenPanel;
                dlg.CanChooseFiles = false;
                dlg.AllowsMultipleSelection = true;
                dlg.CanChooseDirectories = true;

                if (dlg.RunModal() == 1)
                {
                    foreach (var Url in dlg.Urls)
                    {
                        var Path = Url.Path;
                        var PathTmp = Path;
                        // Folders are stored in inputList with _D appended, while the table shows
                        // the plain path; /Mail/Archive is stored as /Mail/Archive_D, and the
                        // duplicate check uses that form, so picking the same folder twice adds it
                        // once.
                        Path += "_D";
                        if (!FindFileInInputList(Path))
                        {
                            inputList.Add(Path);
                            Tab1DataSourceObj.Tab1TableList.Add(new Tab1Table(PathTmp));
                        }
                    }
                    this.Tab1Table.DataSource = Tab1DataSourceObj;
                    this.Tab1Table.Delegate = new Tab1TableDelegate(Tab1DataSourceObj);
                    this.Tab1Table.ReloadData();
                }
            }
            catch (NullReferenceException err)
            {
                string message = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" "+message+" in Tab1AddFolderClick01 func");
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = message,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };
                alert.RunModal();
            }
            catch (ArgumentNullException err)
            {
                string message = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" "+message+" in Tab1AddFolderClick02 func");
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = message,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };
                alert.RunModal();
            }
            catch (Exception err)
            {
                string message = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" "+message+" in Tab1AddFolderClick03 func");
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = message,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };
                alert.RunModal();
            }
        }
        //Tab1 RemoveAll button click
        [Action("Tab1RemoveAllClick:")]
        private void Tab1RemoveAllClick(NSObject sender)
        {
            try
            {
                // Both lists are cleared together so they stay aligned by index.
                Tab1DataSourceObj.Tab1TableList.Clear();
                this.Tab1Table.DataSource = Tab1DataSourceObj;
                this.Tab1Table.Delegate = new Tab1TableDelegate(Tab1DataSourceObj);
                this.Tab1Table.ReloadData();
                inputList.Clear();
            }
            catch (Exception err)
            {
                string message = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" "+message+" in Tab1RemoveAllClick func");
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = message,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };
                alert.RunModal();
            }
        }
        //Tab1 Remove button click
        [Action("Tab1RemoveClick:")]
        private void Tab1RemoveClick(NSObject sender)
        {
            try
            {
                var SelectedRows = this.Tab1Table.SelectedRows;
                // If no row is selected, the handler shows an alert and changes nothing.
                if (SelectedRows.Count == 0)
                {
                    var alert = new NSAlert()
                    {
                        AlertStyle = NSAlertStyle.Warning,
                        MessageText = "You have not selected any files or folders.",
                        Icon = NSImage.ImageNamed(NSImageName.Caution)
                    };
                    alert.RunModal();
                    return;
                }
                int count = 0;
                // SelectedRows enumerates in ascending order, so each earlier removal shifts later
                // rows down by one, and subtracting count corrects for that. With rows 2 and 5
                // selected, index 2 is removed first, then index 5 - 1 = 4.
                foreach (nint row in SelectedRows)
                {
                    inputList.RemoveAt((int)row - count);
                    Tab1DataSourceObj.Tab1TableList.RemoveAt((int)row - count);
                    count++;
                }
                this.Tab1Table.DataSource = Tab1DataSourceObj;
                this.Tab1Table.Delegate = new Tab1TableDelegate(Tab1DataSourceObj);
                this.Tab1Table.ReloadData();
            }
            catch (Exception err)
            {
                string message = string.Format("{0} exception caught", err);
                Log.WriteErrorLog(" "+message+" in Tab1RemoveClick func");
                var alert = new NSAlert()
                {
                    AlertStyle = NSAlertStyle.Warning,
                    MessageText = message,
                    Icon = NSImage.ImageNamed(NSImageName.Caution)
                };
                alert.RunModal();
            }
        }
        #endregion
    }
}
