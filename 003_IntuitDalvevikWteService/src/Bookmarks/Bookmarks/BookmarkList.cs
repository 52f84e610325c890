using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Interview;

namespace Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks.DataAccess
{
    /// <summary>
    /// The user's bookmarks of step-by-step places, kept in a file. While started it follows the
    /// navigation notices of the service mediator, so the current place can be bookmarked; a
    /// bookmark jumps back through the interview registered in Ioc.
    /// </summary>
    public class BookmarkList
    {
        /// <summary>
        /// Most bookmarks kept.
        /// </summary>
        public const int Capacity = 20;

        private readonly string myFile;
        private readonly List<BookmarkElement> myItems = new List<BookmarkElement>();
        private EZStepNavigationEventArgs myCurrent;
        private bool myStarted;

        public BookmarkList(string file)
        {
            myFile = file;
        }

        /// <summary>
        /// Raised when the bookmarks or the current place change.
        /// </summary>
        public event EventHandler Changed;

        public ReadOnlyCollection<BookmarkElement> Items
        {
            get { return myItems.AsReadOnly(); }
        }

        /// <summary>
        /// Started, at a step-by-step place not yet bookmarked, and below the capacity.
        /// </summary>
        public bool CanAdd
        {
            get { return myStarted && myCurrent != null && myItems.Count < Capacity && !myItems.Any(b => b.ContextEquals(CurrentBookmark())); }
        }

        public void Start()
        {
            if (myStarted)
            {
                return;
            }
            myItems.Clear();
            if (File.Exists(myFile))
            {
                using (FileStream stream = File.OpenRead(myFile))
                {
                    BookmarksElement saved = (BookmarksElement)new XmlSerializer(typeof(BookmarksElement)).Deserialize(stream);
                    myItems.AddRange(saved.Bookmark ?? new BookmarkElement[0]);
                }
            }
            ServiceMediator.EventMediator.Subscribe(Navigation.NavigationNotification, OnNavigation);
            myStarted = true;
            RaiseChanged();
        }

        public void Stop()
        {
            ServiceMediator.EventMediator.Unsubscribe(Navigation.NavigationNotification, OnNavigation);
            myStarted = false;
            myCurrent = null;
            RaiseChanged();
        }

        /// <summary>
        /// Bookmarks the current place under its title, when CanAdd.
        /// </summary>
        public void AddCurrent()
        {
            if (!CanAdd)
            {
                return;
            }
            myItems.Add(CurrentBookmark());
            Save();
        }

        public void Remove(BookmarkElement bookmark)
        {
            if (myItems.Remove(bookmark))
            {
                Save();
            }
        }

        /// <summary>
        /// Takes the interview to the bookmarked step; false when no interview is running.
        /// </summary>
        public bool JumpTo(BookmarkElement bookmark)
        {
            EZStepBookmarkElement step = bookmark.Item as EZStepBookmarkElement;
            IInterview interview = Ioc.TryResolve<IInterview>();
            if (step == null || interview == null)
            {
                Logger.Instance().Error("Bookmark " + bookmark.Title + " cannot be reached: no interview is running.");
                return false;
            }
            interview.JumpToEasyStep(step.EntryPointMapId, step.EntryPointId);
            return true;
        }

        private BookmarkElement CurrentBookmark()
        {
            return new BookmarkElement
            {
                Title = string.IsNullOrEmpty(myCurrent.DialogTitle) ? myCurrent.EntryPointId : myCurrent.DialogTitle,
                Item = new EZStepBookmarkElement { EntryPointMapId = myCurrent.TopicId, EntryPointId = myCurrent.EntryPointId, FormSetId = string.Empty }
            };
        }

        private void OnNavigation(object sender, EventArgs e)
        {
            myCurrent = e as EZStepNavigationEventArgs;
            RaiseChanged();
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(myFile));
            using (FileStream stream = File.Create(myFile))
            {
                new XmlSerializer(typeof(BookmarksElement)).Serialize(stream, new BookmarksElement { Bookmark = myItems.ToArray() });
            }
            RaiseChanged();
        }

        private void RaiseChanged()
        {
            EventHandler handler = Changed;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }
    }
}
