/*
 * Drives the live community presenter against the web services shared by the "web" collection,
 * with the pulse interval set to 200 so connectivity changes show within the waits. One
 * AutoResetEvent is set by both the initial pulse and every connectivity change, and each WaitOne
 * consumes one signal, so the test steps through in order: connected at the first pulse,
 * disconnected once the services stop, connected again once they restart.
 */
using System;
using System.Threading;
using Intuit.Dalvevik.Map;
using Intuit.Dalvevik.Wte.Kernel.Config;
using Intuit.Dalvevik.Wte.Service.Community;
using Intuit.Dalvevik.Wte.Service.Interview;
using Xunit;

namespace Support.Tests
{
    [Collection("web")]
    public class CommunityTests
    {
        private readonly Services myServices;

        public CommunityTests(Services services)
        {
            myServices = services;
        }

        [Fact]
        public void CommunityPresenterFollowsConnectivityAndNavigation()
        {
            ConfigManager.GetConfiguration(ConfigConst.WntaConfiguration).SetInteger("Intuit.Dalvevik.Wte.Service.Community.PulseInterval", 200);
            UrlParameters.Initialize();
            // The zone key "deductions" maps to "Deductions", which is what the URL built by
            // Navigate must carry.
            UrlParameters.MapZone("deductions", "Deductions");
            using (LiveCommunityPresenter presenter = new LiveCommunityPresenter("Deluxe"))
            {
                bool? initial = null;
                AutoResetEvent changed = new AutoResetEvent(false);
                bool last = true;
                presenter.InitialPulseChecked += (s, e) => { initial = e.Connected; changed.Set(); };
                presenter.ConnectivityChanged += (s, e) => { last = e.Connected; changed.Set(); };

                presenter.CheckPulse();
                Assert.True(changed.WaitOne(10000));
                Assert.True(initial);

                presenter.Navigate(this, new ExplicitNavigationEventArgs("deductions"));
                // Product and edition both come from the constructor's "Deluxe"; the formset stays
                // empty.
                Assert.Equal("http://127.0.0.1:8712/community/page?product=Deluxe&edition=Deluxe&formset=&zone=Deductions", presenter.UriInstance);

                // The services are restarted in the finally block so later tests in the collection
                // still have them if this assertion fails.
                myServices.Stop();
                try
                {
                    Assert.True(changed.WaitOne(10000));
                    Assert.False(last);
                }
                finally
                {
                    myServices.Start();
                }
                Assert.True(changed.WaitOne(10000));
                Assert.True(last);
            }
        }
    }
}
