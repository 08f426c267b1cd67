// Plain stand-in for the Flash player ActiveX, which can't be had: it shows and plays nothing. It
// keeps the values it is given, reports version 11, and raises OnReadyStateChange with state 4
// (loaded) when a movie is set.
using System;
using System.IO;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public class _IShockwaveFlashEvents_OnReadyStateChangeEvent
    {
        public int newState;

        public _IShockwaveFlashEvents_OnReadyStateChangeEvent(int newState)
        {
            this.newState = newState;
        }
    }

    public delegate void _IShockwaveFlashEvents_OnReadyStateChangeEventHandler(object sender, _IShockwaveFlashEvents_OnReadyStateChangeEvent e);

    public class AxShockwaveFlash : Control
    {
        string _strMovie = "";

        public event _IShockwaveFlashEvents_OnReadyStateChangeEventHandler OnReadyStateChange;

        public int FlashVersion()
        {
            return 11 * 65536;
        }

        public string Movie
        {
            get { return _strMovie; }
            set
            {
                _strMovie = value;
                FrameNum = 0;
                TotalFrames = ReadFrameCount(value);
                if (OnReadyStateChange != null) OnReadyStateChange(this, new _IShockwaveFlashEvents_OnReadyStateChangeEvent(4));
            }
        }

        public bool Loop { get; set; }
        public int TotalFrames { get; private set; }
        public int FrameNum { get; private set; }

        public void Play() { }
        public void StopPlay() { }
        public void Stop() { }
        public void GotoFrame(int frame) { FrameNum = frame; }

        /// <summary>
        /// The frame count of an uncompressed (FWS) movie: the 16-bit number after its stage
        /// rectangle and frame rate; 0 for any other file.
        /// </summary>
        static int ReadFrameCount(string strMovie)
        {
            if (!File.Exists(strMovie)) return 0;
            byte[] data = File.ReadAllBytes(strMovie);
            if (data.Length < 9 || data[0] != 'F' || data[1] != 'W' || data[2] != 'S') return 0;
            int nRectBytes = (5 + 4 * (data[8] >> 3) + 7) / 8;
            int nPos = 8 + nRectBytes + 2;
            return data.Length < nPos + 2 ? 0 : data[nPos] | data[nPos + 1] << 8;
        }
    }
}
