/*
 * Fetches a country code as plain text from a remote lookup endpoint and trims surrounding
 * whitespace. Any failure is logged and yields null instead of an exception. Disposing the client
 * leaves Provider's shared handler open.
 */
using System;
using System.Threading.Tasks;

namespace TalvaVel.Common.Utilities
{
    internal static class Geolocator
    {
        public static async Task<string> LocateAsync()
        {
            string code = null;
            try
            {
                using (var client = Provider.Provide())
                {
                    code = (await client.GetStringAsync(_address)).Trim();
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception);
            }
            return code;
        }

        private static readonly string _address = "https://ipinfo.io/country";
    }
}
