/*
 * Checks that Tracker posts an AppPlayed event to the server it was given each time Manager.Work
 * runs, and that it posts nothing once disposed.
 */
using System;
using System.Text.Json;
using System.Web;
using TalvaVel.Common.Utilities;
using TalvaVel.DeskRest.Utilities;
using Xunit;

namespace TalvaVel.DeskRest.Tests;

public class TrackerTests
{
    [Fact]
    public void WorkIsRecordedUntilTheTrackerIsDisposed()
    {
        Preferences.Instance.AppPlayed = true;
        // Clearing TrackerId lets the test show that Tracker creates one, stores it and sends it
        // as distinct_id.
        Preferences.Instance.TrackerId = string.Empty;
        using var server = new LocalServer();
        var tracker = Tracker.Initiate("tracker-key", server.Address, Preferences.Instance);

        Manager.Instance.Work();

        var body = server.Receive(TimeSpan.FromSeconds(10));
        Assert.NotNull(body);
        // The body is form-encoded; its "data" field goes through Encoder.Decode to give the JSON
        // event.
        var json = Encoder.Decode(HttpUtility.ParseQueryString(body)["data"]);
        using var document = JsonDocument.Parse(json);
        var properties = document.RootElement.GetProperty("properties");
        Assert.Equal("AppPlayed", document.RootElement.GetProperty("event").GetString());
        Assert.Equal("tracker-key", properties.GetProperty("token").GetString());
        Assert.False(string.IsNullOrEmpty(Preferences.Instance.TrackerId));
        Assert.Equal(Preferences.Instance.TrackerId, properties.GetProperty("distinct_id").GetString());

        tracker.Dispose();
        Manager.Instance.Work();

        // After dispose, one second passes with no request.
        Assert.Null(server.Receive(TimeSpan.FromSeconds(1)));
    }
}
