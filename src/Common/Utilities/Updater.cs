/*
 * As soon as it is constructed, fetches a version from a per-name web address and compares it with
 * the entry assembly's version. When the fetched version is newer, it opens the download page
 * through the shell. Dispose cancels a check still in flight.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace TalvaVel.Common.Utilities
{
    internal class Updater : IDisposable
    {
        public Updater(string name)
        {
            // The name is lowercased into the site template's placeholder; DeskRest becomes
            // deskrest.
            _address = string.Format(_site, name.ToLowerInvariant());
            _ = CheckAsync(_cancellation.Token);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _cancellation.Cancel();
                }
                _disposed = true;
            }
        }

        private async Task CheckAsync(CancellationToken token)
        {
            try
            {
                string text;
                using (var client = Provider.Provide())
                {
                    text = await client.GetStringAsync(_address + "version", token);
                }
                var newest = Version.Parse(text.Trim());
                var current = Assembly.GetEntryAssembly().GetName().Version;
                if (newest > current)
                {
                    Process.Start(new ProcessStartInfo(_address + "download") { UseShellExecute = true });
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception exception)
            {
                // Fetch and parse errors are logged as warnings and never reach the constructor's
                // caller.
                Logger.Warning(exception);
            }
        }

        private static readonly string _site = "https://deskrest.example/{0}/";
        private readonly string _address;
        private readonly CancellationTokenSource _cancellation = new CancellationTokenSource();
        private bool _disposed;
    }
}
