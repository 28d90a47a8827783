/*
 * When irrKlang reports a stopped sound, drops it from its sound or music priority table. The
 * entry stays if a timer still holds that sound.
 */
using System;
using System.Collections.Generic;
using IrrKlang;
using System.Timers;

namespace omnimud
{
    public class SoundStopEventReceiver : ISoundStopEventReceiver
    {
        public void OnSoundStopped(ISound sound, StopEventCause reason, object userData)
        {
            List<CExtendedTimer> timers = (CSounds.TblSoundPriority.Contains(sound)) ? CSounds.TimersSound : CSounds.TimersMusic;
            foreach (CExtendedTimer tmr in timers)
            {
                // Each timer's Tag is read as an object array holding the ISound at index 1.
                object[] datos = (object[])tmr.Tag;
                ISound snd = (ISound)datos[1];
                // A timer still referring to this sound keeps its priority entry in place.
                if (snd == sound)
                    return;
            }
            if (CSounds.TblSoundPriority.Contains(sound))
                CSounds.TblSoundPriority.Remove(sound);
            else
                CSounds.TblMusicPriority.Remove(sound);
        }
    }
}
