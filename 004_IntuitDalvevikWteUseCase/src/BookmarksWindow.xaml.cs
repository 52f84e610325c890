using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks;
using Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks.View;

namespace Intuit.Dalvevik.Wte.UseCase
{
    /// <summary>
    /// Interaction logic for BookmarksWindow.xaml
    /// </summary>
    public partial class BookmarksWindow : Window
    {
        #region Ctors

        /// <summary>
        /// Initializes a new instance of the <see cref="BookmarksWindow"/> class.
        /// </summary>
        public BookmarksWindow()
        {
            // Creates bookmarksControl from the XAML, where it is the only child of the grid.
            InitializeComponent();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the bookmarks control.
        /// </summary>
        /// <value>The bookmarks control.</value>
        public BookmarksUserControl BookmarksControl
        {
            // The field generated from x:Name in the XAML; it is assigned by InitializeComponent
            // in the constructor.
            get { return bookmarksControl; }
        }

        #endregion


    }

}
