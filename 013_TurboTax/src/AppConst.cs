/*
 * Holds string keys shared across the application. Dotted names are keys read from and written to
 * the preferences configuration. Values starting with "//@" are XPath expressions that select
 * attributes of product resource configuration. The rest are a WPF pack URI prefix for images and
 * a registry path, value name and default value.
 */
namespace TurboTax
{
    //
    // Application Configuration Constants
    //
    public static class AppConst
    {
        //
        // WPF/Express Supported
        //
        public const string SupportWpfControls = "TurboTax.App.SupportWpfControls";

        /// <summary>
        /// MainWindowPosition restores these window bounds with GetInteger, falling back to its own
        /// defaults. It saves them from the restore bounds whenever the window is not in the normal
        /// state.
        /// </summary>
        public const string MainLocationX = "TurboTax.App.MainWindow.LocationX";
        public const string MainLocationY = "TurboTax.App.MainWindow.LocationY";
        public const string MainSizeWidth = "TurboTax.App.MainWindow.SizeWidth";
        public const string MainSizeHeight = "TurboTax.App.MainWindow.SizeHeight";
        /// <summary>
        /// Saved as true only if the window was maximized. On restore it is not read when the
        /// primary screen is narrower than 1024 pixels, because the window is maximized in that
        /// case anyway.
        /// </summary>
        public const string MainWindowStateMaximized = "TurboTax.App.MainWindow.MainWindowStateMaximized";

        /// <summary>
        /// Pack URI prefix that points at the Images folder built into the application assembly.
        /// </summary>
        public const string ImagesAbsolutePath = "pack://application:,,,/Images/";

        public const string ProductLogoXPath = "//@logo";
        public const string ToolbarBackground = "//@toolbarBackground";
        public const string ToolbarBackgroundBrush = "//@toolbarBackgroundBrush";
        public const string ProductBannerXPath = "//@banner";
        public const string ProductTitleXPath = "//@title";

        /// <summary>
        /// The main and sub groups each hold a background plus six button images: off and on, each
        /// in plain, click and over variants.
        /// </summary>
        public const string MainBackgroundXPath = "//@mainBackground";
        public const string MainOffXPath = "//@mainOff";
        public const string MainOffClickXPath = "//@mainOffClick";
        public const string MainOffOverXPath = "//@mainOffOver";
        public const string MainOnXPath = "//@mainOn";
        public const string MainOnClickXPath = "//@mainOnClick";
        public const string MainOnOverXPath = "//@mainOnOver";

        public const string SubBackgroundXPath = "//@subBackground";
        public const string SubOffXPath = "//@subOff";
        public const string SubOffClickXPath = "//@subOffClick";
        public const string SubOffOverXPath = "//@subOffOver";
        public const string SubOnXPath = "//@subOn";
        public const string SubOnClickXPath = "//@subOnClick";
        public const string SubOnOverXPath = "//@subOnOver";

        public const string BottomBackgroundXPath = "//@bottomBackground";

        public const string ReleaseDebugging = "TurboTax.App.ReleaseDebugging";

        public const string ShowStatusBar = "TurboTax.App.ShowStatusBar";

        public const string ShowForm = "TurboTax.App.ShowForm";

        /// <summary>
        /// Read with a default of true. It is set to false before a recovery open and set back to
        /// true only after the open reports success, so false at startup means the last recovery
        /// never completed.
        /// </summary>
        public const string RecoverFileSuccessful = "TurboTax.App.RecoverFileSuccessful";

        public const string DebugInternalFileDialog = "TurboTax.App.UseInternalFileDialog";

        public const string URLKeyRegKey = "SOFTWARE\\\\Intuit\\\\TurboTax";

        public const string URLKeyRegEntry = "URLKey";

        public const string URLKeyRegDefault = "QA";
    }
}
