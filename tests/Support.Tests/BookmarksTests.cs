/*
 * Checks a bookmark list kept in a temp XML file, with IInterview registered in the Ioc container
 * as a RealProxy that records each call made on it. A navigation notification makes the current
 * step addable; after adding it and stopping the list, a second list over the same file must hold
 * the bookmark and jump to it, the jump arriving at the proxy as a recorded call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Intuit.Dalvevik.Map.Factory;
using Intuit.Dalvevik.Wte.Kernel;
using Intuit.Dalvevik.Wte.Service.Bookmarks.Bookmarks.DataAccess;
using Intuit.Dalvevik.Wte.Service.Interview;
using Xunit;

namespace Support.Tests
{
    public class BookmarksTests
    {
        [Fact]
        public void BookmarksAddListAndJump()
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
            Interview interview = new Interview();
            // GetTransparentProxy gives an object typed as IInterview whose every call goes to
            // Invoke below.
            Ioc.Register((IInterview)interview.GetTransparentProxy());
            BookmarkList list = new BookmarkList(file);
            list.Start();
            // Nothing can be added before any navigation.
            Assert.False(list.CanAdd);

            ServiceMediator.EventMediator.Publish(Navigation.NavigationNotification, this, new EZStepNavigationEventArgs("EP_INCOME.xml", "W2Entry", "Wages"));
            Assert.True(list.CanAdd);
            list.AddCurrent();
            // The step just added cannot be added again.
            Assert.False(list.CanAdd);
            list.Stop();

            BookmarkList reloaded = new BookmarkList(file);
            reloaded.Start();
            Assert.Equal("Wages", Assert.Single(reloaded.Items).Title);
            Assert.True(reloaded.JumpTo(reloaded.Items[0]));
            // The jump calls JumpToEasyStep with the bookmark's file and step, not its title.
            Assert.Equal(new[] { "JumpToEasyStep EP_INCOME.xml W2Entry" }, interview.Calls);
            reloaded.Stop();
            File.Delete(file);
        }

        /// <summary>
        /// Records the calls made through IInterview.
        /// </summary>
        private class Interview : RealProxy
        {
            public readonly List<string> Calls = new List<string>();

            public Interview() : base(typeof(IInterview))
            {
            }

            public override IMessage Invoke(IMessage message)
            {
                IMethodCallMessage call = (IMethodCallMessage)message;
                // The method name and in-arguments are joined by spaces, e.g. "JumpToEasyStep
                // EP_INCOME.xml W2Entry".
                Calls.Add(call.MethodName + " " + string.Join(" ", call.InArgs));
                // Returns null as the result with no out arguments.
                return new ReturnMessage(null, null, 0, call.LogicalCallContext, call);
            }
        }
    }
}
