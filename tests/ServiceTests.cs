/*
 * Checks Service's consent flow against the add-on library next to the test binaries. Enable and
 * Disable start and stop the service, publish ServiceToggled and store ServiceEnabled. A
 * ServiceToggling subscriber can cancel the switch. Disposing what Initiate returns turns the
 * service off, and without a key or library it never starts.
 */
using System;
using System.IO;
using System.Net;
using TalvaVel.Common.Messages;
using TalvaVel.Common.Utilities;
using TalvaVel.DeskRest.Utilities;
using Xunit;

namespace TalvaVel.DeskRest.Tests;

public class ServiceTests
{
    /// <summary>
    /// LoggerTests uses the same path.
    /// </summary>
    internal static readonly string AddonPath = Path.Combine(AppContext.BaseDirectory, "hgsdk.dll");

    [Fact]
    public void ConsentStartsAndStopsTheService()
    {
        Preferences.Instance.ServiceEnabled = false;
        var toggled = (bool?)null;
        Action<ServiceToggled> handleToggled = message => toggled = message.Enabled;
        Action<ServiceToggling> cancel = message => message.Cancel = true;
        Publisher<ServiceToggled>.Subscribe(handleToggled);
        try
        {
            // This is not in a using block because it is disposed partway through, to check that
            // Enable fails afterwards.
            var service = Service.Initiate(AddonPath, "service-key", Preferences.Instance);
            Assert.False(Service.Enabled);

            Assert.True(Service.Enable());
            Assert.True(toggled);
            Preferences.Instance.Reload();
            Assert.True(Preferences.Instance.ServiceEnabled);
            Assert.Equal("hg-" + Dns.GetHostName(), Service.Identify());

            Publisher<ServiceToggling>.Subscribe(cancel);
            // The cancelling subscriber makes Disable return false and leaves the service on.
            Assert.False(Service.Disable());
            Assert.True(Service.Enabled);
            Publisher<ServiceToggling>.Unsubscribe(cancel);

            // Once the canceller is removed, Disable succeeds and ServiceToggled reports false.
            Assert.True(Service.Disable());
            Assert.False(Service.Enabled);
            Assert.False(toggled);

            service.Dispose();
            Assert.Throws<InvalidOperationException>(() => Service.Enable());
        }
        finally
        {
            Publisher<ServiceToggling>.Unsubscribe(cancel);
            Publisher<ServiceToggled>.Unsubscribe(handleToggled);
        }
    }

    [Fact]
    public void KeptConsentStartsTheServiceAtInitiate()
    {
        // Stored consent alone starts the service at Initiate, and disposal stops it.
        Preferences.Instance.ServiceEnabled = true;

        using (Service.Initiate(AddonPath, "service-key", Preferences.Instance))
        {
            Assert.True(Service.Enabled);
        }
        Assert.False(Service.Enabled);
    }

    /// <summary>
    /// Two cases: the library is present but the key is empty, or the key is set but the library is
    /// missing. Either way Enable throws and the stored consent stays false.
    /// </summary>
    [Theory]
    [InlineData("hgsdk.dll", "")]
    [InlineData("missing.dll", "service-key")]
    public void WithoutKeyOrLibraryTheServiceDoesNotStart(string file, string key)
    {
        Preferences.Instance.ServiceEnabled = false;

        using (Service.Initiate(Path.Combine(AppContext.BaseDirectory, file), key, Preferences.Instance))
        {
            Assert.Throws<InvalidOperationException>(() => Service.Enable());
            Assert.False(Service.Enabled);
            Assert.False(Preferences.Instance.ServiceEnabled);
        }
    }
}
