// Replacement for VCTools.exe, the volume tool that KidsSong and OnlineVideo run from VC\ and that
// can't be had. "-vms PID" mutes the audio sessions of process PID on the default output device;
// "-ve" unmutes every audio session there. Core Audio is reached through NAudio.Wasapi.
using System;
using NAudio.CoreAudioApi;

namespace VCTools
{
    class Program
    {
        static int Main(string[] args)
        {
            bool bMute = args.Length == 2 && args[0] == "-vms";
            if (!bMute && !(args.Length == 1 && args[0] == "-ve"))
            {
                Console.Error.WriteLine("usage: VCTools -vms PID | -ve");
                return 2;
            }

            try
            {
                uint nPID = bMute ? Convert.ToUInt32(args[1]) : 0;
                using (MMDeviceEnumerator enumerator = new MMDeviceEnumerator())
                using (MMDevice device = enumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia))
                {
                    SessionCollection sessions = device.AudioSessionManager.Sessions;
                    for (int i = 0; i < sessions.Count; i++)
                    {
                        if (!bMute || sessions[i].GetProcessID == nPID)
                        {
                            sessions[i].SimpleAudioVolume.Mute = bMute;
                        }
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex.Message);
                return 1;
            }
        }
    }
}
