/*
 * Makes up one series tile: it shows the series name and cover, holds that series' list of parts
 * and answers lookups on it. On Loaded it builds _ItemManagerPart either from the series' XML file
 * or from a numbered URL. If the series matches the App's remembered name, the tile becomes the
 * App's current tile and broadcasts "ShowSelectedTVContent", and a click does the same unless the
 * App asks for a break. IsMyPart, GetNextPart and GetPartNumberByWebTitle all read
 * _ItemManagerPart, so Loaded must have set it first.
 */
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;

using PDSA.MessageBroker;

namespace OnlineVideo
{
    /// <summary>
    /// ucTVItem.xaml 的交互逻辑
    /// </summary>
    public partial class ucTVItem : UserControl
    {
        public MyItem _Item;
        /// <summary>
        /// Stays null when ItemPartsAdd is negative and the XML file is missing, and the lookup
        /// methods below then fail on it.
        /// </summary>
        public MyItemManagerPart _ItemManagerPart = null;

        public ucTVItem()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 鼠标进入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            Background = Brushes.Coral;
        }

        /// <summary>
        /// 鼠标离开
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            // The current tile keeps its orange-red highlight after the hover ends, while other
            // tiles clear theirs.
            if ((Application.Current as App)._CurrentTVItem != this)
                Background = null;
            else
                Background = Brushes.OrangeRed;
        }

        /// <summary>
        /// 可见属性 发生改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((Application.Current as App)._CurrentTVItem == this)
            {
                Background = Brushes.OrangeRed;
            }
            else
            {
                Background = null;
            }
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            txtName.Text = _Item.ItemName;

            if (File.Exists(_Item._jpegPath))
            {
                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.UriSource = new System.Uri(_Item._jpegPath);
                // OnLoad reads the whole image during EndInit so the file is not kept open, and
                // Freeze makes the bitmap read-only and usable from other threads.
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.EndInit();
                bitmap.Freeze();

                imageItem.Source = bitmap;
            }

            int nPartsAdd = System.Convert.ToInt32(_Item.ItemPartsAdd);
            // A negative ItemPartsAdd means the part list comes from the XML file; any other value
            // is passed to LoadNoXML as a count.
            if (nPartsAdd < 0)
            {
                // 从XML读取分集列表
                if (File.Exists(_Item._partXmlPath))
                {
                    _ItemManagerPart = new MyItemManagerPart(_Item._partXmlPath);
                    _ItemManagerPart.LoadAll();
                }
            }
            else
            {
                // 直接把所有的分集下载地址都写在 URL 属性里
                _ItemManagerPart = new MyItemManagerPart(string.Empty);

                // The first part number is the URL's file name without its extension. For
                // ".../12.mp4" the last '/' gives "12.mp4" and the last '.' gives "12", so
                // LoadNoXML gets 12. A name without a dot, or with a stem that is not a number,
                // throws here.
                int offset = _Item.ItemURL.LastIndexOf('/');
                string strFileName = _Item.ItemURL.Substring(offset + 1);
                offset = strFileName.LastIndexOf('.');
                string strPartNumber = strFileName.Substring(0, offset);

                _ItemManagerPart.LoadNoXML(System.Convert.ToInt32(strPartNumber), nPartsAdd, _Item.ItemURL);
            }

            // Compares against the remembered series name without regard to case.
            if ((Application.Current as App)._strLastCartoonTVName.ToLower() == _Item.ItemName.ToLower())
            {
                Background = Brushes.OrangeRed;
                (Application.Current as App)._CurrentTVItem = this;

                // 发送选择Part消息
                (Application.Current as App).MessageBroker.SendMessage(new PDSAMessageBrokerMessage("ShowSelectedTVContent", null));
            }
        }

        /// <summary>
        /// 是否为本动画的分集
        /// </summary>
        /// <param name="strPart"></param>
        /// <returns></returns>
        public bool IsMyPart(string strPart, ref int nADVTime)
        {
            // An empty name never matches.
            if (strPart.Length == 0)
                return false;

            foreach (MyItemPart part in _ItemManagerPart.DataCollection)
            {
                if (strPart == part.ItemName)
                {
                    // nADVTime keeps the caller's value when the part has no advert seconds, and a
                    // value that is not a number throws.
                    if (part.ItemADVSeconds.Length > 0)
                        nADVTime = System.Convert.ToInt32(part.ItemADVSeconds);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 获取下一集
        /// </summary>
        /// <param name="strCurrentPart"></param>
        /// <returns></returns>
        public bool GetNextPart(string strCurrentPart, ref MyItemPart miNext)
        {
            for (int i = 0; i < _ItemManagerPart.DataCollection.Count; ++i)
            {
                MyItemPart part = _ItemManagerPart.DataCollection[i];

                if (strCurrentPart == part.ItemName)
                {
                    // Wraps around: with 3 parts and the current one at index 2, nnext is 3, which
                    // is not below 3, so the first part is returned. With no match, miNext is left
                    // unchanged and the method returns false.
                    int nnext = i + 1;

                    if (nnext < _ItemManagerPart.DataCollection.Count)
                    {
                        miNext = _ItemManagerPart.DataCollection[i + 1];
                    }
                    else
                    {
                        // 最后一集
                        miNext = _ItemManagerPart.DataCollection[0];
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 通过页面title提取集号
        /// </summary>
        /// <param name="strWebTitle"></param>
        /// <returns></returns>
        public string GetPartNumberByWebTitle(string strWebTitle)
        {
            foreach (MyItemPart part in _ItemManagerPart.DataCollection)
            {
                // The first part whose display name occurs in the title wins, so list order
                // matters, and an empty display name matches any title.
                if (strWebTitle.Contains(part.ItemDispName))
                {
                    return part.ItemName;
                }
            }

            return "";
        }

        /// <summary>
        /// 鼠标 左键按下, 选择当前 item
        /// 发送选择当前 Item 消息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // While the App asks for a break, a click only shows the time-limit prompt.
            if ((Application.Current as App)._bReqExit)
            {
                (Application.Current as App)._wndTimelimit.MyShow("孩子，休息之后才可再看！");
                return;
            }

            // Clicking the current tile again does nothing; otherwise the old tile loses its
            // highlight before this one takes over.
            if ((Application.Current as App)._CurrentTVItem != this)
            {
                if ((Application.Current as App)._CurrentTVItem != null)
                    (Application.Current as App)._CurrentTVItem.Background = null;
                Background = Brushes.OrangeRed;
                (Application.Current as App)._CurrentTVItem = this;

                // 发送选择Part消息
                (Application.Current as App).MessageBroker.SendMessage(new PDSAMessageBrokerMessage("ShowSelectedTVContent", null));
            }
        }
    }
}
