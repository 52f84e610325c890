using System;
using System.Threading;
using Intuit.Dalvevik.Map.Mediator;
using Intuit.Dalvevik.Wte.UseCase;
using Xunit;

// The application message bus as 004/013 use it through UseCaseMeditor.
public class MediatorTests
{
    [Fact]
    public void CommandPublishReturnsTheFirstAnswerAndNullWhenNobodyObjects()
    {
        var bus = UseCaseMeditor.CommandMediator;
        Assert.Same(bus, UseCaseMeditor.CommandMediator);
        const string key = "Tests.RequestExit";
        int calls = 0;
        CommandHandler agree = (s, e) => { calls++; return null; };
        CommandHandler veto = (s, e) => { calls++; return false; };
        bus.Subscribe(key, agree);
        Assert.Null(bus.Publish(key, this, EventArgs.Empty));

        bus.Subscribe(key, veto);
        bus.Subscribe(key, (s, e) => { calls++; return true; });
        calls = 0;
        Assert.Equal(false, bus.Publish(key, this, EventArgs.Empty));
        Assert.Equal(2, calls);

        bus.Unsubscribe(key, veto);
        Assert.Equal(true, bus.Publish(key, this, EventArgs.Empty));
        Assert.Null(bus.Publish("Tests.NoSubscriber", this, EventArgs.Empty));
    }

    [Fact]
    public void EventsReachEverySubscriberAndAsyncPublishCallsBack()
    {
        var events = UseCaseMeditor.EventMediator;
        var args = new BoolEventArgs(true);
        int seen = 0;
        EventHandler handler = (s, e) => { if (e == args) Interlocked.Increment(ref seen); };
        events.Subscribe("Tests.Progress", handler);
        events.Subscribe("Tests.Progress", handler);
        events.Publish("Tests.Progress", this, args);
        Assert.Equal(2, seen);
        events.Unsubscribe("Tests.Progress", handler);
        events.Unsubscribe("Tests.Progress", handler);
        events.Publish("Tests.Progress", this, args);
        Assert.Equal(2, seen);

        var commands = UseCaseMeditor.CommandMediator;
        int callerThread = Thread.CurrentThread.ManagedThreadId, handlerThread = callerThread;
        var done = new ManualResetEvent(false);
        object answer = null;
        commands.Subscribe("Tests.PurchaseStates", (s, e) => { handlerThread = Thread.CurrentThread.ManagedThreadId; return "bought"; });
        commands.AsyncPublish("Tests.PurchaseStates", this, args, r => { answer = r; done.Set(); });
        Assert.True(done.WaitOne(5000));
        Assert.Equal("bought", answer);
        Assert.NotEqual(callerThread, handlerThread);
    }
}
