/*
 * Checks that Logger posts errors to the DSN built from LocalServer and tags them with the
 * identity that Service gives, while LocalException errors are never sent.
 */
using System;
using System.Collections.Generic;
using System.Net;
using TalvaVel.Common.Exceptions;
using TalvaVel.Common.Utilities;
using TalvaVel.DeskRest.Utilities;
using Xunit;

namespace TalvaVel.DeskRest.Tests;

public class LoggerTests
{
    [Fact]
    public void ErrorsAreSentWithTheIdentityButLocalOnesAreNot()
    {
        Preferences.Instance.ServiceEnabled = false;
        using var server = new LocalServer();
        using var service = Service.Initiate(ServiceTests.AddonPath, "service-key", Preferences.Instance);
        var dsn = server.Address.Replace("http://", "http://public@") + "1";

        var bodies = new List<string>();
        using (Logger.Initiate(dsn, 1f))
        {
            Logger.Error(new LocalException("local-marker"));
            Logger.Error(new InvalidOperationException("remote-marker"));

            string body;
            // Bodies are collected until the remote one arrives, so any that came earlier can
            // still be checked for the local marker afterwards.
            do
            {
                body = server.Receive(TimeSpan.FromSeconds(10));
                Assert.NotNull(body);
                bodies.Add(body);
            }
            while (!body.Contains("remote-marker"));

            // The identity is "hg-" plus the host name, the same value Service.Identify returns in
            // ServiceTests, even though consent was turned off above.
            Assert.Contains("\"user\":{\"id\":\"hg-" + Dns.GetHostName() + "\"", body);
        }
        Assert.DoesNotContain(bodies, body => body.Contains("local-marker"));
    }
}
