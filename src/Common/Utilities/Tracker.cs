/*
 * Sends named usage events as fire-and-forget HTTP posts. Initiate replaces any earlier instance
 * and stores the key, the endpoint and an id kept in the preferences. Each Record method then
 * builds a JSON object with the event name and a properties map, encodes it with Encoder, and
 * posts it as the form field data on a pool thread. Nothing is sent until a key and URL are set,
 * and send failures only log warnings.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace TalvaVel.Common.Utilities
{
    internal static class Tracker
    {
        public static IDisposable Initiate(string key, string url, PreferencesBase preferences)
        {
            lock (_guard)
            {
                _instance?.Dispose();

                Configure(key, url, preferences);
                _instance = new Disposer(() => { Terminate(); });

                return _instance;
            }
        }

        public static void RecordProductStarted()
        {
            Record("ProductStarted");
        }

        public static void RecordProductInitiated()
        {
            Record("ProductInitiated");
        }

        public static void RecordProductEnabled()
        {
            Record("ProductEnabled");
        }

        public static void RecordProductDisabled()
        {
            Record("ProductDisabled");
        }

        public static void RecordProductOpened()
        {
            Record("ProductOpened");
        }

        public static void RecordProductClosed(bool silenced)
        {
            Record("ProductClosed", "Silenced", silenced);
        }

        public static void RecordProductSilenced()
        {
            Record("ProductSilenced");
        }

        public static void RecordProductQuitting()
        {
            Record("ProductQuitting");
        }

        public static void RecordProductQuitted()
        {
            Record("ProductQuitted");
        }

        public static void RecordServiceEnabled()
        {
            Record("ServiceEnabled");
        }

        public static void RecordServiceDisabling()
        {
            Record("ServiceDisabling");
        }

        public static void RecordServiceDisabled()
        {
            Record("ServiceDisabled");
        }

        public static void RecordCustomEvent(string name)
        {
            Record(name);
        }

        private static void Configure(string key, string url, PreferencesBase preferences)
        {
            try
            {
                // Key and URL are set before the id, so they stay set even if the id step throws.
                _key = key;
                _url = url;

                // A missing or empty id gets a new GUID, saved through the preferences, so later
                // runs reuse the same id.
                if (preferences != null && string.IsNullOrEmpty(preferences.TrackerId))
                {
                    preferences.TrackerId = Guid.NewGuid().ToString();
                }
                // With null preferences the id stays null and is sent as a JSON null.
                _id = preferences?.TrackerId;
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
        }

        private static void Terminate()
        {
            lock (_guard)
            {
                _key = null;
                _url = null;
                _id = null;
            }
        }

        private static void Record(string name, string property = null, object value = null)
        {
            string url;
            var properties = new Dictionary<string, object>();
            lock (_guard)
            {
                // Before Initiate or after Terminate, this makes every Record a silent no-op.
                if (string.IsNullOrEmpty(_key) || string.IsNullOrEmpty(_url))
                {
                    return;
                }
                // The values are copied under the lock, so one send uses a consistent set even if
                // Terminate runs meanwhile.
                url = _url;
                properties["token"] = _key;
                properties["distinct_id"] = _id;
            }
            // Unix seconds: 100 seconds past the epoch gives 100.
            properties["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (property != null)
            {
                // RecordProductClosed(true) adds Silenced = true beside token, distinct_id and
                // time.
                properties[property] = value;
            }
            var json = JsonSerializer.Serialize(new Dictionary<string, object>
            {
                ["event"] = name,
                ["properties"] = properties
            });
            // The task is discarded, so the caller never waits for the post or sees its outcome.
            _ = Task.Run(() => SendAsync(url, Encoder.Encode(json)));
        }

        private static async Task SendAsync(string url, string data)
        {
            try
            {
                using (var client = Provider.Provide())
                using (var content = new FormUrlEncodedContent(new Dictionary<string, string> { ["data"] = data }))
                using (var response = await client.PostAsync(url, content))
                {
                    // A non-success status throws here and ends in the warning below, like a
                    // network error.
                    response.EnsureSuccessStatusCode();
                }
            }
            catch (Exception exception)
            {
                Logger.Warning(exception);
            }
        }

        private static IDisposable _instance;
        private static string _key;
        private static string _url;
        private static string _id;
        private static readonly object _guard = new object();
    }
}
