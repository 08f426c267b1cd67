/*
 * Plays the parts of App's current TV item in a hosted WinForms browser, with five owned overlay
 * windows covering the screen around a centre rectangle. StartShowTV reads the item's rectangle,
 * click point, ad seconds and title key, and stores the rectangle in App._rcCenter for the
 * overlays to read. It then navigates and starts a two-second timer. Each tick reads the page
 * title, takes a part number from it, leaves Flash fullscreen with ESC, and either moves to
 * another part or starts the centre countdown. Navigation is limited to URLs holding _strURLKeys,
 * apart from one login page that lifts the overlays for 50 seconds, and EndShow closes everything
 * once.
 */
namespace OnlineVideo
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Threading;
	using PDSA.Common;
	using System.IO;
    using Application = System.Windows.Application;

	public partial class wndBrowser : Window
	{
        /// <summary>
        /// WinForms browser control placed in formHost when the window loads.
        /// </summary>
        public Browser myBrowser = new Browser();
        /// <summary>
        /// Set by EndShow so the browser and timer handlers ignore later events, including the
        /// blank page it navigates to; StartShowTV clears it.
        /// </summary>
        private bool _bClosing = false;
        /// <summary>
        /// True when no show is running, which makes EndShow return at once.
        /// </summary>
        private bool _bEndShowed = true;

        private wndOverTop _wndTop = null;
        private wndOverlayCenter _wndCenter = null;
        private wndOverLeft _wndLeft = null;
        private wndOverRight _wndRight = null;
        private wndOverBottom _wndBottom = null;
        private wndBackClose _wndBack = new wndBackClose();
        private DispatcherTimer _myTimer = new DispatcherTimer();
        private DispatcherTimer _myTimerDisableClick = new DispatcherTimer();
        /// <summary>
        /// While true, the page may open new windows and navigate anywhere. It is set by the login
        /// page case and cleared by _myTimerDisableClick.
        /// </summary>
        private bool _bEnableWebClick = false;

        /// <summary>
        /// Text a URL must contain to be followed; with fewer than two characters, no URL is
        /// filtered.
        /// </summary>
        public string _strURLKeys = "";
        /// <summary>
        /// Part number last taken from a page title; GetNextPart starts from it.
        /// </summary>
        private string _strCurrentPart = "";
        private string _strTitleKey = "";
        private bool _bIsTV = false;
        /// <summary>
        /// Pixels the page is scrolled down once the centre countdown ends; zero means no scroll.
        /// </summary>
        private int _nScrollY = 0;
        /// <summary>
        /// Returns the part number for a page title. When the current part has a display name,
        /// App's current item is asked first. Otherwise, or when it finds nothing, the first run of
        /// digits is taken and normalised through int. For "Episode 07 of 40" the loop stops at the
        /// space after 07 and gives "7". A title with no digits makes Convert.ToInt32("") throw, as
        /// does a run too large for int, and both give "".
        /// </summary>
        private string GetPart(string webTitle)
        {
            string s = "";
            if (((App)Application.Current)._CurrentTVPart._item.ItemDispName.Length > 0)
            {
                s = ((App)Application.Current)._CurrentTVItem.GetPartNumberByWebTitle(webTitle);
                if (s.Length > 0)
                    return s;
            }
            try
            {
                s = "";
                bool bInNumber = false;
                foreach (char el in webTitle)
                {
                    if (Char.IsDigit(el))
                    {
                        s = s + el;
                        bInNumber = true;
                    }
                    else
                        if (bInNumber) break;
                }
                return Convert.ToInt32(s).ToString();
            }
            catch (Exception eNumber)
            {
                System.Console.WriteLine(eNumber.ToString());
            }
            return "";
        } 

        string strWebTitle = "";
		public wndBrowser()
		{
			InitializeComponent();

            // The title timer is only wired here; StartShowTV starts it.
            _myTimer.Interval = TimeSpan.FromSeconds(2);
            _myTimer.Tick += new EventHandler(_myTimer_Tick);
        }

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
            // One-shot timer: after 50 seconds of click mode, its handler stops it and brings the
            // overlays back.
            _myTimerDisableClick.Interval = TimeSpan.FromSeconds(50);

            _myTimerDisableClick.Tick += new EventHandler(_myTimerDisableClick_Tick);

            formHost.Visibility = Visibility.Visible;
            // put the web browser control into the thing
            formHost.Child = myBrowser;

            // Drag-drop, the context menu, script error dialogs and scroll bars are turned off.
            // StartShowTV turns scroll bars back on when the page has to be scrolled.
            myBrowser.AllowWebBrowserDrop = false;
            myBrowser.IsWebBrowserContextMenuEnabled = false;
            myBrowser.ScriptErrorsSuppressed = true;
            myBrowser.ScrollBarsEnabled = false;

            myBrowser.Navigating += new WebBrowserNavigatingEventHandler(Browser_Navigating);
            myBrowser.Navigated += new WebBrowserNavigatedEventHandler(Browser_Navigated);
            myBrowser.NewWindow += new System.ComponentModel.CancelEventHandler(Browser_NewWindow);
            myBrowser.ProgressChanged += new WebBrowserProgressChangedEventHandler(Browser_ProgressChanged);

            _bEnableWebClick = false;
		}

        /// <summary>
        /// Flag values for the user32 mouse_event call declared below.
        /// </summary>
        private const int MOUSEEVENTF_MOVE = 0x0001 /* mouse move */ ;
        private const int MOUSEEVENTF_LEFTDOWN = 0x0002 /* left button down */ ;
        private const int MOUSEEVENTF_LEFTUP = 0x0004 /* left button up */ ;
        private const int MOUSEEVENTF_RIGHTDOWN = 0x0008 /* right button down */ ;
        private const int MOUSEEVENTF_RIGHTUP = 0x0010 /* right button up */ ;
        private const int MOUSEEVENTF_MIDDLEDOWN = 0x0020 /* middle button down */ ;
        private const int MOUSEEVENTF_MIDDLEUP = 0x0040 /* middle button up */ ;
        private const int MOUSEEVENTF_XDOWN = 0x0080 /* x button down */ ;
        private const int MOUSEEVENTF_XUP = 0x0100 /* x button up */ ;
        private const int MOUSEEVENTF_WHEEL = 0x0800 /* wheel button rolled */ ;
        private const int MOUSEEVENTF_VIRTUALDESK = 0x4000 /* map to entire virtual desktop */ ;
        private const int MOUSEEVENTF_ABSOLUTE = 0x8000 /* absolute move */ ;
        private const int VK_ESCAPE = 0x1B ;

        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "keybd_event", SetLastError = true)]
        public static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        [System.Runtime.InteropServices.DllImport("user32.dll", CharSet = System.Runtime.InteropServices.CharSet.Auto, CallingConvention = System.Runtime.InteropServices.CallingConvention.StdCall)]
        public static extern void mouse_event(int dwFlags, // 动作标志 
               int dx,  // 水平位置 
               int dy,   // 垂直位置 
               int cButtons,  // 单击数目 
               int dwExtraInfo // 供应用程序定义数据 
        );

        [System.Runtime.InteropServices.DllImport("user32", EntryPoint = "SetCursorPos")]
        public static extern int SetCursorPos(
                       int x,      // 横坐标 
                       int y       // 纵坐标 
        );

        /// <summary>
        /// Does nothing once EndShow has run or while click mode is on. A URL without _strURLKeys
        /// is cancelled, except the login page. That page hides all five overlays, turns on click
        /// mode and restarts the 50-second timer so the overlays return later.
        /// </summary>
        private void Browser_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (_bClosing) return;
            if (_bEnableWebClick) return;
            if (_strURLKeys.Length > 1 )
            {
                if (!e.Url.AbsoluteUri.Contains(_strURLKeys))
                {
                    if (e.Url.AbsoluteUri.Contains("sso.letv.com/user/loginmini"))
                    {
                        _wndTop.Hide();
                        _wndCenter.Hide();
                        _wndLeft.Hide();
                        _wndRight.Hide();
                        _wndBottom.Hide();
                        _bEnableWebClick = true;
                        _myTimerDisableClick.Stop();
                        _myTimerDisableClick.Start();
                        return;
                    }
                    System.Console.WriteLine("Navigating Filter:" + e.Url.AbsoluteUri);
                    e.Cancel = true;
                }
            }
        }
        /// <summary>
        /// Cancels every new-window request it receives.
        /// </summary>
        private void Browser_NewWindow3(ref Object ppDisp, ref Boolean Cancel,
            UInt32 dwFlags, String bstrUrlContext, String bstrUrl)
        {
            Cancel = true;
        }
        private void Browser_Navigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            if (_bClosing) return;
            Browser b = (Browser)sender;
            // A failed navigation ends on navcancl.htm, so the centre overlay, when StartShowTV
            // made one, shows the network error instead of a countdown.
            if (b.Document.Url.OriginalString.Contains("ieframe.dll/navcancl.htm"))
            {
                if (_wndCenter != null) _wndCenter.OnNavigateFailed();
                return;
            }
            // For TV shows, the timer starts the countdown once per new part. Other pages restart
            // it on every completed navigation, using App's ad seconds.
            if (_bIsTV) return;
            _wndCenter.StartShow(((App)Application.Current)._nADVSeconds);
        }
        /// <summary>
        /// New windows are refused unless click mode is on.
        /// </summary>
        private void Browser_NewWindow(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (_bEnableWebClick) return;
            e.Cancel = true;
        }
        private void Browser_ProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
        {
            if (_bClosing) return;
            Browser b = (Browser)sender;
            switch (b.ReadyState)
            {
                case WebBrowserReadyState.Uninitialized:
                    break;
                case WebBrowserReadyState.Loading:
                    break;
                case WebBrowserReadyState.Loaded:
                    break;
                case WebBrowserReadyState.Interactive:
                    break;
                case WebBrowserReadyState.Complete:
                    break;
            }
            if (b.ReadyState == WebBrowserReadyState.Complete)
            {
            }
        }

        /// <summary>
        /// Every two seconds, once the top overlay is loaded, shows the page title in the top bar,
        /// or the current part's display name when it has one. A navigation-cancelled title is
        /// handed to the centre overlay's error prompt.
        /// </summary>
        private void _myTimer_Tick(object sender, EventArgs e)
        {
            if (_bClosing) return;
            if (_wndTop != null && _wndTop.IsLoaded)
            {
                try
                {
                    if (myBrowser.DocumentTitle.Length <= 0)
                        return;
                    _wndTop.txtTitle.Text = myBrowser.DocumentTitle;
                    if (myBrowser.DocumentTitle.Contains("导航已取消"))
                    {
                        _wndCenter.OnNavigateFailed();
                        return;
                    }
                    if (((App)Application.Current)._CurrentTVPart._item.ItemDispName.Length > 0)
                    {
                        _wndTop.txtTitle.Text = ((App)Application.Current)._CurrentTVPart._item.ItemDispName;
                    }
                }
                catch (Exception eMaybe)
                {
                    // Any error while reading the document ends this tick; the next tick tries
                    // again.
                    System.Console.Write(eMaybe.ToString());
                    return;
                }
                // A non-zero handle means a fullscreen Flash window is open.
                IntPtr hwndFlm = PDSAWindow.FindWindow("ShockwaveFlashFullScreen", null);
                if (_bIsTV)
                {
                    // The title is expected to start with _strTitleKey; only the text after it is
                    // searched for a part number. A title shorter than the key leaves no text.
                    int nHead = _strTitleKey.Length;
                    // Acts only when the title differs from the last one handled, so each page
                    // title is processed once.
                    if (strWebTitle != myBrowser.DocumentTitle)
                    {
                        strWebTitle = myBrowser.DocumentTitle;

                        string s = GetPart(myBrowser.DocumentTitle.Substring(Math.Min(nHead, myBrowser.DocumentTitle.Length)));
                        // ESC is sent to leave Flash fullscreen before the page changes or the
                        // countdown shows.
                        if (hwndFlm != IntPtr.Zero)
                        {
                            try
                            {
                                SendKeys.SendWait("{ESC}");
                            }
                            catch (Exception eKey)
                            {
                                System.Console.Write(eKey.ToString());
                                // Forgets the title, so the next tick handles it again.
                                strWebTitle = "";
                                return;
                            }
                        }
                        // nSecondREQ starts at App's ad seconds and goes to IsMyPart by reference;
                        // the value it holds afterwards is the countdown length used below.
                        int nSecondREQ = ((App)Application.Current)._nADVSeconds;
                        if (!((App)Application.Current)._CurrentTVItem.IsMyPart(s, ref nSecondREQ))
                        {
                            // The page is not one of the item's parts, so go to the part after the
                            // current one. Its ad seconds are used, or the item's default when it
                            // has none. When no next part is returned, go to a blank page instead.
                            // The new title is handled on a later tick.
                            MyItemPart oNext = new MyItemPart();
                            if (((App)Application.Current)._CurrentTVItem.GetNextPart(_strCurrentPart, ref oNext))
                            {
                                myBrowser.TryNavigate(oNext.ItemURL);

                                if (oNext.ItemADVSeconds.Length > 0)
                                    ((App)Application.Current)._nADVSeconds = Convert.ToInt32(oNext.ItemADVSeconds);
                                else
                                    ((App)Application.Current)._nADVSeconds = Convert.ToInt32(((App)Application.Current)._CurrentTVItem._Item.ItemADVTime);
                            }
                            else
                            {
                                myBrowser.TryNavigate("about:blank");
                            }

                            return;
                        }
                        // A new, non-empty part number starts its countdown and is announced
                        // through App's message broker; the same number seen again starts nothing.
                        if (s.Length > 0 && s != _strCurrentPart)
                        {
                            _strCurrentPart = s;
                            _wndCenter.StartShow(nSecondREQ);
                            ((App)Application.Current).MessageBroker.SendMessage(new PDSA.MessageBroker.PDSAMessageBrokerMessage("PartSetByPartNumberAuto", s));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called by the centre overlay when its countdown ends. Scrolls the page down by _nScrollY
        /// pixels through the MSHTML document; with zero, nothing happens.
        /// </summary>
        public void MaybeScroll()
        {
            if (_nScrollY > 0)
            {
                HtmlDocument document = myBrowser.Document;
                mshtml.IHTMLDocument2 dom = (mshtml.IHTMLDocument2)document.DomDocument;
                dom.parentWindow.scrollBy(0, _nScrollY);
            }
        }
        /// <summary>
        /// Ends click mode and shows the five overlays again.
        /// </summary>
        private void _myTimerDisableClick_Tick(object sender, EventArgs e)
        {
            _myTimerDisableClick.Stop();
            _bEnableWebClick = false;
            _wndTop.Show();
            _wndCenter.Show();
            _wndLeft.Show();
            _wndRight.Show();
            _wndBottom.Show();
        }

        /// <summary>
        /// Marker file in the current directory that exists while a show runs: StartShowTV creates
        /// it and EndShow deletes it.
        /// </summary>
        public string _strOnlinePlaying = PDSAFileCommon.GetCurrentDirectory() + @"\OnlinePlaying.dat";

        /// <summary>
        /// Starts a show of App's current TV item at strURL. The zero rectangle and click point set
        /// in App first stay there when the item's rectangle is malformed or all zero. In that case
        /// the method returns after navigating, with no overlays made and the title timer not
        /// started.
        /// </summary>
        public void StartShowTV(string strURL)
        {
            _bIsTV = true;
            _strCurrentPart = "";
            _bClosing = false;
            // Cleared at every start, even one that returns early below, so EndShow runs once per
            // show.
            _bEndShowed = false;
            Show();
            _wndBack.Owner = App.Current.MainWindow;
            _wndBack.Show();

            ((App)Application.Current)._rcCenter = new Rect(0, 0, 0, 0);
            ((App)Application.Current)._ptClick = new Point(0, 0);

            myBrowser.TryNavigate(strURL);
            if (!File.Exists(_strOnlinePlaying))
            {
                FileStream file = File.Create(_strOnlinePlaying);  //创建一个新文件
                file.Close();//释放资源
            }
            string strOpRect = ((App)Application.Current)._CurrentTVItem._Item.ItemOpRect;
            // ItemOpRect holds four comma-separated integers: left, top, right, bottom. A
            // non-numeric field makes Convert.ToInt32 throw out of this method.
            string[] sRect = strOpRect.Split(',');
            if (sRect.Count() != 4)
                return;
            if (Convert.ToInt32(sRect[0]) == 0 & Convert.ToInt32(sRect[1]) == 0 
                & Convert.ToInt32(sRect[2]) == 0 & Convert.ToInt32(sRect[3]) == 0
                )
                return;
            // ItemPT sets App's click point only when it has exactly two fields, x and y.
            string strPT = ((App)Application.Current)._CurrentTVItem._Item.ItemPT;
            string[] sPT = strPT.Split(',');
            if (sPT.Count() == 2)
            {
                ((App)Application.Current)._ptClick.X = Convert.ToInt32(sPT[0]);
                ((App)Application.Current)._ptClick.Y = Convert.ToInt32(sPT[1]);
            }

            ((App)Application.Current)._rcCenter.Width = Convert.ToInt32(sRect[2]) - Convert.ToInt32(sRect[0]);
            ((App)Application.Current)._rcCenter.Height = Convert.ToInt32(sRect[3]) - Convert.ToInt32(sRect[1]);
            ((App)Application.Current)._rcCenter.Y = Convert.ToInt32(sRect[1]);
            ((App)Application.Current)._rcCenter.X = (SystemParameters.PrimaryScreenWidth*((App)Application.Current)._thisDpiWidthFactor - ((App)Application.Current)._rcCenter.Width)/2;
            // Countdown length comes from the current part's own ad seconds when set, otherwise
            // from the item's default ItemADVTime.
            if (((App)Application.Current)._CurrentTVPart._item.ItemADVSeconds.Length > 0)
                ((App)Application.Current)._nADVSeconds = Convert.ToInt32(((App)Application.Current)._CurrentTVPart._item.ItemADVSeconds);
            else
                ((App)Application.Current)._nADVSeconds = Convert.ToInt32(((App)Application.Current)._CurrentTVItem._Item.ItemADVTime);
            // Title prefix that is skipped before GetPart looks for a part number.
            _strTitleKey = ((App)Application.Current)._CurrentTVItem._Item.ItemTitleKey;
            _nScrollY = 0;
            int nUTHeight = (int)(Convert.ToDouble(sRect[3]) / ((App)Application.Current)._thisDpiHeightFactor);
            // Worked example: rect "100,300,1380,1020" on a 1920-wide screen with factor 1 gives
            // width 1280, height 720 and Y 300. X is (1920 − 1280) / 2 = 320, because the
            // rectangle is centred and its left value only sets width. As 300 > 200, the page will
            // scroll by 200 and the rectangle moves up to Y 100, with scroll bars on.
            if (((App)Application.Current)._rcCenter.Y > 200)
            {
                _nScrollY = (int)((App)Application.Current)._rcCenter.Y - 100;
                ((App)Application.Current)._rcCenter.Y = 100;
                myBrowser.ScrollBarsEnabled = true;
            }
            // Overlays are made only now, after _rcCenter is final, because the centre and bottom
            // overlays read it in their Loaded handlers.
            _wndCenter = new wndOverlayCenter();
            _wndCenter.Owner = this;
            _wndCenter.Show();
            _wndLeft = new wndOverLeft();
            _wndLeft.Owner = this;
            _wndLeft.Show();
            _wndTop = new wndOverTop();
            _wndTop.Owner = this;
            _wndTop.Show();
            _wndRight = new wndOverRight();
            _wndRight.Owner = this;
            _wndRight.Show();
            _wndBottom = new wndOverBottom();
            _wndBottom.Owner = this;
            _wndBottom.Show();
            // Stop then Start restarts the two-second interval from this call.
            _myTimer.Stop();
            _myTimer.Start();
        }

        /// <summary>
        /// Ends the show once; later calls return at once until StartShowTV runs again.
        /// </summary>
        public void EndShow()
        {
            if (_bEndShowed) return;
            if (((App)Application.Current)._wndPrisaTixPowerStart != IntPtr.Zero) PDSAWindow.ShowWindow(((App)Application.Current)._wndPrisaTixPowerStart, 0); 	//  0: SW_HIDE	  1: SW_SHOW	  2	:SW_MINIMIZE
            if (File.Exists(_strOnlinePlaying))
            {
                File.Delete(_strOnlinePlaying);
            }
            _myTimerDisableClick.Stop();
            _myTimer.Stop();
            // Set before navigating to the blank page so the browser handlers ignore that
            // navigation.
            _bClosing = true;
            myBrowser.TryNavigate("about:blank");
            if (_wndBack != null) _wndBack.Close();
            if (_wndTop != null) _wndTop.Close();
            if (_wndCenter != null) _wndCenter.Close();
            if (_wndLeft != null) _wndLeft.Close();
            if (_wndRight != null) _wndRight.Close();
            if (_wndBottom != null) _wndBottom.Close();
            Close();
            // Set last, so if a step above throws, EndShow can still run again.
            _bEndShowed = true;
        }
	}
}
