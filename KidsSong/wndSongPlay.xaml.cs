/*
 * Plays one song clip in a hosted Shockwave Flash control and drives its transport controls: play
 * and pause, previous and next with wrap-around, a frame slider, volume and two repeat modes.
 * PlayFlash loads App._CurrentSongItem, seeks to its JumpFrame, sizes the host to the grid and
 * starts _playTimer. Each tick copies the current frame into sliderTime and decides whether the
 * clip has ended, either at JumpLast, at TotalFrames, or when the frame stops advancing for a set
 * time. PlayEnded then replays the clip, stops, or moves on through playNext_Click, depending on
 * the repeat flags. The flags _bChangedTimeByTimer and _bChangedVolumeBySet let the slider
 * handlers tell code-driven changes from user drags.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using AxShockwaveFlashObjects;
using PDSA;
using PDSA.MessageBroker;
using System.Windows.Threading;

namespace KidsSong
{
    /// <summary>
    /// Interaction logic for wndSongPlay.xaml
    /// </summary>
    public partial class wndSongPlay : Window
    {
        /// <summary>
        /// Values held in _Status; a new window starts as stopped.
        /// </summary>
        private const int m_Playing = 1;
        private const int m_Paused = 2;
        private const int m_Stoped = 3;
        private int _Status = m_Stoped;
        /// <summary>
        /// Set by the tick just before it moves sliderTime, so sliderTime_ValueChanged does not
        /// treat that move as a seek; the handler clears it again.
        /// </summary>
        private bool _bChangedTimeByTimer = false;
        /// <summary>
        /// Polls playback progress every App._SongTimerInterval milliseconds while playing.
        /// </summary>
        private DispatcherTimer _playTimer = new DispatcherTimer();
        /// <summary>
        /// One-shot delay used only when a clip ends at JumpLast.
        /// </summary>
        private DispatcherTimer _playEndTimer = new DispatcherTimer();
        private ucFlashItem _flashItem = new ucFlashItem();
        /// <summary>
        /// Repeat modes; the click handlers never leave both true, and repeat all is the default.
        /// </summary>
        private bool _bRepeatOne = false;
        private bool _bRepeatAll = true;
        public BitmapFrame _bmpRepeatOne;
        public BitmapFrame _bmpRepeatOneGray;
        public BitmapFrame _bmpRepeatAll;
        public BitmapFrame _bmpRepeatAllGray;
        public string _strPrevName;
        public string _strNextName;
        /// <summary>
        /// Frame seen on the previous tick, compared with the current frame to detect an end or a
        /// stall.
        /// </summary>
        private int _nPrevFrame = 0;
        /// <summary>
        /// Consecutive ticks on which the frame has not moved.
        /// </summary>
        private int _nJudgeStopCount = 0;
        System.Threading.Mutex _MT = new System.Threading.Mutex();
        /// <summary>
        /// First frame of the clip; _nJumpLast is its last frame, with 0 meaning play to the
        /// movie's end.
        /// </summary>
        private int _nJumpFrame = 0;
        private int _nJumpLast = 0;
        /// <summary>
        /// True only while a pause made by PauseOut is in effect, so PlayOut resumes only that
        /// pause and not one the user made.
        /// </summary>
        private bool _bPauseOut = false;
        /// <summary>
        /// While true, the next sliderVolume_ValueChanged is ignored once and the flag is cleared.
        /// </summary>
        private bool _bChangedVolumeBySet = true; 
         

        public wndSongPlay()
        {
            InitializeComponent();
            sliderTime.IsEnabled = false;
            _playTimer.Interval = TimeSpan.FromMilliseconds(App._SongTimerInterval);
            _playTimer.Tick += new EventHandler(_playTimer_Tick);
            // The end delay lets the clip's last frame stay on screen before PlayEnded runs.
            _playEndTimer.Interval = TimeSpan.FromSeconds(3);
            _playEndTimer.Tick += new EventHandler(_playEndTimer_Tick);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The window stays hidden until StartShow.
            Hide();
            sliderTime.Width = gridBottom.ColumnDefinitions[1].ActualWidth;
            _bmpRepeatAll = BitmapFrame.Create(new Uri("pack://application:,,,/Images/transport.repeat.png"));
            _bmpRepeatAllGray = BitmapFrame.Create(new Uri("pack://application:,,,/Images/transport.repeat.gray.png"));
            _bmpRepeatOne = BitmapFrame.Create(new Uri("pack://application:,,,/Images/transport.repeatone.png"));
            _bmpRepeatOneGray = BitmapFrame.Create(new Uri("pack://application:,,,/Images/transport.repeatone.gray.png"));
            // Initial icons match the defaults: repeat one off, repeat all on.
            imageRepeatOne.Source = _bmpRepeatOneGray;
            imageRepeatAll.Source = _bmpRepeatAll;
        }

        public void StartShow()
        {
            this.Show();
            PlayFlash();
        }

        /// <summary>
        /// With repeat one, seeks back to JumpFrame and restarts the timer. Otherwise it stops and,
        /// with repeat all, calls playNext_Click, which does nothing when there is only one song,
        /// so the window stays stopped.
        /// </summary>
        private void PlayEnded(object sender, EventArgs e)
        {
            this._playTimer.Stop();
            if (this._bRepeatOne)
            {
                flashShow.GotoFrame(_nJumpFrame);
                // Reseeds the previous frame so the next tick does not read the old late frame as
                // past the end.
                _nPrevFrame = _nJumpFrame;
                flashShow.Play();
                this._playTimer.Start();
            }
            else
            {
                _Status = m_Stoped;
                flashShow.Stop();
                _playTimer.Stop();
                this.PlayPause.ImageUri = new Uri("pack://application:,,,/images/play48.png");
                // Cleared so that the next slider change is handled as a user seek.
                _bChangedTimeByTimer = false;
                this.PlayPause.ToolTip = "播放";
                if (_bRepeatAll)
                {
                    playNext_Click(sender, null);
                }
            }
        }

        private void _playEndTimer_Tick(Object sender, EventArgs e)
        {
            _playEndTimer.Stop();
            PlayEnded(sender, e);
        }

        private void _playTimer_Tick(Object sender, EventArgs e)
        {
            if (_Status != m_Playing) return;
            if (_nJumpLast == 0)
            {
                // End checks start only once playback is more than 25 frames past JumpFrame, so a
                // pause right after loading or seeking is not read as the end. With JumpFrame 10,
                // checks begin after frame 35.
                if (_nPrevFrame > _nJumpFrame + 25)
                {
                    // Reaching the final frame ends the clip at once.
                    if (_nPrevFrame == flashShow.TotalFrames)
                    {
                        _nJudgeStopCount = 0;
                        PlayEnded(sender, e);
                    }
                    else if (_nPrevFrame == flashShow.FrameNum)
                    {
                        _nJudgeStopCount++;
                        // A stalled frame ends the clip after more than _SongEndJudgeTime /
                        // _SongTimerInterval ticks; with 3000 and 100 that is 31 unchanged ticks
                        // in a row.
                        if (_nJudgeStopCount > (Application.Current as App)._SongEndJudgeTime / App._SongTimerInterval)
                        {
                            _nJudgeStopCount = 0;
                            PlayEnded(sender, e);
                        }
                    }
                    else
                    {
                        // Any movement resets the stall count.
                        _nJudgeStopCount = 0;
                    }
                }
            }
            else
            {
                // When JumpLast is set, the clip ends on reaching that frame rather than the
                // movie's end. Playback halts and _playEndTimer calls PlayEnded after 3 seconds, so
                // the last frame stays on screen first.
                if (_nPrevFrame > _nJumpLast - 1)
                {
                    // The condition is met once the previous tick's frame reaches JumpLast: with
                    // JumpLast 500 it fires at frame 500 or later.
                    _nJudgeStopCount = 0;
                    _playTimer.Stop();
                    flashShow.StopPlay();
                    _playEndTimer.Start();
                }
            }
            _nPrevFrame = flashShow.FrameNum;
            // Marks the slider update below as timer-driven.
            _bChangedTimeByTimer = true;
            sliderTime.Value = flashShow.FrameNum;
        }

        public void PlayFlash()
        {
            // This swallows the ValueChanged raised by the programmatic slider update below, so it
            // does not write the volume back to the app a second time. An equal value raises none.
            _bChangedVolumeBySet = sliderVolume.Value != (Application.Current as App)._SongVolume;
            sliderVolume.Value = (Application.Current as App)._SongVolume;
            PDSA.Common.PDSAVolume.SetVolume((Application.Current as App)._SongVolume);
            // If the file is missing, nothing else happens and the previous movie and state
            // remain.
            _flashItem = App._CurrentSongItem;
            if (System.IO.File.Exists(_flashItem._Item._itemPath))
            {
                sliderTime.Value = 0;
                flashShow.Stop();
                flashShow.Movie = _flashItem._Item._itemPath;
                flashShow.Loop = false;
                _nJumpFrame = _flashItem._Item.JumpFrame;
                _nJumpLast = _flashItem._Item.JumpLast;
                // Playback starts at the clip's JumpFrame, and the previous frame is seeded to
                // match for the end checks.
                flashShow.GotoFrame(_nJumpFrame);
                _nPrevFrame = _nJumpFrame;
                flashShow.Play();
                flashShow.Show();
                double zoomwidth = 1.0f;
                // The item's pixel size divided by the DPI factors gives WPF device-independent
                // units.
                double width = _flashItem._nWidth / (Application.Current as App)._thisDpiWidthFactor;
                double height = _flashItem._nHeight / (Application.Current as App)._thisDpiHeightFactor;
                formHost.Width = width;
                formHost.Height = height;
                int zoom;
                // Each branch scales both sides by 100 / zoom, which keeps the aspect ratio, where
                // zoom is the size plus 20 over the space available, truncated to a whole percent.
                // A height of 600 in a 400 row gives 620 / 400 = 1.55, so zoom is 155 and the
                // height becomes about 387. The last branch enlarges smaller movies: a height of
                // 300 gives zoom 80 and a height of 375.
                if (height > gridMain.RowDefinitions[1].ActualHeight)
                {
                    zoomwidth = (height + 20) / gridMain.RowDefinitions[1].ActualHeight;
                    zoom = (int)(zoomwidth * 100);
                    formHost.Width = width * 100 / zoom;
                    formHost.Height = height * 100 / zoom;
                }
                else if (width > gridMain.ColumnDefinitions[1].ActualWidth)
                {
                    zoomwidth = (width + 20) / gridMain.ColumnDefinitions[1].ActualWidth;
                    zoom = (int)(zoomwidth * 100);
                    formHost.Width = width * 100 / zoom;
                    formHost.Height = height * 100 / zoom;
                }
                else
                {
                    zoomwidth = (height + 20) / gridMain.RowDefinitions[1].ActualHeight;
                    zoom = (int)(zoomwidth * 100);
                    formHost.Width = width * 100 / zoom;
                    formHost.Height = height * 100 / zoom;
                }

                _Status = m_Playing;
                PlayPause.ImageUri = new Uri("pack://application:,,,/Images/playPause48.png");
                PlayPause.ToolTip = "暂停";
                // Stopping before starting restarts the interval from now.
                _playTimer.Stop();
                _playTimer.Start();
                // Neighbour labels stay empty unless the list has more than one song.
                textPrevName.Text = _strPrevName = "";
                textNextName.Text = _strNextName = "";
                // Neighbours wrap around. With three songs, index 0 shows index 2 as previous, and
                // index 2 shows index 0 as next.
                if (App._ucSongItems.Count() > 1)
                {
                    if (_flashItem._Index > 0)
                    {
                        _strPrevName = App._ucSongItems[_flashItem._Index - 1]._Title;
                    }
                    else if (_flashItem._Index == 0)
                    {
                        _strPrevName = App._ucSongItems[App._ucSongItems.Count() - 1]._Title;
                    }
                    textPrevName.Text = "前一首: " + _strPrevName;
                    if (_flashItem._Index < App._ucSongItems.Count() - 1)
                    {
                        _strNextName = App._ucSongItems[_flashItem._Index + 1]._Title;
                    }
                    else if (_flashItem._Index == App._ucSongItems.Count() - 1)
                    {
                        _strNextName = App._ucSongItems[0]._Title;
                    }
                    textNextName.Text = "后一首: " + _strNextName;
                }
                txtTitle.Text = _flashItem._Item.ItemName;
           }
        }

        /// <summary>
        /// Does nothing unless there are at least two songs. Otherwise it steps back from the
        /// loaded item's index, wrapping to the last song, moves the highlight and reloads through
        /// PlayFlash.
        /// </summary>
        private void playPrev_Click(object sender, RoutedEventArgs e)
        {
            if (App._ucSongItems.Count() > 1)
            {
                App._PrevSongItem = App._CurrentSongItem;
                if (_flashItem._Index > 0)
                    App._CurrentSongItem = App._ucSongItems[_flashItem._Index - 1];
                else 
                    App._CurrentSongItem = App._ucSongItems[App._ucSongItems.Count()-1];
                App._PrevSongItem.Background = null;
                App._CurrentSongItem.Background = Brushes.OrangeRed;
                PlayFlash();
            }
        }

        /// <summary>
        /// Pause requested from outside the window; it records _bPauseOut so that PlayOut can undo
        /// only this pause.
        /// </summary>
        public void PauseOut()
        {
            if (_Status == m_Playing)
            {
                flashShow.StopPlay();
                _playTimer.Stop();
                PlayPause.ImageUri = new Uri("pack://application:,,,/images/play48.png");
                PlayPause.ToolTip = "播放";
                _Status = m_Paused;
                gridBottom.Visibility = System.Windows.Visibility.Visible;
                _bPauseOut = true;
            }
        }

        public void PlayOut()
        {
            // A user pause or a stop leaves _bPauseOut false, so PlayOut does not resume it.
            if (_Status == m_Playing) return;
            if (_bPauseOut)
            {
                _bPauseOut = false;
                PlayPause.ImageUri = new Uri("pack://application:,,,/images/playPause48.png");
                PlayPause.ToolTip = "暂停";
                flashShow.Play();
                _playTimer.Start();
                _Status = m_Playing;
            }
        }

        /// <summary>
        /// A user pause clears _bPauseOut, so a later PlayOut leaves it paused.
        /// </summary>
        private void PlayPause_Click(object sender, RoutedEventArgs e)
        {
            if (_Status == m_Playing)
            {
                flashShow.StopPlay();
                _playTimer.Stop();
                PlayPause.ImageUri = new Uri("pack://application:,,,/images/play48.png");
                PlayPause.ToolTip = "播放";
                _Status = m_Paused;
                gridBottom.Visibility = System.Windows.Visibility.Visible;
                _bPauseOut = false;
            }
            else
            {
                PlayPause.ImageUri = new Uri("pack://application:,,,/images/playPause48.png");
                PlayPause.ToolTip = "暂停";
                // From stopped, playback restarts at JumpFrame; from paused, it resumes at the
                // current frame.
                if (_Status == m_Stoped)
                {
                    flashShow.GotoFrame(_nJumpFrame);
                    _nPrevFrame = _nJumpFrame;
                }
                flashShow.Play();
                _playTimer.Start();
                _Status = m_Playing;
            }
        }

        /// <summary>
        /// Like playPrev_Click, but steps forward and wraps from the last song to the first.
        /// </summary>
        private void playNext_Click(object sender, RoutedEventArgs e)
        {
            if (App._ucSongItems.Count() > 1)
            {
                App._PrevSongItem = App._CurrentSongItem;
                if (_flashItem._Index == App._ucSongItems.Count() - 1)
                    App._CurrentSongItem = App._ucSongItems[0];
                else 
                    App._CurrentSongItem = App._ucSongItems[_flashItem._Index + 1];
                App._PrevSongItem.Background = null;
                App._CurrentSongItem.Background = Brushes.OrangeRed;
                PlayFlash();
            }
        }


        /// <summary>
        /// A user drag seeks, with the target kept inside the clip. With JumpFrame 10 and JumpLast
        /// 500, a drag to 5 or to 600 goes to frame 10, not to the end. A target within one frame
        /// of the slider maximum also returns to JumpFrame.
        /// </summary>
        private void sliderTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (!_bChangedTimeByTimer)
            {
                Int32 nGotoFrame = (Int32)sliderTime.Value;
                if (nGotoFrame < _nJumpFrame)
                    nGotoFrame = _nJumpFrame;
                else if (_nJumpLast != 0 && nGotoFrame > _nJumpLast)
                    nGotoFrame = _nJumpFrame;
                if (nGotoFrame >= sliderTime.Maximum - 1)
                    nGotoFrame = _nJumpFrame;
                flashShow.GotoFrame(nGotoFrame);
                // When paused, the movie only moves to the new frame and stays paused.
                if (_Status == m_Playing)
                {
                    flashShow.Play();
                    _playTimer.Start();
                }
            }
            // Always cleared, so only one timer update is skipped as a seek.
            _bChangedTimeByTimer = false;
        }

        /// <summary>
        /// Tells the song list view to come back, then stops both timers and the movie. The
        /// single-space Movie value is too short to pass the length check in
        /// flashShow_OnReadyStateChange.
        /// </summary>
        private void btBack_Click(object sender, RoutedEventArgs e)
        {
            (Application.Current as App).MessageBroker.SendMessage(new PDSAMessageBrokerMessage("BackToSongViewMsg", null));
            this.Visibility = System.Windows.Visibility.Hidden;
            this._playTimer.Stop();
            this._playEndTimer.Stop();
            flashShow.Stop();
            flashShow.Movie = " ";
        }

        /// <summary>
        /// User changes set the system volume and are stored in App._SongVolume for the next
        /// PlayFlash.
        /// </summary>
        private void sliderVolume_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (_bChangedVolumeBySet)
            {
                _bChangedVolumeBySet = false;
                return;
            }
            PDSA.Common.PDSAVolume.SetVolume(sliderVolume.Value);
            (Application.Current as App)._SongVolume = sliderVolume.Value;

        }

        /// <summary>
        /// Turning repeat one on turns repeat all off. Both may be off, and PlayEnded then just
        /// stops.
        /// </summary>
        private void imageRepeatOne_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (_bRepeatOne)
            {
                _bRepeatOne = false;
                imageRepeatOne.Source = _bmpRepeatOneGray;
            }
            else
            {
                if (_bRepeatAll)
                {
                    _bRepeatAll = false;
                    imageRepeatAll.Source = _bmpRepeatAllGray;
                }
                _bRepeatOne = true;
                imageRepeatOne.Source = _bmpRepeatOne;
            }
        }

        /// <summary>
        /// Turning repeat all on turns repeat one off.
        /// </summary>
        private void imageRepeatAll_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (_bRepeatAll)
            {
                _bRepeatAll = false;
                imageRepeatAll.Source = _bmpRepeatAllGray;
            }
            else
            {
                if (_bRepeatOne)
                {
                    _bRepeatOne = false;
                    imageRepeatOne.Source = _bmpRepeatOneGray;
                }
                _bRepeatAll = true;
                imageRepeatAll.Source = _bmpRepeatAll;
            }
        }

        private void flashShow_OnReadyStateChange(object sender, _IShockwaveFlashEvents_OnReadyStateChangeEvent e)
        {
            // The mutex wraps the whole handler, so ready-state handling is serialized.
            _MT.WaitOne();

            // Ready state 4 means the movie has fully loaded, so TotalFrames is known; the slider
            // range and enabling wait for it.
            if (e.newState == 4 && flashShow.Movie.Length > 4)
            {
                sliderTime.Maximum = flashShow.TotalFrames;
                sliderTime.IsEnabled = true;
                (Application.Current as App).VolumeEnableAll();
            }

            _MT.ReleaseMutex();
        }

    }
}
