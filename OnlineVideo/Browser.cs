/*
 * Wraps the WinForms browser control so that it fills its parent, has double buffering and no
 * built-in context menu. TryNavigate turns user-typed text into an absolute Uri, navigates to it
 * and stores the normalised address in UrlString. It then recomputes CanGoUp from the address's
 * path and host. CanGoUpChanged fires after each such recomputation.
 */
using System;
using System.Windows.Forms;

namespace OnlineVideo
{
    public class Browser : ExtendedWebBrowser
    {
        public event EventHandler CanGoUpChanged;
        public Browser()
        {
            Dock = DockStyle.Fill;
            DoubleBuffered = true;
            IsWebBrowserContextMenuEnabled = false;
        }

        private bool canGoUp = false;
        public bool CanGoUp
        {
            get
            {
                return canGoUp;
            }
            // Every assignment raises CanGoUpChanged, even when the value is unchanged.
            private set
            {
                canGoUp = value;
                OnCanGoUpChanged();
            }
        }

        private string _urlString;
        public string UrlString
        {
            get { return _urlString; }
            private set { _urlString = value; }
        }

        public void TryNavigate(String urlString)
        {
            // Null input is ignored, and the previous UrlString and CanGoUp stay as they were.
            if (urlString == null)
            {
                return;
            }
            if (urlString == String.Empty)
            {
                // An empty string clears the address and turns CanGoUp off without navigating.
                UrlString = string.Empty;
                CanGoUp = false;
                return;
            }

            try
            {
                if (!Uri.IsWellFormedUriString(urlString, UriKind.Absolute))
                    urlString = "http" + Uri.SchemeDelimiter + urlString;
                Uri uriToNavigate = new Uri(urlString);
                Navigate(uriToNavigate);
                UrlString = uriToNavigate.AbsoluteUri;

                // The root path "/" has one segment, so 1 - 1 = 0 gives false, while "/a/b" splits
                // into "/", "a/" and "b", so 3 - 1 = 2 gives true.
                bool urlHasSegments = Convert.ToBoolean(uriToNavigate.Segments.Length - 1);
                // For example, the host "a.b.c" splits into 3 labels, giving true, while "b.c"
                // gives 2, giving false.
                bool isSecondLevelDomainOrHigher = uriToNavigate.Host.Split('.').Length > 2;
                CanGoUp = urlHasSegments || isSecondLevelDomainOrHigher;
            }
            catch (UriFormatException exc)
            {
                // A malformed address is only printed to the console, so UrlString and CanGoUp
                // keep their old values.
                Console.WriteLine(exc.ToString());
            }
        }

        private void OnCanGoUpChanged()
        {
            if (CanGoUpChanged != null)
            {
                CanGoUpChanged(this, EventArgs.Empty);
            }
        }
    }
}
