using System;
using AppKit;
using Foundation;

namespace MacMBoxExport
{
    // The activation dialog (segue LicModalSegue). HideActButton tells the main window that the product
    // was activated; no activation can be had here, so the product stays a trial.
    [Register("ActivateLicDlg")]
    public class ActivateLicDlg : NSViewController
    {
        public ActivateLicDlg(IntPtr handle) : base(handle) { }

        public event EventHandler HideActButton;

        public NSViewController Presentor { get; set; }
    }
}
