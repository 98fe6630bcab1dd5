// Stand-in for the Master Audio asset: there is no audio device, so it keeps the names of the
// sounds it was asked to play.
using System.Collections.Generic;

namespace DarkTonic.MasterAudio
{
    public static class MasterAudio
    {
        public static readonly List<string> played = new List<string>();

        public static void PlaySound(string sType)
        {
            played.Add(sType);
        }
    }
}
