using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Zenmevio.Client.Utils
{
    /// <summary>
    /// Opens web pages and programs through the shell, and ends the application.
    /// </summary>
    public static class ShellHelper
    {
        /// <summary>
        /// The query parameter that carries the signed-in user's credential to the portal pages.
        /// </summary>
        private const string CredentialParameter = "c";

        [DllImport("kernel32.dll", CharSet = CharSet.Ansi)]
        public static extern uint WinExec(string lpCmdLine, uint uCmdShow);

        [DllImport("shell32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr ShellExecute(IntPtr hwnd, string lpOperation, string lpFile, string lpParameters, string lpDirectory, int nShowCmd);

        public static void StartUrl(string url)
        {
            StartUrl(url, null);
        }

        /// <summary>
        /// Opens url in the default browser, with the credential of its domain added (see
        /// ParseUrl). An empty url opens nothing; a failure is logged.
        /// </summary>
        public static void StartUrl(string url, IDictionary<string, string> credentials)
        {
            if (string.IsNullOrEmpty(url))
            {
                return;
            }
            try
            {
                Process.Start(ParseUrl(url, credentials));
            }
            catch (Exception ex)
            {
                ClientLogger.WriteException("StartUrl " + url, ex);
            }
        }

        /// <summary>
        /// Adds the credential that the user holds for url's domain (credentials maps a domain
        /// to its credential) as the "c" query parameter, unless url already carries one. A url
        /// of no known domain, or no credentials, comes back unchanged.
        /// </summary>
        public static string ParseUrl(string url, IDictionary<string, string> credentials)
        {
            Uri uri;
            if (string.IsNullOrEmpty(url) || credentials == null || credentials.Count == 0
                || !Uri.TryCreate(url, UriKind.Absolute, out uri))
            {
                return url;
            }
            string query = uri.Query.TrimStart('?');
            foreach (string pair in query.Split('&'))
            {
                if (pair.StartsWith(CredentialParameter + "=", StringComparison.Ordinal))
                {
                    return url;
                }
            }
            string host = uri.Host.ToLowerInvariant();
            foreach (KeyValuePair<string, string> credential in credentials)
            {
                string domain = (credential.Key ?? string.Empty).Trim().TrimStart('.').ToLowerInvariant();
                if (domain.Length > 0 && (host == domain || host.EndsWith("." + domain, StringComparison.Ordinal)))
                {
                    string fragment = uri.Fragment;
                    string baseUrl = fragment.Length > 0 ? url.Substring(0, url.Length - fragment.Length) : url;
                    string separator = query.Length > 0 ? "&" : (baseUrl.EndsWith("?") ? string.Empty : "?");
                    return baseUrl + separator + CredentialParameter + "=" + Uri.EscapeDataString(credential.Value ?? string.Empty) + fragment;
                }
            }
            return url;
        }

        /// <summary>
        /// Closes every window, then ends the process.
        /// </summary>
        public static void ApplicationExit()
        {
            try
            {
                Application.Exit();
            }
            finally
            {
                Environment.Exit(0);
            }
        }
    }
}
