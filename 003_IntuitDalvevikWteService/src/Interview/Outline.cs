using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Provides interface into the back end relating to the outline of the project.
    /// </summary>
    public interface IOutline
    {
        //
        // Items available from back end.
        //

        /// <summary>
        /// Gets a list of all categories.
        /// </summary>
        ICollection<OutlineItem> Categories { get; }

        /// <summary>
        /// Gets a list of the sub-categories within the current category.
        /// </summary>
        ICollection<OutlineItem> SubCategories { get; }

        /// <summary>
        /// Gets list of topics.
        /// </summary>
        ICollection<OutlineItem> TopicList { get; }

        /// <summary>
        /// Gets the hierarchy for the current item. Will always contain one item per
        /// level, starting at level 1.
        /// </summary>
        ICollection<OutlineItem> CurrentItemHierarchy { get; }

        /// <summary>
        /// Gets current item. That which is being visited by the back end.
        /// </summary>
        OutlineItem CurrentItem { get; }

        /// <summary>
        /// Gets a bookmark refering to the current location in the interview.
        /// </summary>
        BookmarkElement CurrentBookmark { get; }

        /// <summary>
        /// Gets current visible level. This is which one will be
        /// selected in the project tree.
        /// </summary>
        OutlineItem CurrentVisibleItem { get; }

        /// <summary>
        /// A list of all the keywords in the interview.
        /// </summary>
        List<SearchItem> KeywordList { get; }

        /// <summary>
        /// Boolean specifying that it is OK to run the search feature.
        /// </summary>
        bool CanSearch { get; }

        //
        // Things the UI can do to the back end.
        //

        /// <summary>
        /// Go to the topic indicated by the current outline item.
        /// </summary>
        void GotoItem(OutlineItem item);

        /// <summary>
        /// Go to the topic indicated by the bookmark.
        /// </summary>
        /// <returns>True if go successful; false otherwise.</returns>
        bool GotoBookmark(BookmarkElement bookmark);

        /// <summary>
        /// Returns the bookmarks as a string. StoreBookmarks takes a string in the same form.
        /// </summary>
        string LoadBookmarks();
        /// <summary>
        /// Returns whether the store succeeded.
        /// </summary>
        bool StoreBookmarks(String bookmarks);

        /// <summary>
        /// Actives the specified topic. The first one is the current main topic.
        /// </summary>
        /// <param name="name">Name of the topic to active.</param>
        /// <param name="main">True if this is the current topic; false otherwise.</param>
		void ActivateTopic(string name, bool main);

		/// <summary>
		/// Raised when CurrentItem changes. Handlers should read CurrentItem and
		/// CurrentItemHierarchy again.
		/// </summary>
		event EventHandler<EventArgs> ChangedCurrentItem;
	}

    /// <summary>
    /// Lets the UI show, hide and host the side bars.
    /// </summary>
    public interface ISideBarHost
	{
        // The UI indirects through this interface to control SideBars
        
        System.Windows.Forms.Panel LiveCommunityPanel { get; set; }
        /// <summary>
        /// The property names are spelled this way. Renaming them breaks every implementer and
        /// caller.
        /// </summary>
        bool LiveCommunityVisibile { get; set; }
        bool BookmarksVisibile { get; set; }
    }
}
