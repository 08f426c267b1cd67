/*
 * Sets up the application as a single instance: the constructor claims a named mutex and shuts
 * down if another instance already holds it. A first instance deletes the log file left by an
 * earlier run and routes unhandled exceptions to the log. It also records the starting volume and
 * reads a saved password from the XML settings file. Public fields such as the password are read
 * by other windows through Application.Current. SaveData writes the in-memory password back
 * through the settings manager, which rewrites the file at once.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using PDSA.MessageBroker;
using PDSA.Common;
using System.Diagnostics;
using System.Threading;
using System.IO;

namespace KidsSong
{
    /// <summary>
    /// App : Application
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Kept as a field so the mutex, created with initial ownership, stays referenced for as
        /// long as the App lives.
        /// </summary>
        Mutex myMutex = null;

        public List<String> _lstCurrentCartoonURLs = new List<String> { };  //当前课本对应的卡通图片url

        public static ucFlashItem _CurrentSongItem = new ucFlashItem(); //当前播放的歌曲
        public static ucFlashItem _PrevSongItem = new ucFlashItem(); //前一播放的歌曲

        public static List<ucFlashItem> _ucSongItems = new List<ucFlashItem>();

        public static double _SongTimerInterval = 100;

        public int _nADVSeconds = 50; // 全屏广告时间

        public MyItemManagerSettings _itemManagerSettings = new MyItemManagerSettings(PDSAFileCommon.GetCurrentDirectory() + "\\KidsSongData.xml");

        public string _strPassword = "";
        /// <summary>
        /// Static so VolumeEnableAll does its work once per process; later calls return
        /// immediately.
        /// </summary>
        static bool _bVolumeEnabled = false;

        /// <summary>
        /// Defaults to 0.8 and is replaced by the system volume only when the OS major version is
        /// below 6. A reading of 0.1 or less falls back to 0.8 again, so a muted 0.0 becomes 0.8.
        /// </summary>
        double _dRawVolume = 0.8;

        public int _SongEndJudgeTime = 5000;

        public double _SongVolume = 0.8;

        public double _thisDpiWidthFactor = 1;
        public double _thisDpiHeightFactor = 1;

        public wndSongPlay _wndSongPlay = null;  //播放歌曲使用一个窗口完成

        public App()
        {
            bool createdNew;
            myMutex = new Mutex(true, "KidsSong-free software", out createdNew);

            if (!createdNew)
            {
                //app is already running!  Exiting the application  
                Application.Current.Shutdown();
                // Returning right after Shutdown keeps a second instance from deleting the log,
                // hooking the handler or reading the settings file.
                return;
            }

            if (File.Exists(PDSAFileCommon.GetExeDirectory() + "\\gpkidslog.txt")) File.Delete(PDSAFileCommon.GetExeDirectory() + "\\gpkidslog.txt");

            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(UnhandledExceptionOccurred);

            //volume
            if (Environment.OSVersion.Version.Major < 6)
            {
                _dRawVolume = PDSAVolume.GetVolume();
                if (_dRawVolume <= 0.1) _dRawVolume = 0.8;
            }

            _SongVolume = _dRawVolume;

            //password
          
            _itemManagerSettings.LoadAll();
            // Only the "Password" entry is used. An empty stored value leaves _strPassword as "",
            // which the password windows treat as no password set.
            if (_itemManagerSettings.DataCollection.Count > 0)
            {
                foreach (MyItemSettings o in _itemManagerSettings.DataCollection)
                {
                    switch (o.ItemName)
                    {
                        case "Password":
                            if (o.ItemInfo.Length > 0)
                            {
                                _strPassword = o.ItemInfo;
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            //Start MessageBroker
            MessageBroker = new PDSAMessageBroker();
        }

        /// <summary>
        /// Logs the event args and, when present, the exception object; the handler only records
        /// the failure.
        /// </summary>
        private static void UnhandledExceptionOccurred(object sender, UnhandledExceptionEventArgs e)
        {
            PDSAGlobal.Log(e.ToString());

            if (e.ExceptionObject != null) PDSAGlobal.Log(e.ExceptionObject.ToString());
        }

        private PDSAMessageBroker _messageBroker;
        public PDSAMessageBroker MessageBroker
        {
            get { return _messageBroker; }
            set { _messageBroker = value; }
        }

        /// <summary>
        /// On OS major version above 5 it starts VCTools.exe from the VC folder with "-ve", but
        /// only if that file exists. On older systems it sets the volume back to the value read at
        /// startup. Because of the static flag it acts at most once per process.
        /// </summary>
        public void VolumeEnableAll()
        {
            if (_bVolumeEnabled == true) return;
            _bVolumeEnabled = true;
            if (Environment.OSVersion.Version.Major > 5)
            {
                string strProgram = PDSAFileCommon.GetExeDirectory() + "\\VC\\VCTools.exe";
                if (File.Exists(strProgram))
                {
                    System.Diagnostics.ProcessStartInfo processStartInfo = new System.Diagnostics.ProcessStartInfo();
                    processStartInfo.FileName = strProgram;
                    processStartInfo.Arguments = "-ve";
                    System.Diagnostics.Process.Start(processStartInfo);
                }
            }
            else PDSAVolume.SetVolume(_dRawVolume);

        }

        /// <summary>
        /// Builds a fresh Password entry from _strPassword and passes it to InsertOrUpdate, which
        /// saves the whole XML file immediately.
        /// </summary>
        public void SaveData()
        {
            //New setting
            MyItemSettings item;
            item = new MyItemSettings();
            item.ItemName = "Password";
            item.ItemInfo = _strPassword;
            _itemManagerSettings.InsertOrUpdate(item);
        }
    }
}
