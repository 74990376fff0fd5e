/*
 * Returns a new HttpClient each time, all sharing one handler, which stays open when a client is
 * disposed.
 */
using System.Net.Http;

namespace TalvaVel.Common.Utilities
{
    internal static class Provider
    {
        public static HttpClient Provide()
        {
            return new HttpClient(_handler, false);
        }

        private static readonly HttpClientHandler _handler
            = new HttpClientHandler();
    }
}
