/*
 * Hosts one edition of the online catalogue (story, video, song or free song), chosen from
 * App._onlineType when the window loads, and downloads the files it shows. Loading sets the
 * edition's paths, title and layout, then starts three dispatcher timers: one that fires once and
 * runs LoadInit, NeedDownload and LoadTV in that order, a one-second watchdog that closes the
 * program when its flag file or launcher window disappears, and a ten-second memory trim. LoadInit
 * decides through _bMustUpdateVideoXml whether the catalogue must be fetched again. LoadTV then
 * fetches the catalogue and each item's image, XML and text files through DownloadFile, and fills
 * the matching home control. A marker file written only after a complete download lets later
 * starts skip fetching; messages from the App's broker drive selection and playback, and closing
 * saves data and removes the edition's flag file.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.IO;
using System.Text;
using System.Diagnostics;
using System.Windows.Media;
using System.Linq;
using System.Windows.Input;
using System.Runtime.InteropServices;
using System.Windows.Threading;
using System.Windows.Interop;
using PDSA.MessageBroker;
using PDSA.Common;
using System.Windows.Navigation;



namespace OnlineVideo
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Win32 call used by FlushMemory; passing -1 for both sizes asks Windows to trim as many
        /// pages as it can from the process working set.
        /// </summary>
        [DllImport("Kernel32.dll")]
        public static extern bool SetProcessWorkingSetSize(IntPtr handle, IntPtr a, IntPtr b);
        DispatcherTimer _TimerMem = new DispatcherTimer();


        public const string _strURLRoot = "http://www.mainsite.example/OnlineVideo/data/";
        public const string _strURLRoot_Free = "http://www.freesite.example/OnlineVideo/data/";

        /// <summary>
        /// Both branches of LoadInit read this path, and it is also where
        /// GetDescXmlFromServer("init.txt") saves the server copy, so the non-free editions
        /// overwrite it on every start.
        /// </summary>
        string _strLocalFilePathInit = PDSAFileCommon.GetCurrentDirectory() + "\\OnlineVideoData\\init.txt";
        /// <summary>
        /// Only its creation time is read: LoadInit counts the advertising period from it.
        /// </summary>
        string _strFirstRunFile = PDSAFileCommon.GetCurrentDirectory() + "\\first.dat";
        /// <summary>
        /// When present, the free song edition treats the catalogue as outdated; _TimerHttp_Tick
        /// deletes it after a complete download.
        /// </summary>
        string _strXMLMustUpdateOV = PDSAFileCommon.GetCurrentDirectory() + "\\UpdateXmlOV.dat";

        bool _bFlashNotInstall = false;
        DateTime _dtLimitBegin = DateTime.MinValue;

        public MainWindow()
        {
            InitializeComponent();

            // All three timers start at the end of Window_Loaded: a 10-second memory trim, a
            // 1-second watchdog, and a 500 ms delay before the first server contact that stops
            // itself on its first tick.
            _TimerMem.Interval = TimeSpan.FromMilliseconds(10000);
            _TimerMem.Tick += _TimerMem_Tick;

            _TimerPrisaTix.Interval = TimeSpan.FromSeconds(1);
            _TimerPrisaTix.Tick += _TimerPrisaTix_Tick;

            _TimerHttp.Interval = TimeSpan.FromMilliseconds(500);
            _TimerHttp.Tick += _TimerHttp_Tick;
        }

        void _TimerMem_Tick(object sender, EventArgs e)
        {
            FlushMemory();
        }

        public void FlushMemory()
        {
            // A full collection and the finalizer wait run before the trim, so memory released by
            // finalizers is already gone when the pages are trimmed.
            GC.Collect();
            GC.WaitForPendingFinalizers();

            // The trim is a Windows NT API, so other platforms get only the collection.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, (IntPtr)(-1), (IntPtr)(-1));
            }
        }

        DispatcherTimer _TimerHttp = new DispatcherTimer();
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Each edition sets four values used later: the download marker file, the local
            // catalogue path, the catalogue file name on the server, and the window title. The
            // local path is always OnlineVideoData\ plus that file name, which is exactly where
            // GetDescXmlFromServer saves it.
            switch ((Application.Current as App)._onlineType)
            {
                case App.EOnlineType.Story:
                    myTVHome.Visibility = Visibility.Visible;
                    mySongHome.Visibility = Visibility.Hidden;//Dont hide,break the scrollviewer!!!
                    _strDownloadCheckFile = PDSAFileCommon.GetExeDirectory() + "\\OnlineStoryDownload.dat";
                    _strLocalFilePathTV = PDSAFileCommon.GetCurrentDirectory() + "\\OnlineVideoData\\Story.xml";
                    _strURLFile = "Story.xml";
                    this.Title = "PrisaTix_OnlineStory";
                    break;
                case App.EOnlineType.Video:
                    // Video and both song editions start only while their flag file exists;
                    // without it the window closes and the application shuts down before anything
                    // else is set up. Story has no such check.
                    if (!File.Exists(App._strOnlineVideoFile))
                    {
                        this.Close();
                        Application.Current.Shutdown();
                        return;
                    }
                    myTVHome.Visibility = Visibility.Visible;
                    mySongHome.Visibility = Visibility.Hidden;//Dont hide,break the scrollviewer!!!
                    _strDownloadCheckFile = PDSAFileCommon.GetExeDirectory() + "\\OnlineVideoDownload.dat";
                    _strLocalFilePathTV = PDSAFileCommon.GetCurrentDirectory() + "\\OnlineVideoData\\Video.xml";
                    _strURLFile = "Video.xml";
                    this.Title = "PrisaTix_OnlineVideo";
                    break;
                case App.EOnlineType.Song:
                    if (!File.Exists(App._strOnlineSongFile))
                    {
                        this.Close();
                        Application.Current.Shutdown();
                        return;
                    }
                    myTVHome.Visibility = Visibility.Hidden;//Dont hide,break the scrollviewer!!!
                    mySongHome.Visibility = Visibility.Visible;
                    _strDownloadCheckFile = PDSAFileCommon.GetExeDirectory() + "\\OnlineSongDownload.dat";
                    _strLocalFilePathTV = PDSAFileCommon.GetCurrentDirectory() + "\\OnlineVideoData\\Song.xml";
                    _strURLFile = "Song.xml";
                    this.Title = "PrisaTix_OnlineSong";
                    break;
                case App.EOnlineType.Song_Free:
                    if (!File.Exists(App._strOnlineSongFile_Free))
                    {
                        this.Close();
                        Application.Current.Shutdown();
                        return;
                    }
                    myTVHome.Visibility = Visibility.Hidden;//Dont hide,break the scrollviewer!!!
                    mySongHome.Visibility = Visibility.Visible;
                    // Song and Song_Free share the same marker and catalogue file, so a complete
                    // download in one edition also counts for the other.
                    _strDownloadCheckFile = PDSAFileCommon.GetExeDirectory() + "\\OnlineSongDownload.dat";
                    _strLocalFilePathTV = PDSAFileCommon.GetCurrentDirectory() + "\\OnlineVideoData\\Song.xml";
                    _strURLFile = "Song.xml";
                    this.Title = "PrisaTix_OnlineSong_Free";
                    break;
                // An unknown edition ends the program at once.
                default:
                    Application.Current.Shutdown();
                    this.Close();
                    return;
            }

            (Application.Current as App).MessageBroker.MessageReceived += MessageBroker_MessageReceived;

            // Content stays hidden behind the wait text until _TimerHttp_Tick has loaded the
            // catalogue.
            bdContent.Visibility = Visibility.Hidden;

            txtWait.Text = "正在联系服务器，请稍候...";

            // TransformToDevice maps device-independent units to pixels; M11 and M22 are the
            // horizontal and vertical scale, e.g. 1.5 at 144 DPI. They are stored on App for other
            // windows, such as wndOverLeft, which divides by the width factor.
            PresentationSource source = PresentationSource.FromVisual(this);
            Matrix m = source.CompositionTarget.TransformToDevice;
            (Application.Current as App)._thisDpiWidthFactor = m.M11;
            (Application.Current as App)._thisDpiHeightFactor = m.M22;

            (Application.Current as App)._wndTimelimit = new wndTimelimit();
            (Application.Current as App)._wndTimelimit.Owner = this;

            // The window sits one unit from the left and 61 from the top and leaves a 75-unit band
            // at the bottom; on a 1920 x 1080 primary screen that gives 1918 x 944.
            WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            Left = 1;
            Top = 61;
            this.Height = SystemParameters.PrimaryScreenHeight - 61 - 75;
            this.Width = SystemParameters.PrimaryScreenWidth - 2;
            // The free song edition leaves a 50-unit bottom band, or 80 without the children-mode
            // file: heights of 969 or 939 on a 1080 screen.
            if ((Application.Current as App)._onlineType == App.EOnlineType.Song_Free)
            {
                if (File.Exists((Application.Current as App)._strChildrenModeFile))
                {
                    this.Height = SystemParameters.PrimaryScreenHeight - 61 - 50;
                }
                else
                {
                    this.Height = SystemParameters.PrimaryScreenHeight - 61 - 50 - 30;
                }
            }


            // Started last, after every path and field above is set, because the ticks read them.
            _TimerMem.Start();
            _TimerHttp.Start();
            _TimerPrisaTix.Start();
        }

        /// <summary>
        /// Any existing copy is deleted before the request, so a failed download never leaves the
        /// previous version in place. This returns true only after the stream has been read to its
        /// end, and false on any exception, after deleting what was written.
        /// </summary>
        static bool DownloadFile(string fileURL, string filePathLocal)
        {
            // A URL shorter than three characters, such as an empty image address, fails before
            // anything on disk changes.
            if (fileURL.Length < 3) return false;
            // The target folder is created when missing, e.g. OnlineVideoData\images on a first
            // run.
            if (!Directory.Exists(Path.GetDirectoryName(filePathLocal))) Directory.CreateDirectory(Path.GetDirectoryName(filePathLocal));
            if (File.Exists(filePathLocal))
            {
                File.Delete(filePathLocal);
            }

            // Copies in 8 KB blocks; Read returns 0 only at the end of the stream, which ends the
            // loop.
            byte[] buf = new byte[8192];
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(fileURL);
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (FileStream fs = new FileStream(filePathLocal, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read))
                {
                    int n = 0;
                    do
                    {
                        n = stream.Read(buf, 0, buf.Length);
                        if (n != 0)
                        {
                            fs.Write(buf, 0, n);
                        }
                    } while (n > 0);
                }
            }
            catch (Exception ex)
            {
                // Network and file errors both land here. The partial file is removed so that
                // later existence checks, such as LoadTV's for images and text, do not take it for
                // a finished download.
                System.Console.WriteLine(ex.ToString());
                File.Delete(filePathLocal);
                return false;
            }
            return true;
        }

        public bool GetDescXmlFromServer(string strFileName)
        {
            // The free song edition fetches from its own server root, so "Song.xml" resolves
            // against _strURLRoot_Free there and against _strURLRoot in every other edition.
            string fileURL = _strURLRoot + strFileName;
            if ((Application.Current as App)._onlineType == App.EOnlineType.Song_Free) fileURL = _strURLRoot_Free + strFileName;

            // Saved under OnlineVideoData with the same name, which is the path
            // _strLocalFilePathTV and _strLocalFilePathInit point to for the catalogue and
            // init.txt.
            string filePathLocal = PDSAFileCommon.GetCurrentDirectory() + "\\OnlineVideoData\\" + strFileName;
            if (File.Exists(filePathLocal)) File.Delete(filePathLocal);
            if (!DownloadFile(fileURL, filePathLocal))
            {
                System.Console.WriteLine(string.Format("Download {0} failed", strFileName));
                return false;
            }
            return true;

        }

        /// <summary>
        /// Marker written by _TimerHttp_Tick after a complete download and deleted after a partial
        /// one; its absence forces the next start to fetch everything again.
        /// </summary>
        string _strDownloadCheckFile = "";

        /// <summary>
        /// Returns true when either the catalogue XML or the marker is missing, e.g. on a first run
        /// or after a start whose item downloads partly failed.
        /// </summary>
        private bool NeedDownload()
        {
            if (!File.Exists(_strLocalFilePathTV)) return true;
            if (!File.Exists(_strDownloadCheckFile)) return true;
            return false;
        }

        string _strLocalFilePathTV = "";

        /// <summary>
        /// Cleared by LoadTV for any item that could not be fetched or whose name falls outside the
        /// data folders; _TimerHttp_Tick resets it to true before each load.
        /// </summary>
        bool _bAllDownloadOK = true;
        bool _bNeedDownload = true;
        string _strURLFile = "";
        /// <summary>
        /// Set by LoadInit; forces a fresh catalogue and item download even when NeedDownload found
        /// everything present.
        /// </summary>
        bool _bMustUpdateVideoXml = false;


        private bool LoadTV()
        {
            // All downloads below run synchronously on the UI thread, so the wait cursor shows for
            // their whole duration.
            using (new WaitCursor())
            {
                if (_bNeedDownload || _bMustUpdateVideoXml)
                {
                    // The catalogue is fetched only when needed or forced; otherwise the copy from
                    // an earlier complete run is reused.
                    if (!GetDescXmlFromServer(_strURLFile))
                    {
                        txtWait.Text = "连接服务器失败，请检查网络或稍后重试!";
                        txtWait.Foreground = System.Windows.Media.Brushes.Red;
                        txtWait.Visibility = Visibility.Visible;
                        return false;
                    }
                }

                if (!File.Exists(_strLocalFilePathTV))
                {
                    txtWait.Text = "数据错误！";
                    txtWait.Foreground = System.Windows.Media.Brushes.Red;
                    txtWait.Visibility = Visibility.Visible;
                    return false;
                }

                (Application.Current as App)._itemManagerTV = new MyItemManager(_strLocalFilePathTV);
                (Application.Current as App)._itemManagerTV.LoadAll();

                // Item files are fetched only under the same condition as the catalogue.
                if (_bNeedDownload || _bMustUpdateVideoXml)
                {
                    foreach (MyItem item in (Application.Current as App)._itemManagerTV.DataCollection)
                    {
                        // All three local files are named after ItemName: images\<name>.jpg,
                        // xml\<name>.xml and text\<name>.txt under OnlineVideoData.
                        string strImageLocalPath = PDSAFileCommon.GetCurrentDirectory() + "\\OnlineVideoData\\" + "images\\" + item.ItemName + ".jpg";
                        string strImageURL = item.ItemImage;
                        // Each path must resolve inside its own folder. A name that would leave
                        // it, e.g. one containing ..\, skips the item and marks the run
                        // incomplete.
                        if (!IsPathInFolder(PDSAFileCommon.GetCurrentDirectory() + "\\OnlineVideoData\\" + "images\\", strImageLocalPath)
                            || !IsPathInFolder(PDSAFileCommon.GetCurrentDirectory() + "\\OnlineVideoData\\" + "xml\\", PDSAFileCommon.GetCurrentDirectory() + "\\OnlineVideoData\\" + "xml\\" + item.ItemName + ".xml")
                            || !IsPathInFolder(PDSAFileCommon.GetCurrentDirectory() + "\\OnlineVideoData\\" + "text\\", PDSAFileCommon.GetCurrentDirectory() + "\\OnlineVideoData\\" + "text\\" + item.ItemName + ".txt"))
                        {
                            _bAllDownloadOK = false;
                            continue;
                        }
                        // Images already on disk are kept, so only new items cost an image
                        // download.
                        if (!File.Exists(strImageLocalPath))
                        {
                            // A failed image skips the item's XML and text as well.
                            if (!DownloadFile(strImageURL, strImageLocalPath))
                            {
                                _bAllDownloadOK = false;
                                continue;
                            }
                        }


                        // The XML and text addresses are derived from the image address, e.g.
                        // …/images/A.jpg becomes …/xml/A.xml and …/text/A.txt.
                        string strXMLURL = strImageURL.Replace("/images/", "/xml/").Replace(".jpg", ".xml");
                        int iAdd = Convert.ToInt32(item.ItemPartsAdd);
                        // The item XML is fetched only when ItemPartsAdd is negative, and then on
                        // every download run, replacing any existing copy. A failure here marks
                        // the run incomplete but still lets the text file be tried.
                        if (iAdd < 0)
                        {
                            strImageLocalPath = PDSAFileCommon.GetCurrentDirectory() + "\\OnlineVideoData\\" + "xml\\" + item.ItemName + ".xml";
                            if (!DownloadFile(strXMLURL, strImageLocalPath))
                            {
                                _bAllDownloadOK = false;
                            }
                        }

                        // Text files, like images, are downloaded only when missing.
                        strImageLocalPath = PDSAFileCommon.GetCurrentDirectory() + "\\OnlineVideoData\\" + "text\\" + item.ItemName + ".txt";
                        string strTXTURL = strImageURL.Replace("/images/", "/text/").Replace(".jpg", ".txt");
                        if (!File.Exists(strImageLocalPath))
                        {
                            if (!DownloadFile(strTXTURL, strImageLocalPath))
                            {
                                _bAllDownloadOK = false;
                            }
                        }

                    }
                }

                // Both song editions use the song home control; Story and Video use the TV one.
                if ((Application.Current as App)._onlineType == App.EOnlineType.Song || (Application.Current as App)._onlineType == App.EOnlineType.Song_Free)
                {
                    mySongHome.Load();
                }
                else
                {
                    myTVHome.Load();
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true when strPath, once made absolute, lies under strFolder. The folder gets a
        /// trailing separator first, so C:\d\images does not match C:\d\images2\x.jpg. The
        /// comparison ignores case, and any path GetFullPath rejects yields false.
        /// </summary>
        private static bool IsPathInFolder(string strFolder, string strPath)
        {
            try
            {
                string strBase = Path.GetFullPath(strFolder);
                if (!strBase.EndsWith(Path.DirectorySeparatorChar.ToString())) strBase += Path.DirectorySeparatorChar;
                return Path.GetFullPath(strPath).StartsWith(strBase, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                return false;
            }
        }

        DispatcherTimer _TimerPrisaTix = new DispatcherTimer();

        /// <summary>
        /// The program ends itself when the launcher deletes the edition's flag file, or when the
        /// launcher whose window handle started it is gone.
        /// </summary>
        void _TimerPrisaTix_Tick(object sender, EventArgs e)
        {
            bool bExit = false;
            // Story has no flag-file case, so it ends only through the window check below.
            switch ((Application.Current as App)._onlineType)
            {
                case App.EOnlineType.Video:
                    bExit = !File.Exists(App._strOnlineVideoFile);
                    break;
                case App.EOnlineType.Song:
                    bExit = !File.Exists(App._strOnlineSongFile);
                    break;
                case App.EOnlineType.Song_Free:
                    bExit = !File.Exists(App._strOnlineSongFile_Free);
                    break;
            }
            // The free song edition skips the launcher-window check and ends only when its flag
            // file is removed.
            if ((Application.Current as App)._onlineType != App.EOnlineType.Song_Free
                && !Unmanaged.ApiIsWindow((Application.Current as App)._wndPrisaTixPowerStart))
            {
                bExit = true;
            }

            if (bExit)
            {
                // Reuses the close button handler with no event arguments, which closes the window
                // and shuts the application down.
                btClose_Click(this, null);
            }
        }

        private bool LoadInit()
        {
            // Reset on each call so the flag reflects only this start's checks.
            _bMustUpdateVideoXml = false;

            // 增加试看功能
            if ((Application.Current as App)._onlineType == App.EOnlineType.Song_Free)
            {
                // In this edition the forced-update file alone decides the refresh; field 0 of
                // init.txt is not compared.
                if (File.Exists(_strXMLMustUpdateOV))
                {
                    // 删除XML重新下载
                    _bMustUpdateVideoXml = true;
                }

                // The free song edition never fetches init.txt from the server; it reads the copy
                // already on disk and fails if there is none.
                if (!File.Exists(_strLocalFilePathInit))
                {
                    PDSAGlobal.Log("_strLocalFilePathInit unexist!");
                    txtWait.Text = "联系服务器失败，请检查网络并重新启动程序！";
                    txtWait.Foreground = System.Windows.Media.Brushes.Red;
                    txtWait.Visibility = Visibility.Visible;
                    return false;
                }

                string strLocalContent = File.ReadAllText(_strLocalFilePathInit);
                string[] strArrInit = strLocalContent.Split(',');
                // Fewer than four comma-separated fields is a data error; fields 1 to 3 are parsed
                // below as integers, and a non-numeric value is caught and reported as the same
                // error.
                if (strArrInit.Count() < 4)
                {
                    txtWait.Text = "数据错误！";
                    txtWait.Foreground = System.Windows.Media.Brushes.Red;
                    txtWait.Visibility = Visibility.Visible;
                    return false;
                }

                try
                {
                    int nEnableADV = Convert.ToInt32(strArrInit[1]);	// 是否开启广告
                    int nADVSeconds = Convert.ToInt32(strArrInit[2]);	// 广告全屏时长s
                    int nADVDays = Convert.ToInt32(strArrInit[3]);		// 广告周期
                    if (nEnableADV != 0)
                    {
                        // Without the first-run file no advertising window shows, whatever
                        // init.txt says.
                        if (File.Exists(_strFirstRunFile))
                        {
                            DateTime timeBegin = File.GetCreationTime(_strFirstRunFile);
                            DateTime timeEnd = timeBegin + TimeSpan.FromDays(nADVDays);
                            TimeSpan ts = timeEnd - DateTime.Now;

                            // TimeSpan.Days truncates toward zero, so with 12 hours left ts.Days
                            // is already 0 and the window shows. With a 7-day period and a
                            // first-run file created 10 days ago, ts.Days is -3.
                            if (ts.Days <= 0)
                            {
                                wndFullScreenADV wndADV = new wndFullScreenADV(nADVSeconds);
                                wndADV.Show();
                            }
                        }
                    }

                    PDSAGlobal.Log(string.Format("nEnableADV={0},nADVSeconds={1},nADVDays={2},_bMustUpdateVideoXml={3}",
                        nEnableADV, nADVSeconds, nADVDays, _bMustUpdateVideoXml));
                }
                catch (Exception ex)
                {
                    System.Console.Write(ex.ToString());
                    txtWait.Text = "数据错误！";
                    txtWait.Foreground = System.Windows.Media.Brushes.Red;
                    txtWait.Visibility = Visibility.Visible;
                    return false;
                }
            }
            else
            {
                string strInitServer = "";
                string strInitLocal = "";
                // The local copy is read before the download because GetDescXmlFromServer deletes
                // and overwrites this same file; an absent file leaves an empty string.
                if (File.Exists(_strLocalFilePathInit)) strInitLocal = File.ReadAllText(_strLocalFilePathInit);


                using (new PDSA.Common.WaitCursor())
                {
                    if (!GetDescXmlFromServer("init.txt"))
                    {
                        txtWait.Text = "连接服务器失败，请检查网络或稍后重试!";
                        txtWait.Foreground = System.Windows.Media.Brushes.Red;
                        txtWait.Visibility = Visibility.Visible;

                        return false;
                    }
                }

                if (!File.Exists(_strLocalFilePathInit))
                {
                    txtWait.Text = "数据错误！";
                    txtWait.Foreground = System.Windows.Media.Brushes.Red;
                    txtWait.Visibility = Visibility.Visible;
                    return false;
                }
                // After the download the file holds the server copy.
                strInitServer = File.ReadAllText(_strLocalFilePathInit);
                //获得服务器config


                string[] strArrInit = strInitLocal.Split(',');
                string[] strArrInit_Web = strInitServer.Split(',');

                // Only the server copy must have four fields. A short local copy, e.g. the single
                // empty field from a first run, skips the version check and leaves the flag false.
                if (strArrInit_Web.Count() < 4)
                {
                    txtWait.Text = "数据错误！";
                    txtWait.Foreground = System.Windows.Media.Brushes.Red;
                    txtWait.Visibility = Visibility.Visible;
                    return false;
                }

                try
                {
                    if (!(strArrInit.Count() < 4))
                    {
                        int iLocalVersion = Convert.ToInt32(strArrInit[0]);
                        int iServerVersion = Convert.ToInt32(strArrInit_Web[0]);
                        // Field 0 is compared as a version number: server 5 against local 4 forces
                        // a refresh; an equal or lower server value does not.
                        if (iServerVersion > iLocalVersion)
                        {
                            _bMustUpdateVideoXml = true;
                        }
                    }
                }
                catch (Exception ex)
                {
                    System.Console.Write(ex.ToString());
                    txtWait.Text = "数据错误！";
                    txtWait.Foreground = System.Windows.Media.Brushes.Red;
                    txtWait.Visibility = Visibility.Visible;
                    return false;
                }

                PDSAGlobal.Log(string.Format("_bMustUpdateVideoXml={0}", _bMustUpdateVideoXml));
            }

            return true;
        }

        void _TimerHttp_Tick(object sender, EventArgs e)
        {
            // WindowInteropHelper supplies the window's Win32 handle so it can be brought to the
            // foreground, here and again after loading.
            WindowInteropHelper helper = new WindowInteropHelper(this);
            Unmanaged.ApiSetForegroundWindow(helper.Handle);

            // Stopped at once so the load runs only once; a failed start stays on its error text.
            _TimerHttp.Stop();
            if (!LoadInit())
            {
                PDSAGlobal.Log("LoadInit failed");
                return;
            }

            // Evaluated after LoadInit, which sets _bMustUpdateVideoXml, and before LoadTV, which
            // may create the catalogue file.
            _bNeedDownload = NeedDownload();
            _bAllDownloadOK = true;

            if (!LoadTV())
            {
                // This replaces whichever error text LoadTV set.
                txtWait.Text = "联系服务器失败，请检查网络或稍后重试。";
            }
            else
            {
                txtWait.Visibility = Visibility.Hidden;
                bdContent.Visibility = Visibility.Visible;

                Unmanaged.ApiSetForegroundWindow(helper.Handle);

                // A complete download writes the marker and removes the forced-update file, so the
                // next start can reuse the files. A partial one deletes the marker, so
                // NeedDownload returns true next time. Runs that downloaded nothing leave both
                // unchanged.
                if (_bAllDownloadOK)
                {
                    if (_bNeedDownload || _bMustUpdateVideoXml)
                    {
                        if (!File.Exists(_strDownloadCheckFile))
                        {
                            FileStream fileStream = File.Create(_strDownloadCheckFile);
                            fileStream.Close();
                        }

                        if(File.Exists(_strXMLMustUpdateOV))
                        {
                            File.Delete(_strXMLMustUpdateOV);
                        }
                    }
                }
                else
                {
                    if (File.Exists(_strDownloadCheckFile))
                    {
                        File.Delete(_strDownloadCheckFile);
                    }
                }
            }
        }

        private void btClose_Click(object sender, RoutedEventArgs e)
        {
            // Close raises Window_Closed, which saves data and removes the flag file before the
            // shutdown.
            this.Close();
            Application.Current.Shutdown();
        }

        private void btBack_Click(object sender, RoutedEventArgs e)
        {
        }

        private void StackPanel_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {

        }

        void MessageBroker_MessageReceived(object sender, PDSAMessageBrokerEventArgs e)
        {
            // Message names route to the current edition's home control: Story and Video go to
            // myTVHome, both song editions to mySongHome.
            switch (e.MessageName)
            {
                case "PartSetByPartNumberAuto":
                    if ((Application.Current as App)._onlineType != App.EOnlineType.Song && (Application.Current as App)._onlineType != App.EOnlineType.Song_Free)
                    {
                        myTVHome.SelectPartByPartNumber(e.MessageObject.MessageBody);
                    }
                    else
                    {
                        mySongHome.SelectPartByPartNumber(e.MessageObject.MessageBody);
                    }
                    break;
                case "PartChangedAuto":
                    if ((Application.Current as App)._onlineType != App.EOnlineType.Song && (Application.Current as App)._onlineType != App.EOnlineType.Song_Free)
                    {
                        myTVHome.SelectPart(e.MessageObject.MessageBody);
                    }
                    else
                    {
                        mySongHome.SelectPart(e.MessageObject.MessageBody);
                    }
                    break;
                case "ShowSelectedTVContent":
                    if ((Application.Current as App)._onlineType != App.EOnlineType.Song && (Application.Current as App)._onlineType != App.EOnlineType.Song_Free)
                    {
                        myTVHome.Select((Application.Current as App)._CurrentTVItem);
                    }
                    else
                    {
                        mySongHome.Select((Application.Current as App)._CurrentTVItem);
                    }
                    break;
                case "PlayTVContent":
                    if (_bFlashNotInstall)
                    {
                        System.Windows.MessageBox.Show("未安装Adobe Flash Player,不能播放！", "儿童动画片");
                        break;
                    }

                    // App._bReqExit blocks playback and shows the time-limit window created in
                    // Window_Loaded instead.
                    if ((Application.Current as App)._bReqExit)
                    {
                        (Application.Current as App)._wndTimelimit.MyShow("孩子，休息之后才可再看！");
                        break;
                    }

                    // Playback needs both a selected item and a non-empty
                    // App._strLastCartoonTVURL. When both are present, the item's name and part
                    // key are copied into App, and a new browser window owned by this one starts
                    // showing that address.
                    if ((Application.Current as App)._CurrentTVItem == null || (Application.Current as App)._strLastCartoonTVURL == string.Empty)
                    {
                        System.Windows.MessageBox.Show("请先从上面选择需要播放的动画片!", "儿童动画屋");
                        break;
                    }

                    (Application.Current as App)._strLastCartoonTVName = (Application.Current as App)._CurrentTVItem._Item.ItemName;
                    (Application.Current as App)._strURLKeys = (Application.Current as App)._CurrentTVItem._Item.ItemPartKey;
                    (Application.Current as App)._wndBrowser = new wndBrowser();
                    (Application.Current as App)._wndBrowser.Owner = this;
                    (Application.Current as App)._wndBrowser._strURLKeys = (Application.Current as App)._strURLKeys;
                    (Application.Current as App)._wndBrowser.StartShowTV((Application.Current as App)._strLastCartoonTVURL);
                    break;
                default:
                    break;
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // A start that OnStartup refused has no settings, and nothing to end or save.
            if ((Application.Current as App)._itemManagerSettings == null) return;

            // Stopping the watchdog keeps it from closing the window a second time while shutdown
            // runs.
            _TimerMem.Stop();
            _TimerPrisaTix.Stop();
            _TimerMem.Tick -= _TimerMem_Tick;
            // An open browser window is ended before the settings are saved.
            if ((Application.Current as App)._wndBrowser != null)
            {
                (Application.Current as App)._wndBrowser.EndShow();
            }

            try
            {
                (Application.Current as App).MessageBroker.MessageReceived -= MessageBroker_MessageReceived;
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.ToString());
            }

            (Application.Current as App).SaveData();
            // Deleting the edition's flag file means a relaunch needs the file created again,
            // because Window_Loaded refuses to start Video or either song edition without it.
            switch ((Application.Current as App)._onlineType)
            {
                case App.EOnlineType.Story:
                    if (File.Exists(App._strOnlineStoryFile)) File.Delete(App._strOnlineStoryFile);
                    break;
                case App.EOnlineType.Video:
                    if (File.Exists(App._strOnlineVideoFile)) File.Delete(App._strOnlineVideoFile);
                    break;
                case App.EOnlineType.Song:
                    if (File.Exists(App._strOnlineSongFile)) File.Delete(App._strOnlineSongFile);
                    break;
                case App.EOnlineType.Song_Free:
                    if (File.Exists(App._strOnlineSongFile_Free)) File.Delete(App._strOnlineSongFile_Free);
                    break;
                default:
                    Application.Current.Shutdown();
                    this.Close();
                    break;
            }

        }

        /// <summary>
        /// Opens the download page on the server that matches the edition.
        /// </summary>
        private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
        {
            if ((Application.Current as App)._onlineType == App.EOnlineType.Song_Free) PDSAGlobal.WebOpenURL("http://www.freesite.example/FlashDownload.htm");
            else PDSAGlobal.WebOpenURL("http://www.mainsite.example/FlashDownload.htm");
        }

    }
}
