/*
 * Checks for an installed WebView2 runtime and creates WebView2 environments whose user data lives
 * in a per-app folder under local application data.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Microsoft.Web.WebView2.Core;

namespace TalvaVel.Common.Utilities
{
    internal static class WebView2Runtime
    {
        public static bool Available
        {
            get
            {
                try
                {
                    // The call throws WebView2RuntimeNotFoundException when no runtime is
                    // installed, which maps to false.
                    return CoreWebView2Environment.GetAvailableBrowserVersionString() != null;
                }
                catch (WebView2RuntimeNotFoundException)
                {
                    return false;
                }
            }
        }

        public static Task<CoreWebView2Environment> CreateEnvironmentAsync()
        {
            var folder = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                Assembly.GetEntryAssembly().GetName().Name);
            // A null browser folder selects the installed runtime; for entry assembly DeskRest,
            // data goes to a DeskRest folder.
            return CoreWebView2Environment.CreateAsync(null, folder);
        }
    }
}
