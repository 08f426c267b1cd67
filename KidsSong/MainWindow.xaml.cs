/*
 * Runs the main window of a children's song player. It hosts a Flash control to check the
 * installed player, launches a separate online player process and embeds that process's window
 * once it is found, and guards a full-screen child mode behind a password. Loading starts a
 * one-shot timer that fetches a comma-separated init file, which decides whether an ad browser is
 * shown and whether an update marker file is written. Several empty marker files carry state
 * across runs: child mode, first run, install report and online launch. Two flags let code change
 * the child-mode checkbox without its handlers asking for a password.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Diagnostics;
using System.IO;
using System.Net;
using PDSA.MessageBroker;
using PDSA.Common;
using System.Runtime.InteropServices;
using PDSA;


namespace KidsSong
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
		/// <summary>
		/// Win32 call used by FlushMemory; passing -1 for both sizes asks Windows to trim the
		/// process working set.
		/// </summary>
		[DllImport("Kernel32.dll")]
        public static extern bool  
SetProcessWorkingSetSize(IntPtr handle, IntPtr a, IntPtr b);  

        /// <summary>
        /// Base address for files fetched by GetDescXmlFromServer; the file name is appended
        /// directly, so the root must end with a slash.
        /// </summary>
        public const string _strURLRoot = "http://www.kidsvideo.example/OnlineVideo/data/";
        /// <summary>
        /// Page loaded into the ad browser when the fetched init file does not turn ads off.
        /// </summary>
        string _strAdvURL = "http://www.songads.example/free/KidsSong/adv.htm";

        /// <summary>
        /// Empty marker file created when the fetched init file carries a higher first field than
        /// the previous local copy; nothing in this window deletes it.
        /// </summary>
        string _strXMLMustUpdateOV = PDSAFileCommon.GetCurrentDirectory()+ @"\UpdateXmlOV.dat";
        /// <summary>
        /// Placeholder taskbar rectangle with a height of 40, replaced in Window_Loaded before any
        /// height calculation uses it.
        /// </summary>
        System.Windows.Rect _rectTaskbar = new System.Windows.Rect(0, 0, 0, 40);
        /// <summary>
        /// Polls once per second for the online player's window; it is started by the online tab
        /// click and stopped as soon as that window is found.
        /// </summary>
        System.Windows.Threading.DispatcherTimer _myTimer = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Started at the end of Window_Loaded and not stopped in this window, so memory is trimmed
        /// for the window's whole life.
        /// </summary>
        System.Windows.Threading.DispatcherTimer _TimerMem = new System.Windows.Threading.DispatcherTimer();
        /// <summary>
        /// Defers the init file fetch until 300 ms after load; its tick stops it, so the fetch runs
        /// once.
        /// </summary>
        System.Windows.Threading.DispatcherTimer _TimerLoadInit = new System.Windows.Threading.DispatcherTimer();

        /// <summary>
        /// Set when creating the Flash control throws; both tab clicks then refuse to play.
        /// </summary>
        bool _bFlashNotInstall = false;
        /// <summary>
        /// The presence of this empty file means child mode is on; Window_Loaded reads it and the
        /// checkbox handlers create or delete it.
        /// </summary>
        string _strChildrenModeFile = PDSAFileCommon.GetCurrentDirectory() + @"\mode.dat";
        /// <summary>
        /// Created on the first load; nothing in this window reads it back.
        /// </summary>
        string _strFirstRunFile = PDSAFileCommon.GetCurrentDirectory() + @"\first.dat";

        /// <summary>
        /// Created just before the online player starts and deleted in CloseOnline once its window
        /// was found; it lives in the exe directory, unlike the other markers in the current
        /// directory.
        /// </summary>
        string _strOnlineSongFile_Free = PDSAFileCommon.GetExeDirectory() + @"\44.dat";
        
        /// <summary>
        /// Exists once the install report has been attempted, so ReportInstall runs only on the
        /// first successful init fetch.
        /// </summary>
        string _strReportInstallFile = PDSAFileCommon.GetCurrentDirectory() + @"\reportInstall.dat";
        /// <summary>
        /// Online player process started by the online tab; null when none was started or after
        /// CloseOnline.
        /// </summary>
        public Process _OnlineProcessSong = null;
        /// <summary>
        /// Top-level window of the online player, found by _myTimer_Tick and reparented into this
        /// window; zero until then.
        /// </summary>
        public IntPtr _hwndOnlineSong = IntPtr.Zero;

        /// <summary>
        /// Each flag is set just before code changes cbChildMode.IsChecked and is consumed by the
        /// matching handler, so that change skips the password dialogs and the mode switch.
        /// </summary>
        bool _bUncheckByAuto = false;
        bool _bCheckedByAuto = false;

        public MainWindow()
        {
            InitializeComponent();
            _myTimer.Interval = TimeSpan.FromSeconds(1);
            _myTimer.Tick += new EventHandler(_myTimer_Tick);

            //
            // Make timer interval 10 second for setprocesssize
            //
            _TimerMem.Interval = TimeSpan.FromMilliseconds(10000);
            _TimerMem.Tick += new EventHandler(_TimerMem_Tick);

            _TimerLoadInit.Interval = TimeSpan.FromMilliseconds(300);
            _TimerLoadInit.Tick += new EventHandler(_TimerLoadInit_Tick);

        }

        //
        // Flush memory to reduce memory using
        //
        private void _TimerMem_Tick(object sender, EventArgs e)
        {
            FlushMemory();
        }

        //
        // Flush memory to reduce memory using
        //
        public void FlushMemory()
        {
            // Collecting and then waiting for finalizers releases what the finalizers free before
            // the working set is trimmed.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // The trim call exists only on NT-based Windows, so other platforms get just the
            // collection.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                SetProcessWorkingSetSize(Process.GetCurrentProcess().Handle, (IntPtr)(-1), (IntPtr)(-1));
            }
        }

        /// <summary>
        /// Creates the Flash ActiveX wrapper and hosts it in formHost; a throw here is treated as
        /// Flash being missing, and the flag then blocks both tabs.
        /// </summary>
        public void CheckFlashVersion()
        {
            try
            {
                myAxShockwaveFlash myFlash = new myAxShockwaveFlash();
                formHost.Child = myFlash;
                // Integer division by 65536 keeps the upper 16 bits of the reported version; for
                // example, 720898 gives 11, which hides both prompts, while 589824 gives 9 and
                // shows the low-version text.
                int iFlashplayer_version = myFlash.FlashVersion() / 65536;

                if (iFlashplayer_version < 10)
                {
                    txtFlashVersionPrompt.Text = "提示：你的系统安装的Flash Plyer版本过低，可能无法正常播放！";
                }
                else
                {
                    txtFlashVersionPrompt.Text = "";
                    txtFlashVersionPrompt.Visibility = System.Windows.Visibility.Collapsed;
                    txtFlashUpdate.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                _bFlashNotInstall = true;
                txtFlashVersionPrompt.Text = "提示：你的系统未安装Adobe Flash Player，无法观看动画片！";
            }
        }

        //
        // Get online file by http
        //
        private static bool DownloadFile(string fileURL, string filePathLocal)
        {
            // URLs shorter than three characters return false without any request.
            if (fileURL.Length < 3)
                return false;

            // Creates the target folder first so that FileStream can open the file.
            if(!Directory.Exists(Path.GetDirectoryName(filePathLocal)))
                Directory.CreateDirectory(Path.GetDirectoryName(filePathLocal));
            
            Byte[] buffer = new byte[8192];
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(fileURL);
                // OpenOrCreate does not truncate an existing file, which is why
                // GetDescXmlFromServer deletes the target before calling.
                using (var response = (HttpWebResponse)request.GetResponse())
                using (Stream responsestream = response.GetResponseStream())
                using (FileStream fs = new FileStream(filePathLocal, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read))
                {
                    int iCount = 0;
                    // Copies in 8 KB blocks until Read returns 0 at the end of the response
                    // stream.
                    do
                    {
                        iCount = responsestream.Read(buffer, 0, buffer.Length);
                        if (iCount != 0)
                        {
                            fs.Write(buffer, 0, iCount);
                        }
                    }
                    while (iCount > 0);
                }
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                // Any network or file error is written to the console and reported as false; a
                // partly written file may remain.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fetches one file from the URL root into the OnlineVideoData folder under the current
        /// directory, deleting any local copy first; on failure it returns false and the local file
        /// is absent or partial.
        /// </summary>
        public bool GetDescXmlFromServer(string strFileName)
        {
            string strURL = _strURLRoot + strFileName;
            string strFilePathLocal = PDSAFileCommon.GetCurrentDirectory()+ @"\OnlineVideoData\" + strFileName;
            if (File.Exists(strFilePathLocal))
                File.Delete(strFilePathLocal);
            if( !DownloadFile(strURL,strFilePathLocal))
            {
                System.Console.WriteLine(string.Format("Download {0} failed", strFileName));
                return false;
            }
            return true;
        }


        /// <summary>
        /// Runs once on the UI thread 300 ms after load, because it stops its own timer first; the
        /// download here blocks the window while it runs.
        /// </summary>
        private void _TimerLoadInit_Tick(object sender, EventArgs e)
        {
            _TimerLoadInit.Stop();

            string strPathLocalINITXml = PDSAFileCommon.GetCurrentDirectory() + @"\OnlineVideoData\init.txt";
            // Stays empty when no local copy exists; an empty string splits into one field and so
            // never passes the four-field check below.
            string strContentLocal = "";
            string strContentServer = "";

            if (File.Exists(strPathLocalINITXml))
                strContentLocal = File.ReadAllText(strPathLocalINITXml); 
            // A failed fetch deletes the local copy, so the next run compares against empty
            // content and writes no update marker.
            if (!GetDescXmlFromServer("init.txt"))
            {
                if (File.Exists(strPathLocalINITXml))
                {
                    File.Delete(strPathLocalINITXml);
                }
            }
            else
            {
                // Ads stay on unless the fetched file has a fifth field equal to 0; for example,
                // 5,a,b,c,0 turns ads off, while 5,a,b,c has no fifth field and keeps the default
                // of 1.
                int iAdvStatus = 1;
                if (File.Exists(strPathLocalINITXml))
                {
                    strContentServer = File.ReadAllText(strPathLocalINITXml); 

                    // The text before the fetch is split into aryLocal and the freshly fetched
                    // text into aryServer. The update marker is created only when the fetched first
                    // field is larger, e.g. an old value of 3 and a new value of 4.
                    string[] aryLocal = strContentLocal.Split(new char[1] {','});
                    string[] aryServer = strContentServer.Split(new char[1] {','});
                    // Both copies need at least four fields before their first fields are
                    // compared; a non-numeric first field is caught and skips the marker.
                    if (aryLocal.Count() >= 4 && aryServer.Count() >= 4)
                    {
                        try
                        {
                            int iLocal = Convert.ToInt32(aryLocal[0]);
                            int iServer = Convert.ToInt32(aryServer[0]);
                            if (iServer > iLocal)
                            {
                                if (!File.Exists(_strXMLMustUpdateOV))
                                {
                                    FileStream fs = File.Create(_strXMLMustUpdateOV);
                                    fs.Close();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Console.Write(ex.ToString());
                        }
                    }
                    if (aryServer.Count() >= 5)
                        iAdvStatus = Convert.ToInt32(aryServer[4]);

                }

                // The marker is created before ReportInstall, so later successful fetches skip the
                // report whether or not it reached the server.
                if (!File.Exists(_strReportInstallFile))
                {
                    FileStream fs = File.Create(_strReportInstallFile);
                    fs.Close();
                    ReportInstall();
                }

                // Showing ads also paints the menu and web area white behind the browser.
                if (iAdvStatus != 0)
                {
                    bdMenu.Background = Brushes.White;
                    gridWeb.Background = Brushes.White;
                    myBrowserADV.Visibility = Visibility.Visible;
                    myBrowserADV.Navigate(_strAdvURL);
                }

            }
        }


        /// <summary>
        /// Passes the product type and the processor ID from PDSASystem to http.HttpGet; the result
        /// is not checked.
        /// </summary>
        private void ReportInstall()
        {
            string strParam = "OPType=KidsSong" +
                                "&ID=" + PDSASystem.GetProcessorID();
            string strURL = "http://www.kidsvideo.example/free/clientReport.aspx";
            http.HttpGet(strURL,strParam);

        }


        /// <summary>
        /// Order matters here: the DPI factors must be stored before the height calculation below,
        /// and the taskbar rectangle must be read before either mode branch uses it.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            (Application.Current as App).MessageBroker.MessageReceived += new MessageReceivedEventHandler(MessageBroker_MessageReceived);
            
            //
            // Set zoom factor
            //
            System.Windows.PresentationSource presentationSource = System.Windows.PresentationSource.FromVisual(this);
            // TransformToDevice holds device pixels per unit; for example, at 120 DPI both M11 and
            // M22 are 1.25, and at 96 DPI they are 1.
            System.Windows.Media.Matrix m = presentationSource.CompositionTarget.TransformToDevice;
            (Application.Current as App)._thisDpiWidthFactor = m.M11;
            (Application.Current as App)._thisDpiHeightFactor = m.M22;


            CheckFlashVersion();

            _rectTaskbar = PDSATaskbar.GetTaskbarRect();

            // Restores the mode saved by the marker file; the auto flag keeps the Checked handler
            // from asking for a password during startup.
            if(File.Exists(_strChildrenModeFile))
            {
                _bCheckedByAuto = true;
                cbChildMode.IsChecked = true;

                //
                // Children mode
                //
                btMinimize.Visibility = System.Windows.Visibility.Collapsed;

                // Child mode leaves column 0 to the menu and gives the web area columns 1 and 2.
                Grid.SetColumn(gridWeb, 1);
                Grid.SetColumnSpan(gridWeb, 2);

            }
            else
            {
                _bUncheckByAuto = true;
                cbChildMode.IsChecked = false;

                //
                // Common mode
                //
                btMinimize.Visibility = System.Windows.Visibility.Visible;
                WindowState = System.Windows.WindowState.Normal;

                this.Width = SystemParameters.PrimaryScreenWidth;
                // The taskbar height is divided by the DPI factor to convert it to window units;
                // for example, a taskbar of 50 at factor 1.25 removes 40 from the screen height.
                this.Height = SystemParameters.PrimaryScreenHeight - _rectTaskbar.Height / (Application.Current as App)._thisDpiHeightFactor;
                WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                Left = 0;
                Top = 0;


                // Common mode hides the menu and lets the web area span all three columns.
                bdMenu.Visibility = System.Windows.Visibility.Collapsed;
                Grid.SetColumn(gridWeb, 0);
                Grid.SetColumnSpan(gridWeb, 3);

            }

            (Application.Current as App)._wndSongPlay = new wndSongPlay();
            (Application.Current as App)._wndSongPlay.Owner = this;
            (Application.Current as App)._wndSongPlay.Show();

            // Creates the first-run marker if it is absent; no content is written to it.
            if (!File.Exists(_strFirstRunFile))
            {
                FileStream fs = File.Create(_strFirstRunFile);
                fs.Close();
            }

            // Both timers start only after the mode layout and the song play window are set up.
            _TimerMem.Start();
            _TimerLoadInit.Start();
        }


        /// <summary>
        /// In child mode, closing requires the password dialog to report success; Shutdown then
        /// ends the whole application, including the owned song play window.
        /// </summary>
        private void btClose_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (cbChildMode.IsChecked.Value)
            {
                wndPWD wndCheckPWD = new wndPWD();
                wndCheckPWD.txtTitle.Text = "准备关闭程序";
                wndCheckPWD.ShowDialog();
                if (!wndCheckPWD._bOK)
                {
                    return;
                }
            }
    
            this.Close();
            Application.Current.Shutdown();
        }


        /// <summary>
        /// Stops polling, removes the launch file when the player window had been found, waits for
        /// the player to exit, then kills and releases it and clears both fields; with no live
        /// player it returns early and changes nothing.
        /// </summary>
        public void CloseOnline()
        {
            WaitCursor wait = new WaitCursor();
            try
            {
                //
                // Kill the process
                //
                if (_OnlineProcessSong == null || _OnlineProcessSong.HasExited)
                    return;
                _myTimer.Stop();
                if (_hwndOnlineSong != IntPtr.Zero)
                {
			        if( File.Exists(_strOnlineSongFile_Free) )
            			File.Delete(_strOnlineSongFile_Free);
			    }

                // Wait up to 10 x 200 ms = 2 seconds for the process to exit on its own, then kill
                // it anyway. Kill is skipped once the process has exited, so Close always runs.
                int i = 0;
                for (; i < 10; i++)
                {
                    System.Threading.Thread.Sleep(200);
                    if (_OnlineProcessSong.HasExited)
                    {
                        break;
                    }
                }

                try
                {
                    if (!_OnlineProcessSong.HasExited) _OnlineProcessSong.Kill();
                    _OnlineProcessSong.Close();
                }
                catch (Exception ex) 
                {
                    System.Console.Write(ex.ToString());
                }
                
                _OnlineProcessSong = null;
                _hwndOnlineSong = IntPtr.Zero;
            }
            finally
            {
                if (wait != null) wait.Dispose();
            }
        }

        /// <summary>
        /// Tab colours: White marks the selected tab, Coral a hovered one and Gray an idle one; the
        /// comparisons use the shared Brushes instances, so only these exact objects match.
        /// </summary>
        private void bdLocal_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!(bdLocal.Background == Brushes.White))
            {
                bdLocal.Background = Brushes.Coral;
            }
        }

        private void bdLocal_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (bdLocal.Background == Brushes.Coral)
            {
                bdLocal.Background = Brushes.Gray;
            }
        }

        /// <summary>
        /// Switching to the local tab passes 0 to ShowWindow for the embedded player window, when
        /// one is known, and marks the local tab as selected.
        /// </summary>
        private void bdLocal_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (_bFlashNotInstall)
            {
                System.Windows.MessageBox.Show("未安装Adobe Flash Player,不能播放！", "儿童动画片");
                return;
            }

            if (_hwndOnlineSong != IntPtr.Zero)
            {
                PDSAWindow.ShowWindow(_hwndOnlineSong, 0);
            }

            bdLocal.Background = Brushes.White;
            bdOnline.Background = Brushes.Gray;
        }

        private void bdOnline_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (bdOnline.Background == Brushes.Coral)
            {
                bdOnline.Background = Brushes.Gray;
            }
        }

        /// <summary>
        /// A running player is shown again and clicked rather than started twice; otherwise the
        /// launch file is created, OnlineSong.exe is started and polling for its window begins.
        /// </summary>
        private void bdOnline_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (_bFlashNotInstall)
            {
                System.Windows.MessageBox.Show("未安装Adobe Flash Player,不能播放！", "儿童动画片");
                return;
            }
            WaitCursor wait = new WaitCursor();
            try
            {
                if (_OnlineProcessSong != null && !_OnlineProcessSong.HasExited)
                {
                     PDSAWindow.ShowWindow(_hwndOnlineSong, 5);
                    bdLocal.Background = Brushes.Gray;
                    bdOnline.Background = Brushes.White;


                    // Moves the cursor to the horizontal centre, 10 pixels from the top, then
                    // sends two mouse_event calls there; this is the same sequence used when the
                    // window is first embedded.
                    PDSASystem.SetCursorPos((int)SystemParameters.PrimaryScreenWidth / 2, 10);
                    PDSASystem.mouse_event(0x2, 0, 0, 0, 0);
                    PDSASystem.mouse_event(0x4, 0, 0, 0, 0);

                    return;
                }

		        // The launch file is created before the process starts, and CloseOnline deletes
		        // it.
		        if( !File.Exists(_strOnlineSongFile_Free) )
                {
                    FileStream fs = File.Create(_strOnlineSongFile_Free);
                    fs.Close();
                }

                string strProcess = PDSAFileCommon.GetExeDirectory() + @"\OnlineSong.exe";

                // A missing executable ends the click silently, with the tabs unchanged.
                if (!File.Exists(strProcess))
                    return;

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = strProcess;
                startInfo.Arguments = "prisatixSongFree";

                try
                {
                    // If the start fails, the click ends here with no polling, as when
                    // OnlineSong.exe is missing.
                    _OnlineProcessSong = Process.Start(startInfo);
                }
                catch (Exception ex)
                {
                    System.Console.WriteLine(ex.ToString());
                    return;
                }

                // Clearing the handle and restarting the timer makes the tick search for the new
                // process's window; calling Stop before Start resets the one-second interval.
                _hwndOnlineSong = IntPtr.Zero;
                _myTimer.Stop();
                _myTimer.Start();


                bdLocal.Background = Brushes.Gray;
                bdOnline.Background = Brushes.White;
            }
            finally
            {
                if (wait != null) wait.Dispose();
            }
        }

        private void bdOnline_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!(bdOnline.Background == Brushes.White))
            {
                bdOnline.Background = Brushes.Coral;
            }
        }

        /// <summary>
        /// On each tick, lists the windows and embeds one whose process ID matches the started
        /// player and whose title contains the marker text; the timer stops on a match, so polling
        /// ends after that tick.
        /// </summary>
        private void _myTimer_Tick(object sender, EventArgs e)
        {
            WindowsList WL = new WindowsList(true);

            foreach (WindowItem WI in WL.Windows)
            {
                System.Console.WriteLine("OnlineSong:" + WI.WindowTitle  + ",WindowHandle=" + WI.WindowHandle.ToString() + ",PID=" + WI.ProcessId.ToString());

                if (WI.ProcessId.ToInt32() == _OnlineProcessSong.Id && 
                    WI.WindowTitle.Contains("PrisaTix_OnlineSong_Free"))
                {
                    _myTimer.Stop();
                    _hwndOnlineSong = WI.WindowHandle;

                    System.Windows.Interop.WindowInteropHelper myHelper = new System.Windows.Interop.WindowInteropHelper(this); 

                    // SetParent makes the player's window a child of this window, so it moves with
                    // it.
                    PDSAWindow.SetParent(_hwndOnlineSong, myHelper.Handle);


                    PDSASystem.SetCursorPos((int)SystemParameters.PrimaryScreenWidth / 2, 10);


                    PDSASystem.mouse_event(0x2, 0, 0, 0, 0);
                    PDSASystem.mouse_event(0x4, 0, 0, 0, 0);
            
                }
            }
        }

        /// <summary>
        /// Stops polling before CloseOnline, saves app data and unsubscribes; removing a new
        /// delegate instance works because delegates compare by target and method.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            _myTimer.Stop();
            CloseOnline();
            (Application.Current as App).SaveData();
            (Application.Current as App).MessageBroker.MessageReceived -= new MessageReceivedEventHandler(MessageBroker_MessageReceived);
        }

        private void Hyperlink_RequestNavigate(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {
            PDSAGlobal.WebOpenURL("http://www.kidsvideo.example/FlashDownload.htm");
        }

        /// <summary>
        /// A programmatic check consumes its flag and returns; a user check asks for the existing
        /// password, or for a new one when none is set, and reverts the box on failure.
        /// </summary>
        private void cbChildMode_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_bCheckedByAuto)
            {
                _bCheckedByAuto = false;
                return;
            }

            // Clears a leftover uncheck flag so that it cannot swallow a later user uncheck.
            _bUncheckByAuto = false;

            if ((Application.Current as App)._strPassword.Length > 0)
            {
                wndPWD wndCheckPWD = new wndPWD();
                wndCheckPWD.txtTitle.Text = "准备进入孩子模式";
                wndCheckPWD.ShowDialog();
                if (!wndCheckPWD._bOK)
                {
                    // The auto flag keeps the revert from running the exit-password flow in
                    // cbChildMode_Unchecked.
                    _bUncheckByAuto = true;
                    cbChildMode.IsChecked = false;
                    System.Windows.MessageBox.Show("未能进入孩子模式");
                    return;
                }
            }
            else
            {
                wndSetPWD wndSetPWD = new wndSetPWD();
                wndSetPWD.ShowDialog();
                if (!wndSetPWD._bOK)
                {
                    _bUncheckByAuto = true;
                    cbChildMode.IsChecked = false;
                    System.Windows.MessageBox.Show("未能进入孩子模式");
                    return;
                }
            }

            if (!File.Exists(_strChildrenModeFile))
            {
                FileStream fs = File.Create(_strChildrenModeFile);
                fs.Close();
            }


            // Setting Normal first makes the later Maximized a real state change after the switch
            // to a borderless style.
            WindowState = System.Windows.WindowState.Normal;
            WindowStyle = System.Windows.WindowStyle.None;
            WindowState = System.Windows.WindowState.Maximized;
            ResizeMode = System.Windows.ResizeMode.NoResize;
            btMinimize.Visibility = System.Windows.Visibility.Collapsed;

            // The menu shows in column 0, and the web area moves to columns 1 and 2.
            bdMenu.Visibility = System.Windows.Visibility.Visible;

            Grid.SetColumn(gridWeb, 1);
            Grid.SetColumnSpan(gridWeb, 2);



        }

        private void btAbout_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MessageBox.Show("说明：\n视频源来自乐视网、搜狐网等第三方；我们屏蔽了不适合孩子的内容，如广告等。\r\n对于无法屏蔽的内容(如视频区域内的广告和链接)，我们采用了禁止点击的方式。\r\n如无法播放但网络正常可尝试返回后重新进入。", "儿歌播放器");
        }

        private void Hyperlink_RequestNavigateADV(object sender, System.Windows.Navigation.RequestNavigateEventArgs e)
        {

        }

        /// <summary>
        /// A user uncheck always needs the password; on failure, the box is set back with the check
        /// flag so that the Checked handler skips its password flow.
        /// </summary>
        private void cbChildMode_Unchecked(object sender, RoutedEventArgs e)
        {
            if (_bUncheckByAuto)
            {
                _bUncheckByAuto = false;
                return;
            }

            wndPWD wndCheckPWD = new wndPWD();
            wndCheckPWD.txtTitle.Text = "准备退出孩子模式";
            wndCheckPWD.ShowDialog();
            if (!wndCheckPWD._bOK)
            {
                _bCheckedByAuto = true;
                cbChildMode.IsChecked = true;
                return;
            }


            // Deleting the marker makes the next launch start in common mode.
            if (File.Exists(_strChildrenModeFile))
            {
                File.Delete(_strChildrenModeFile);
            }


            // Restores the same near-full-screen size and position that common mode uses at
            // startup.
            WindowState = System.Windows.WindowState.Normal;
            this.Width = SystemParameters.PrimaryScreenWidth;
            this.Height = SystemParameters.PrimaryScreenHeight - _rectTaskbar.Height / (Application.Current as App)._thisDpiHeightFactor;
            WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
            Left = 0;
            Top = 0;

            bdMenu.Visibility = System.Windows.Visibility.Collapsed;
            btMinimize.Visibility = System.Windows.Visibility.Visible;

            Grid.SetColumn(gridWeb, 0);
            Grid.SetColumnSpan(gridWeb, 3);

        }

        /// <summary>
        /// Shutting down the computer asks only for Yes/No confirmation, even in child mode; Close
        /// runs first, so Window_Closed saves data.
        /// </summary>
        private void miPowerOff_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBoxResult.Yes == MessageBox.Show("你确定要关闭计算机吗？", "儿歌播放器", MessageBoxButton.YesNo, MessageBoxImage.Question))
            {
                Close();
                PDSASystem.Shutdown();
            }
        }

        /// <summary>
        /// Hides the ad page's scrollbars once it has loaded; access through the MSHTML document
        /// can throw, which is logged and ignored.
        /// </summary>
        private void myBrowserADV_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            try
            {
                mshtml.HTMLDocument doc = (mshtml.HTMLDocument)myBrowserADV.Document;
                doc.documentElement.style.overflow = "hidden";
                doc.body.setAttribute("scroll", "no", 1);
            }
            catch (Exception ex)
            {
                System.Console.Write(ex.ToString());
            }

        }

        private void btMinimize_Click(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        /// <summary>
        /// MessageBroker receive message event
        /// </summary>
        private void MessageBroker_MessageReceived(object sender, PDSAMessageBrokerEventArgs e)
        {
            // SongPlayMSG starts the song play window created in Window_Loaded; BackToSongViewMsg
            // is accepted and does nothing.
            switch (e.MessageName)
            {
                case "SongPlayMSG":
                    (Application.Current as App)._wndSongPlay.StartShow();
                    break;
                case "BackToSongViewMsg":
                    break;
            }

        }


    }
}
