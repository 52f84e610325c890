using System;
using System.Drawing;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.UI.WinForm;
using Intuit.Dalvevik.Wte.Kernel.Config;
using System.Windows;
using Intuit.Dalvevik.Map.Base.Config;

namespace TurboTax
{
    /// <summary>
    /// Loads and saves the main window's bounds and maximized flag in the WntaPreferences
    /// configuration, under the AppConst main-window keys.
    /// </summary>
    public class MainWindowPosition
    {

        //
        // Default width
        //
        private const int kDefaultWidth = 1024;

        //
        // Default maximization/vista aero
        //
        private const bool kDefaultMaximized = true;


        /// <summary>
        /// Restores the position of the window.
        /// </summary>
        /// <param name="mainWindow"></param>
        public static void RestorePosition(Window mainWindow)
        {
            //
            // Create default rectangle designed to show off TurboTax Vista Aero
            // support (provided the system metrics are > 1024).
            //
            Rectangle bounds = new Rectangle(0, 0, kDefaultWidth, Convert.ToInt32(SystemParameters.PrimaryScreenHeight));

            // Screens narrower than 1024 always open maximized, and then the stored maximized flag
            // is never read.
            bool maximized = SystemParameters.PrimaryScreenWidth < 1024;

            try
            {
                // If the configuration throws ConfigInvalidException partway through, the fields
                // already read are kept and the rest stay at their defaults.
                IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);

                //
                // Restore the x position
                //
                bounds.X = config.GetInteger(AppConst.MainLocationX, bounds.X);

                //
                // Restore the y position
                //
                bounds.Y = config.GetInteger(AppConst.MainLocationY, bounds.Y);

                //
                // Restore the width
                //
                bounds.Width = config.GetInteger(AppConst.MainSizeWidth, bounds.Width);

                //
                // Restore the height
                //
                bounds.Height = config.GetInteger(AppConst.MainSizeHeight, bounds.Height);

                //
                // Restore the maximization state
                //
                if (!maximized)
                {
                    // Only a screen at least 1024 wide lets the stored flag decide, and a missing
                    // entry keeps false.
                    maximized = config.GetBoolean(AppConst.MainWindowStateMaximized, maximized);
                }
            }
            catch (ConfigInvalidException)
            {
                //
                // We're still using the defaults above. The minimal possible change to recover.
                //
            }

            //
            // Position window within the screen bounds
            //
            System.Drawing.Point location = new System.Drawing.Point(bounds.X, bounds.Y);
            // The stored values go through unchecked, so a saved window from a monitor that has
            // since been removed can lie off screen until it is clamped below.
            System.Drawing.Size size = new System.Drawing.Size(bounds.Width, bounds.Height);

            // Clamping happens before any value reaches the window, so the window never briefly
            // sits at an unreachable position.
            FormUtilities.PositionWithinScreenBounds(ref location, ref size);

            // Size is set before position, so the clamped location matches the clamped size.
            mainWindow.Width = size.Width;
            mainWindow.Height = size.Height;
            mainWindow.Left = location.X;
            mainWindow.Top = location.Y;

            //
            // Set the main window state to maximized if we need to... 
            // But only if we are not already maximized, since scripting
            // has completed OOBE to the maximized state.
            //
            if (maximized && mainWindow.WindowState != WindowState.Maximized)
            {
                // Maximizing after the normal bounds are set makes those bounds the restore bounds
                // when the user un-maximizes.
                mainWindow.WindowState = WindowState.Maximized;
            }
        }

        /// <summary>
        /// Persists the position of the window.
        /// </summary>
        /// <param name="mainWindow"></param>
        public static void PersistPosition(Window mainWindow)
        {
            // Reading, changing and storing the whole configuration object means other preferences
            // in the same set are written back along with the window values.
            IBaseConfiguration config = ConfigManager.GetConfiguration(ConfigConst.WntaPreferences);

            //
            // Default to the main window's width and height
            //
            int width = (int)mainWindow.Width;
            // The casts truncate fractional device-independent values, for example 1023.6 becomes
            // 1023.
            int height = (int)mainWindow.Height;
            int left = (int)mainWindow.Left;
            int top = (int)mainWindow.Top;

            //
            // If the window is minimized or maximized, use the restore bounds.
            //
            if (mainWindow.WindowState != WindowState.Normal)
            {
                // RestoreBounds keeps the normal-state rectangle, so a maximized or minimized
                // window saves the size it will return to and not the full-screen size.
                Rect restoreBounds = mainWindow.RestoreBounds;
                width = (int)restoreBounds.Width;
                height = (int)restoreBounds.Height;
                left = (int)restoreBounds.Left;
                top = (int)restoreBounds.Top;
            }


            //
            // Store X position
            //
            config.SetInteger(AppConst.MainLocationX, left);

            //
            // Store Y position
            //
            config.SetInteger(AppConst.MainLocationY, top);

            //
            // Store width
            //
            config.SetInteger(AppConst.MainSizeWidth, width);

            //
            // Store height
            //
            config.SetInteger(AppConst.MainSizeHeight, height);

            //
            // Store the window state
            //
            config.SetBoolean(AppConst.MainWindowStateMaximized, (mainWindow.WindowState == WindowState.Maximized));

            //
            // Store configuration
            //
            ConfigManager.Instance.StoreConfiguration(ConfigConst.WntaPreferences, config);
        }
    }
}
