// Stand-in for the outside framework's in-process message bus (…Dalvevik.Map.Mediator): handlers
// subscribe under a string key; Publish calls them in subscription order. A command's result is
// the first non-null answer of its subscribers (null: nobody answered or objected), and that
// answer ends the dispatch. AsyncPublish returns at once and dispatches later: through the
// caller's SynchronizationContext when it has one (UI thread), else on the thread pool.
using System;
using System.Collections.Generic;
using System.Threading;

namespace Intuit.Dalvevik.Map.Mediator
{
    public delegate object CommandHandler(object sender, EventArgs e);

    public delegate void CommandCallback(object result);

    public interface ICommandMediator
    {
        void Subscribe(string key, CommandHandler handler);
        void Unsubscribe(string key, CommandHandler handler);
        object Publish(string key, object sender, EventArgs e);
        void AsyncPublish(string key, object sender, EventArgs e, CommandCallback callback);
    }

    public interface IEventMediator
    {
        void Subscribe(string key, EventHandler handler);
        void Unsubscribe(string key, EventHandler handler);
        void Publish(string key, object sender, EventArgs e);
        void AsyncPublish(string key, object sender, EventArgs e);
    }

    /// <summary>Key to handler lists, shared by both mediators.</summary>
    internal class Subscriptions<T> where T : class
    {
        private readonly Dictionary<string, List<T>> myHandlers = new Dictionary<string, List<T>>();

        public void Add(string key, T handler)
        {
            lock (myHandlers)
            {
                List<T> list;
                if (!myHandlers.TryGetValue(key, out list))
                    myHandlers[key] = list = new List<T>();
                list.Add(handler);
            }
        }

        public void Remove(string key, T handler)
        {
            lock (myHandlers)
            {
                List<T> list;
                if (myHandlers.TryGetValue(key, out list))
                    list.Remove(handler);
            }
        }

        /// <summary>A copy, so handlers may subscribe or unsubscribe while being called.</summary>
        public T[] Get(string key)
        {
            lock (myHandlers)
            {
                List<T> list;
                return myHandlers.TryGetValue(key, out list) ? list.ToArray() : new T[0];
            }
        }

        internal static void Later(Action action)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            if (context != null)
                context.Post(state => action(), null);
            else
                ThreadPool.QueueUserWorkItem(state => action());
        }
    }

    public class LocalCommandMediator : ICommandMediator
    {
        private readonly Subscriptions<CommandHandler> mySubscriptions = new Subscriptions<CommandHandler>();

        public void Subscribe(string key, CommandHandler handler)
        {
            mySubscriptions.Add(key, handler);
        }

        public void Unsubscribe(string key, CommandHandler handler)
        {
            mySubscriptions.Remove(key, handler);
        }

        public object Publish(string key, object sender, EventArgs e)
        {
            foreach (CommandHandler handler in mySubscriptions.Get(key))
            {
                object result = handler(sender, e);
                if (result != null)
                    return result;
            }
            return null;
        }

        public void AsyncPublish(string key, object sender, EventArgs e, CommandCallback callback)
        {
            Subscriptions<CommandHandler>.Later(() =>
            {
                object result = Publish(key, sender, e);
                if (callback != null)
                    callback(result);
            });
        }
    }

    public class LocalEventMediator : IEventMediator
    {
        private readonly Subscriptions<EventHandler> mySubscriptions = new Subscriptions<EventHandler>();

        public void Subscribe(string key, EventHandler handler)
        {
            mySubscriptions.Add(key, handler);
        }

        public void Unsubscribe(string key, EventHandler handler)
        {
            mySubscriptions.Remove(key, handler);
        }

        public void Publish(string key, object sender, EventArgs e)
        {
            foreach (EventHandler handler in mySubscriptions.Get(key))
                handler(sender, e);
        }

        public void AsyncPublish(string key, object sender, EventArgs e)
        {
            Subscriptions<EventHandler>.Later(() => Publish(key, sender, e));
        }
    }
}
