using System;
using System.Collections.Generic;

namespace Intuit.Dalvevik.Wte.Service.Interview
{
    /// <summary>
    /// Contains events related to displaying the interview view.
    /// </summary>
    public abstract class Navigation
    {
        /// <summary>
        /// Notifies subscribers that a request for navigation has occurred
        /// </summary>
        public static readonly string NavigationNotification = "Intuit.Dalvevik.Wte.Service.Interview.NavigationNotification";

        /// <summary>
        /// Notifies subscribers that a location is requested.  A location is a generic term for
        /// any type of treeview navigation, but generally refers to tags.
        /// </summary>
        public static readonly string LocationRequest = "Intuit.Dalvevik.Wte.Service.LocationRequest";

        /// <summary>
        /// Notifies subscribers that a bookmark is requested.  A bookmark is a generic term for
        /// any type of treeview navigation, but generally refers to tags.
        /// </summary>
        public static readonly string BookmarkRequest = "Intuit.Dalvevik.Wte.Service.BookmarkRequest";

        /// <summary>
        /// Notifies subscribers that a bookmark is requested to be cleared.  A bookmark is a generic term for
        /// any type of treeview navigation, but generally refers to tags.
        /// </summary>
        public static readonly string BookmarkClearRequest = "Intuit.Dalvevik.Wte.Service.BookmarkClearRequest";

        /// <summary>
        /// Event topic that occurs just after navigation occurs.
        /// </summary>
        public static readonly string NavigatedNotification = "Intuit.Dalvevik.Wte.Service.Navigated";
        
    }

    /// <summary>
    /// Abstract class used as a navigation location.
    /// </summary>
    public abstract class NavigationEventArgs : System.EventArgs
    {
        /// <summary>
        /// The title may be null. ExplicitNavigationEventArgs always passes null.
        /// </summary>
        private string title;
        /// <summary>
        /// Interface to be implemented by all visitors.  This allows the interview view
        /// to navigate based on a calling location.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        /// <returns>Whether navigation was performed.</returns>
        public abstract bool accept(INavigationLocationVisitor visitor);

        /// <summary>
        /// This is read-only and fixed at construction.
        /// </summary>
        public string DialogTitle
        {
            get { return title; }
        }

        /// <summary>
        /// Constructor for navigation.
        /// </summary>
        /// <param name="dialogTitle">The title of the window to display.</param>
        public NavigationEventArgs(string dialogTitle)
        {
            title = dialogTitle;
        }
    }

    /// <summary>
    /// Gets information about the current location.  Typically, only the treeview has
    /// knowledge of the on open interview item.  The treeview is the main component to query for this but
    /// the navigation service can be used to do it as well.
    /// </summary>
    public class InterviewNavigationEventArgs : NavigationEventArgs
    {
        /// <summary>
        /// The collection is stored by reference, so later changes by the caller show through
        /// PathToCurrentItem.
        /// </summary>
        private System.Collections.Generic.ICollection<OutlineItem> path;
        private string tags;

        /// <summary>
        /// Gets the path to the active item.
        /// </summary>
        public System.Collections.Generic.ICollection<Intuit.Dalvevik.Wte.Service.Interview.OutlineItem> PathToCurrentItem
        {
            get { return path; }
        }

        /// <summary>
        /// Gets the active tags.
        /// </summary>
        public string Tags
        {
            get { return tags; }
        }

        /// <summary>
        /// Constructor for location context based on the interview.
        /// </summary>
        /// <param name="pathToCurrentItem">A collection of OutlineItems that represent the path from the root to the
        /// current item</param>
        ///  <param name="dialogTitle">The navigation title of the window to display.</param>
        ///  <param name="communityTags">The community tags.</param>        
        public InterviewNavigationEventArgs(System.Collections.Generic.ICollection<OutlineItem> pathToCurrentItem, string dialogTitle, string communityTags)
            : base(dialogTitle)
        {
            path = pathToCurrentItem;
            tags = communityTags;
        }

        /// <summary>
        /// Accepts a visit.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        /// <returns>Whether navigation has occurred.</returns>
        public override bool accept(INavigationLocationVisitor visitor)
        {
            // Double dispatch: the overload of visit is chosen by this concrete type. The visitor
            // must not be null.
            return visitor.visit(this);
        }
    }

    /// <summary>
    /// Gets information about current EasyStep topic and EntryPoint.
    /// </summary>
    public class EZStepNavigationEventArgs : NavigationEventArgs
    {
        private string topicId;
        private string entryPointId;

        /// <summary>
        /// Gets the topic for the active item.
        /// </summary>
        public string TopicId
        {
            get { return topicId; }
        }

        /// <summary>
        /// Gets the entry point for the active item.
        /// </summary>
        public string EntryPointId
        {
            get { return entryPointId; }
        }

        /// <summary>
        /// The title is the last argument here, while the interview args take it second. Watch
        /// argument order when switching between the two.
        /// </summary>
        public EZStepNavigationEventArgs(string topicId, string entryPointId, string dialogTitle)
            : base(dialogTitle)
        {
            this.topicId = topicId;
            this.entryPointId = entryPointId;
        }

        /// <summary>
        /// Accepts a visit.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        /// <returns>Whether navigation has occurred.</returns>
        public override bool accept(INavigationLocationVisitor visitor)
        {
            // Calls the visit overload for the EasyStep topic and entry point.
            return visitor.visit(this);
        }
    }

    /// <summary>
    /// Gets the loaded tag.
    /// </summary>
    public class ExplicitNavigationEventArgs : NavigationEventArgs
    {
        private string myTag;

        /// <summary>
        /// No dialog title is carried. Navigation is driven by the tag alone.
        /// </summary>
        public ExplicitNavigationEventArgs(string wellDefinedTag)
            : base(null)
        {
            myTag = wellDefinedTag;
        }

        /// <summary>
        /// Gets the active tag.
        /// </summary>
        public string Tag
        {
            get { return myTag; }
        }

        /// <summary>
        /// Accepts a visit.
        /// </summary>
        /// <param name="visitor">The visitor.</param>
        /// <returns>Whether navigation has occurred.</returns>
        public override bool accept(INavigationLocationVisitor visitor)
        {
            // Calls the visit overload for an explicit tag.
            return visitor.visit(this);
        }
    }	
}
