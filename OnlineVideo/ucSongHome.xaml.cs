/*
 * Shows the series tiles and the part buttons of the chosen series, and keeps the App's current
 * part and part URL list in step with them. Load builds one ucTVItem per series that has a cover
 * image. Select fills wrapParts with ucTVPart buttons for a given tile and starts a short timer
 * whose tick selects the first part if none reports itself selected. SelectPart and
 * SelectPartByPartNumber move the orange-red highlight and update the App's current part and last
 * URL, and the play button only broadcasts a message.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

using System.Windows.Threading;

using PDSA.Common;
using PDSA.MessageBroker;

namespace OnlineVideo
{
    /// <summary>
    /// ucSongHome.xaml 的交互逻辑
    /// </summary>
    public partial class ucSongHome : UserControl
    {
        /// <summary>
        /// Multiplies the scroller's ActualWidth, so a value of 1 moves one whole visible page per
        /// click.
        /// </summary>
        const double OFFSET = 1;        // 1 perent for offset

        /// <summary>
        /// Set by the timer tick once any part reports _bSelected, and reset on each Select so the
        /// check starts fresh for the new series.
        /// </summary>
        bool _bSelected = false;
        DispatcherTimer _myTimer = new DispatcherTimer();

        public ucSongHome()
        {
            InitializeComponent();

            // Select starts the timer and the tick stops it at once, so it works as a one-shot 200
            // ms delay.
            _myTimer.Tick += new EventHandler(_myTimer_Tick);
            _myTimer.Interval = TimeSpan.FromMilliseconds(200);
        }

        /// <summary>
        /// 加载
        /// </summary>
        public void Load()
        {
            string JpgFile;

            foreach (MyItem item in (Application.Current as App)._itemManagerTV.DataCollection)
            {
                // Each series needs a JPEG named after its ItemName under OnlineVideoData\images
                // in the current directory. A series without one is skipped entirely, so it gets
                // no tile and no text or XML paths.
                JpgFile = PDSAFileCommon.GetCurrentDirectory() + "\\OnlineVideoData\\images\\" + item.ItemName + ".jpg";
                if (!File.Exists(JpgFile))
                {
                    continue;
                }

                item._jpegPath = JpgFile;
                item._txtPath = PDSAFileCommon.GetCurrentDirectory() + "\\OnlineVideoData\\text\\" + item.ItemName + ".txt";
                item._partXmlPath = PDSAFileCommon.GetCurrentDirectory() + "\\OnlineVideoData\\xml\\" + item.ItemName + ".xml";

                ucTVItem uc = new ucTVItem();
                uc._Item = item;
                stackItems.Children.Add(uc);

                // Only when no series is remembered yet does the first loaded series become the
                // remembered one, stored in lower case; ucTVItem compares the names
                // case-insensitively when it loads.
                if ((Application.Current as App)._strLastCartoonTVName.Length == 0)
                {
                    (Application.Current as App)._strLastCartoonTVName = uc._Item.ItemName.ToLower();
                }
            }
        }

        /// <summary>
        /// 选择某一集
        /// </summary>
        /// <param name="strPartNumber"></param>
        public void SelectPartByPartNumber(string strPartNumber)
        {
            foreach (ucTVPart uc in wrapParts.Children)
            {
                // Matches on the part's ItemName. The old current part goes back to gray before
                // the new one turns orange-red, and the first match ends the search.
                if (uc._item.ItemName == strPartNumber)
                {
                    (Application.Current as App)._CurrentTVPart.Background = Brushes.Gray;

                    uc.Background = Brushes.OrangeRed;
                    (Application.Current as App)._CurrentTVPart = uc;
                    (Application.Current as App)._strLastCartoonTVURL = uc._strURL;

                    return;
                }
            }
        }

        public void SelectPart(string strPartUrl)
        {
            foreach (ucTVPart uc in wrapParts.Children)
            {
                // Works like SelectPartByPartNumber but matches on the URL and does not stop at
                // the first match, so if several parts share a URL the last one ends up current.
                if (uc._strURL == strPartUrl)
                {
                    (Application.Current as App)._CurrentTVPart.Background = Brushes.Gray;

                    uc.Background = Brushes.OrangeRed;
                    (Application.Current as App)._CurrentTVPart = uc;
                    (Application.Current as App)._strLastCartoonTVURL = uc._strURL;
                }
            }
        }

        // 滚动所有
        private void bdPrevPage_MouseEnter(object sender, MouseEventArgs e)
        {
            bdPrevPage.Background = Brushes.Coral;
        }

        private void bdPrevPage_MouseLeave(object sender, MouseEventArgs e)
        {
            bdPrevPage.Background = Brushes.Gray;
        }

        private void bdPrevPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Moves left by one viewport width; bdNextPage moves right by the same amount.
            scrollSelector.ScrollToHorizontalOffset(scrollSelector.HorizontalOffset - scrollSelector.ActualWidth * OFFSET);
        }

        private void bdNextPage_MouseEnter(object sender, MouseEventArgs e)
        {
            bdNextPage.Background = Brushes.Coral;
        }

        private void bdNextPage_MouseLeave(object sender, MouseEventArgs e)
        {
            bdNextPage.Background = Brushes.Gray;
        }

        private void bdNextPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            scrollSelector.ScrollToHorizontalOffset(scrollSelector.HorizontalOffset + scrollSelector.ActualWidth * OFFSET);
        }

        /// <summary>
        /// 选择动画
        /// </summary>
        /// <param name="theTV"></param>
        public void Select(ucTVItem theTV)
        {
            if (theTV == null)
                return;

            _bSelected = false;
            // The panel and the App URL list are cleared first, so afterwards they hold only the
            // parts of theTV. A tile with no part manager leaves both empty.
            wrapParts.Width = 1010;
            wrapParts.Children.Clear();
            (Application.Current as App)._lstCurrentCartoonURLs.Clear();

            if (theTV._ItemManagerPart != null)
            {
                foreach (MyItemPart part in theTV._ItemManagerPart.DataCollection)
                {
                    ucTVPart uc = new ucTVPart();

                    uc._strURL = part.ItemURL;

                    // An empty display name falls back to ItemName.
                    if (part.ItemDispName.Length > 0)
                    {
                        uc.txtName.Text = part.ItemDispName;
                    }
                    else
                    {
                        uc.txtName.Text = part.ItemName;
                    }

                    uc._item = part;

                    // URLs go into the App list in lower case, in the same order as the buttons.
                    wrapParts.Children.Add(uc);

                    // Parts generated without an XML list get a narrower 60-wide box.
                    if (theTV._ItemManagerPart._bNoPartXml)
                    {
                        uc.bdPart.Width = 60;
                    }

                    (Application.Current as App)._lstCurrentCartoonURLs.Add(part.ItemURL.ToLower());
                }
            }

            _myTimer.Start();
        }

        /// <summary>
        /// 选择当前TV
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _myTimer_Tick(object sender, EventArgs e)
        {
            // Stopped first so the check runs once per Select.
            _myTimer.Stop();
            ucTVPart ucPart;

            // 选择
            foreach (object item in wrapParts.Children)
            {
                ucPart = (ucTVPart)item;
                if (ucPart._bSelected)
                {
                    _bSelected = true;
                    break;
                }
            }
            // If no part reports itself selected, the first button is selected through SelectOut.
            // With no parts, nothing happens.
            if ((!_bSelected) && (wrapParts.Children.Count > 0))
            {
                ucPart = (ucTVPart)wrapParts.Children[0];
                ucPart.SelectOut();
            }
        }

        // 播放
        private void bdPlay_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void bdPlay_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Sends "PlayTVContent" with no payload; the playing is done by whatever subscribes to the
        /// broker.
        /// </summary>
        private void bdPlay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            (Application.Current as App).MessageBroker.SendMessage(new PDSAMessageBrokerMessage("PlayTVContent", null));
        }
    }
}
