/*
 * View controller for the About dialog, built from a native handle, with a settable Presentor view
 * controller.
 */
using System;
using AppKit;
using Foundation;

namespace MacMBoxExport
{
    // The About dialog (segue AbtModalSegue).
    [Register("AboutUsDlg")]
    public class AboutUsDlg : NSViewController
    {
        public AboutUsDlg(IntPtr handle) : base(handle) { }

        public NSViewController Presentor { get; set; }
    }
}
