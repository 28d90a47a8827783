// Stand-in for the Window-Eyes speech object (COM interop GWSPEAKLib.SpeakClass), written from
// what CSintetizer calls: it prints what it is asked to say.
using System;

namespace GWSPEAKLib
{
    public class SpeakClass
    {
        public void SpeakString(string text)
        {
            Console.WriteLine("[Window-Eyes] dice: " + text);
        }

        public void Silence()
        {
            Console.WriteLine("[Window-Eyes] silencio");
        }
    }
}
