/*
 * Plays sound files through one lazily created IrrKlang engine in three categories. PlaySound
 * builds the file path; when the file is missing or empty it may start a CSoundDownloader instead,
 * and wc_DownloadFileCompleted calls PlaySound again when the file arrives. Otherwise the sound
 * starts paused, passes the priority check, has its path recorded in its category's list and, when
 * looping, gets a CExtendedTimer that tmr_Elapsed uses to start a new copy near the end. tmr_clean
 * drops names no longer playing each minute, and StopSound and StopSounds end timers and engine
 * sources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using IrrKlang;
using System.Timers;
using System.Net;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;

namespace omnimud
{
    public static class CSounds
    {
        /// <summary>
        /// Triggers uses the music priority table when PlaySound compares priorities, and
        /// StopSounds treats every type other than Sound as Music.
        /// </summary>
        public enum SoundType
        {
            Sound = 0,
            Music = 1,
            Triggers = 2
        }

        private static ISoundEngine _engine = null;
        /// <summary>
        /// These lists hold the full paths given to Play2D, which the engine also uses as source
        /// names, so StopSound must receive that same path form.
        /// </summary>
        private static List<string> _sound_names = null;
        private static List<string> _music_names = null;
        private static List<string> _trigger_sound_names = null;
        // The cleanup timer's thread and the UI thread use the name lists at the same time.
        private static object _names_lock = new object();
        private static CSoundDownloaderCollection _sounds_downloaders = null;
        /// <summary>
        /// Key is the ISound and value its priority; within this class entries are added only by
        /// PlaySound and removed only when StopSounds clears the whole table.
        /// </summary>
        private static Hashtable _tbl_sound_priority = null;
        private static Hashtable _tbl_music_priority = null;
        /// <summary>
        /// Each timer's Tag is object[] { remaining replays, current ISound, file path }; a count
        /// of -1 never changes, so that sound repeats until stopped.
        /// </summary>
        private static List<CExtendedTimer> _timers_sound = null;
        private static List<CExtendedTimer> _timers_music = null;
        private static List<CExtendedTimer> _timers_triggers = null;
        /// <summary>
        /// Created on the first PlaySound call, even one with an empty name, and fires every 60000
        /// ms.
        /// </summary>
        private static System.Timers.Timer tmr_clean;

        public static ISoundEngine Engine
        {
            get
            {
                if (_engine == null) _engine = new ISoundEngine();
                return _engine;
            }
        }
        public static List<string> SoundNames
        {
            get
            {
                if (_sound_names == null) _sound_names = new List<string>();
                return _sound_names;
            }
        }
        public static List<string> MusicNames
        {
            get
            {
                if (_music_names == null) _music_names = new List<string>();
                return _music_names;
            }
        }
        public static List<string> TriggerSoundNames
        {
            get
            {
                if (_trigger_sound_names == null) _trigger_sound_names = new List<string>();
                return _trigger_sound_names;
            }
        }
        private static CSoundDownloaderCollection SoundsDownloaders
        {
            get
            {
                if (_sounds_downloaders == null) _sounds_downloaders = new CSoundDownloaderCollection();
                return _sounds_downloaders;
            }
            set
            {
                _sounds_downloaders = value;
            }
        }
        public static Hashtable TblSoundPriority
        {
            get
            {
                if (_tbl_sound_priority == null) _tbl_sound_priority = new Hashtable();
                return _tbl_sound_priority;
            }
        }
        public static Hashtable TblMusicPriority
        {
            get
            {
                if (_tbl_music_priority == null) _tbl_music_priority = new Hashtable();
                return _tbl_music_priority;
            }
        }
        public static List<CExtendedTimer> TimersSound
        {
            get
            {
                if (_timers_sound == null) _timers_sound = new List<CExtendedTimer>();
                return _timers_sound;
            }
        }
        public static List<CExtendedTimer> TimersMusic
        {
            get
            {
                if (_timers_music == null) _timers_music = new List<CExtendedTimer>();
                return _timers_music;
            }
        }
        public static List<CExtendedTimer> TimersTriggers
        {
            get
            {
                if (_timers_triggers == null) _timers_triggers = new List<CExtendedTimer>();
                return _timers_triggers;
            }
        }

        /// <summary>
        /// Plays name as a Sound once at volume 100 and priority 50, with no folder, type or
        /// download.
        /// </summary>
        public static void PlaySound(string name)
        {
            PlaySound(SoundType.Sound, null, name, 100, 0, 50, false, null, null, null);
        }

        /// <summary>
        /// loop counts total plays: 0 and 1 play once, 3 plays three times and a negative value
        /// repeats until stopped; contin leaves an instance already playing untouched instead of
        /// restarting it.
        /// </summary>
        public static void PlaySound(SoundType s_type, String SoundPath, String name, int volume, int loop, int priority, bool contin, string type, string url, COptions opciones)
        {
            if (tmr_clean == null)
            {
                tmr_clean = new System.Timers.Timer();
                tmr_clean.Elapsed += new ElapsedEventHandler(tmr_clean_Elapsed);
                tmr_clean.Interval = 60000;
                tmr_clean.Start();
            }
            if (String.IsNullOrEmpty(name)) return;
            // Turning 1 into 0 means a single play never creates a loop timer.
            if (loop == 1) loop = 0;
            if (!string.IsNullOrEmpty(type))
            {
                // type becomes a leading folder: type "amb" and name "rain" give "amb/rain", and
                // ".wav" is appended below.
                if (!type.EndsWith("/")) type += "/";
                name = type + name;
            }
            // A name without a dot, or ending in one, gets ".wav". Other extensions besides mp3, ogg and wav are
            // ignored, and the comparison is case-sensitive.
            int punto = name.LastIndexOf('.');
            if (punto == -1 || punto == name.Length - 1)
                name = name.TrimEnd('.') + ".wav";
            else if (Array.IndexOf(new string[] { "mp3", "ogg", "wav" }, name.Substring(punto + 1)) == -1)
                return;

            //El nombre en las descargas:
            string nombre = name;

            // Example: SoundPath "snd" and name "amb/rain.wav" give "snd/amb/rain.wav", which the
            // Replace turns into "snd\amb\rain.wav"; nombre keeps the relative "amb/rain.wav" for
            // the download.
            if (!String.IsNullOrEmpty(SoundPath))
            {
                if (!name.StartsWith("/")) name = "/" + name;
                name = SoundPath + name;
            }
            name = name.Replace("/", "\\");

            // A name with ".." segments that resolves outside SoundPath is dropped here and is
            // neither played nor downloaded.
            if (!String.IsNullOrEmpty(SoundPath) && !IsInsideFolder(SoundPath, name))
                return;

            // Downloads are keyed by the relative name, so a file still being downloaded is not
            // played.
            if (SoundsDownloaders.IsDownloading(nombre))
                return;

            // This branch always returns: when a download starts, playback happens later from
            // wc_DownloadFileCompleted, and when downloading is off or url or SoundPath is missing
            // the call does nothing.
            if (!File.Exists(name) || new FileInfo(name).Length == 0)//Si el fichero está vacío o no existe
            {
                if (opciones == null || !opciones.DownloadSoundsFromWeb)
                    return;
                if (String.IsNullOrEmpty(url) || String.IsNullOrEmpty(SoundPath)) return;

                if (SoundsDownloaders.IsDownloading(nombre))
                    return;

                // The downloader carries every playback argument so the completion handler can
                // replay the sound with them.
                CSoundDownloader wc = new CSoundDownloader(s_type, SoundPath, nombre, volume, loop, priority, contin, type);
                url = url.Replace("\\", "/");
                nombre = nombre.Replace("\\", "/");
                // Example: url "base/" and nombre "amb/rain.wav" become "base" and
                // "/amb/rain.wav", giving "base/amb/rain.wav".
                if (url.Substring(url.Length - 1, 1) == "/")
                    url = url.Substring(0, url.Length - 1);
                if (nombre.Substring(0, 1) != "/")
                    nombre = "/" + nombre;
                url += nombre;

                // nombre now starts with "/", so lastSlash is at least 0: "/amb/rain.wav" gives
                // lastSlash 4, path SoundPath + "\amb" and soundName "rain.wav", while "/rain.wav"
                // gives path SoundPath itself.
                int lastSlash = nombre.LastIndexOf("/");

                string path = SoundPath + (lastSlash >= 0 ? nombre.Replace("/", "\\").Substring(0, lastSlash) : "");
                string soundName = (lastSlash < 0 ? nombre : nombre.Substring(lastSlash + 1));

                try
                {
                    //Comprobar que los subdirectorios del path de la descarga existen (o crearlos):
                    // CreateDirectory builds every missing level and does nothing if the folder
                    // already exists.
                    Directory.CreateDirectory(path);

                    wc.DownloadFileCompleted += new AsyncCompletedEventHandler(wc_DownloadFileCompleted);
                    wc.FileName = path + "\\" + soundName;
                    if (!IsInsideFolder(SoundPath, wc.FileName))
                        return;

                    // Automatic uses the system default proxy with the current user's credentials,
                    // Manual builds one from ProxyHost and ProxyPort, and any other setting keeps
                    // the downloader's own proxy.
                    if (opciones.ProxyType == COptions.ProxyConfigType.Automatic)
                    {
                        wc.Proxy = WebProxy.GetDefaultProxy();
                        wc.Proxy.Credentials = CredentialCache.DefaultCredentials;
                    }
                    else if (opciones.ProxyType == COptions.ProxyConfigType.Manual)
                    {
                        WebProxy proxy = new WebProxy(opciones.ProxyHost, opciones.ProxyPort);
                        proxy.UseDefaultCredentials = true;
                        wc.Proxy = proxy;
                    }
                    wc.DownloadFileAsync(new Uri(url, UriKind.Absolute), wc.FileName);
                    // Registered only after DownloadFileAsync returns, so a download that fails to
                    // start is never listed.
                    SoundsDownloaders.Add(wc);
                }
                catch (Exception ex)
                {
                    CSintetizer.SayText(ex.Message, false, COptions.ScreenReaders.JAWS);
                }
                return;
            }

            if (Engine.IsCurrentlyPlaying(name) && contin)
                return;

            // Zero means the default for both, priority 50 and volume 100; other volumes are
            // clamped to 1..100, so 150 becomes 100 and -5 becomes 1, and 40 ends up as Volume
            // 0.4.
            if (priority == 0) priority = 50;
            if (volume == 0) volume = 100;
            else if (volume < 1) volume = 1;
            else if (volume > 100) volume = 100;

            if (Engine.IsCurrentlyPlaying(name))
                Engine.RemoveSoundSource(name);

            // Started paused, with no built-in looping and no streaming, so volume, priority and
            // the loop timer are set before anything is heard; null means the engine could not
            // open the file.
            ISound snd = Engine.Play2D(name, false, true, StreamMode.NoStreaming, false);
            if (snd == null) return;

            snd.Volume = volume / 100f;
            snd.setSoundStopEventReceiver(new SoundStopEventReceiver());

            //Eliminar los ya reproducidos del mismo tipo:
            
            Hashtable tbl_p = (s_type == SoundType.Sound) ? TblSoundPriority : TblMusicPriority;
            // A stored sound with a higher priority makes this call stop the new, still paused
            // sound and return. Lower-priority sounds are stopped and equal ones coexist. Trigger
            // sounds are compared against the music table.
            if (tbl_p != null)
            {
                foreach (DictionaryEntry snd_entry in tbl_p)
                {
                    ISound x = (ISound)snd_entry.Key;
                    int i = (int)snd_entry.Value;
                    // Example: a stored 70 against a new 50 stops the new sound and returns before
                    // its path is recorded; a stored 30 against a new 50 is stopped and the new
                    // one goes on.
                    if (i > priority) { snd.Stop(); return; }
                    if (i < priority) x.Stop();
                }
            }
            // Trigger sounds are compared but never stored, so they never block or stop later
            // sounds.
            if (s_type != SoundType.Triggers)
                tbl_p.Add(snd, priority);
           

            //Añadimos el nombre del sonido a la tabla correspondiente:
            lock (_names_lock)
            {
                if (s_type == SoundType.Sound)
                    SoundNames.Add(name);
                else if (s_type == SoundType.Music)
                    MusicNames.Add(name);
                else
                    TriggerSoundNames.Add(name);
            }
                     
            //El bucle:
            if (loop != 0)
            {
                // loop 3 stores 2 replays and loop -1 stays -1. The timer fires 200 ms before the
                // end, at 2800 for a 3000 ms sound, or after the whole length for one under 200
                // ms.
                CExtendedTimer tmr = new CExtendedTimer();
                tmr.Tag = new object[] { (loop > 0 ? loop - 1 : loop), snd, name };
                if (snd.PlayLength < 200)
                    tmr.Interval = (int)snd.PlayLength;
                else
                    tmr.Interval = (int)(snd.PlayLength - 200);
                tmr.Elapsed += new ElapsedEventHandler(tmr_Elapsed);
                tmr.Start();
                if (s_type == SoundType.Sound)
                    TimersSound.Add(tmr);
                else if (s_type == SoundType.Music)
                    TimersMusic.Add(tmr);
                else
                    TimersTriggers.Add(tmr);
            }

            snd.Paused = false;
            
        }

        /// <summary>
        /// Paths the engine no longer plays have their sources removed and are collected in quitar,
        /// then taken out of the list after the scan, because a List cannot change while foreach
        /// enumerates it.
        /// </summary>
        public static void tmr_clean_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (_names_lock)
            {
                List<string> quitar = new List<string>();
                foreach (string soundName in SoundNames)
                {
                    if (!Engine.IsCurrentlyPlaying(soundName))
                    {
                        Engine.RemoveSoundSource(soundName);
                        quitar.Add(soundName);
                    }
                }
                foreach (string soundName in quitar)
                    SoundNames.Remove(soundName);
                quitar.Clear();
                foreach (string musicName in MusicNames)
                {
                    if (!Engine.IsCurrentlyPlaying(musicName))
                    {
                        Engine.RemoveSoundSource(musicName);
                        quitar.Add(musicName);
                    }
                }
                foreach (string musicName in quitar)
                    MusicNames.Remove(musicName);
                quitar.Clear();
                foreach (string soundName in TriggerSoundNames)
                {
                    if (!Engine.IsCurrentlyPlaying(soundName))
                    {
                        Engine.RemoveSoundSource(soundName);
                        quitar.Add(soundName);
                    }
                }
                foreach (string soundName in quitar)
                    TriggerSoundNames.Remove(soundName);
                quitar.Clear();
            }
            GC.Collect();
        }

        public static void tmr_Elapsed(object sender, ElapsedEventArgs e)
        {
            CExtendedTimer extimer = (CExtendedTimer)sender;
            object[] datos = (object[])extimer.Tag;
            ISound sonidoactual = (ISound)datos[1];
            // While more than 500 ms remain and the sound is not finished, the timer re-polls
            // every 10 ms, so the next copy starts within about the last half second.
            if (sonidoactual.PlayLength - sonidoactual.PlayPosition > 500 && !sonidoactual.Finished)
            {
                extimer.Interval = 10;
                extimer.Start();
                return;
            }
            // The new copy is streamed, takes the current volume and starts before the count is
            // checked. With loop 3: the first firing plays copy 2 and the count goes 2 to 1; the
            // second plays copy 3, the count reaches 0 and the timer is removed from its list and
            // disposed.
            ISound sonidonuevo = Engine.Play2D((string)datos[2], false, true, StreamMode.Streaming, false);
            sonidonuevo.Volume = sonidoactual.Volume;
            sonidonuevo.Paused = false;
            if ((int)datos[0] != -1) datos[0] = (int)datos[0] - 1;
            if ((int)datos[0] == 0)
            {
                if (TimersSound.Contains(extimer))
                    TimersSound.Remove(extimer);
                else if (TimersMusic.Contains(extimer))
                    TimersMusic.Remove(extimer);
                else
                    TimersTriggers.Remove(extimer);
                extimer.Stop();
                extimer.Dispose();
                return;
            }

            // The next firing is 150 ms before the new copy ends, never under 150 ms; the Tag then
            // points at the new copy so the 500 ms check measures it.
            if (sonidonuevo.PlayLength < 150)
                extimer.Interval = 150;
            else
                extimer.Interval = (int)(sonidonuevo.PlayLength - 150);
            
            datos[1] = sonidonuevo;
            extimer.Tag = datos;
            extimer.Start();
        }

        private static void wc_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            CSoundDownloader wc = (CSoundDownloader)sender;
            // Removing the downloader first lets the PlaySound call below pass its IsDownloading
            // check.
            SoundsDownloaders.Remove(wc);
            // An error, a Content-Refresh header, an HTML Content-Type or an empty file counts as
            // a failed download: the file is deleted, ignoring delete errors, and nothing is
            // played.
            if (e.Error != null || wc.ResponseHeaders["Content-Refresh"] != null 
                || (wc.ResponseHeaders["Content-Type"] ?? "").ToLower().StartsWith("text/html")
                || new FileInfo(wc.FileName).Length == 0) // "text/html; charset=iso-8859-1"
            {
                try
                {
                    File.Delete(wc.FileName);
                }
                catch (Exception){}
                return;
            }
            // wc.Name already starts with the type's folder, so no type is passed. url and opciones
            // are null, so if the file still cannot be played this call cannot start another download.
            PlaySound(wc.SoundType, wc.SoundPath, wc.Name, wc.Volume, wc.Loop, wc.Priority, wc.Contin, null, null, null);
        }

        public static bool StopSound(string name, SoundType s_type)
        {
            List<string> LstSounds = null;
            switch (s_type)
            {
                case SoundType.Music:
                    LstSounds = MusicNames;
                    break;
                case SoundType.Sound:
                    LstSounds = SoundNames;
                    break;
                default:
                    LstSounds = TriggerSoundNames;
                    break;
            }
            string nSound = null;
            // Only an exact, case-sensitive match of the stored path counts; an unlisted name
            // returns false without touching timers or the engine.
            lock (_names_lock)
            {
                foreach (string soundItem in LstSounds)
                {
                    if (soundItem == name)
                    {
                        nSound = soundItem;
                        break;
                    }
                }
            }
            if (String.IsNullOrEmpty(nSound))
                return false;

            List<CExtendedTimer> tmrsound = null;
           switch (s_type)
           {
               case SoundType.Music:
                    tmrsound = TimersMusic;
                    break;
               case SoundType.Sound:
                    tmrsound = TimersSound;
                    break;
               default:
                    tmrsound = TimersTriggers;
                    break;
           }
           // Only the first loop timer for the name is stopped; the break is also needed because
           // the list changes inside the foreach.
           foreach (CExtendedTimer tm in tmrsound)
           {
               object[] datos = (object[])tm.Tag;
               if ((string)datos[2] == name)
               {
                   ((ISound)datos[1]).Stop();
                   tm.Stop();
                   tmrsound.Remove(tm);
                   tm.Dispose();
                   break;
               }
           }
           
           // The name stays in its list here; the cleanup timer drops it once the engine no longer
           // reports it playing.
           Engine.RemoveSoundSource(nSound);
           return true;
        }

        public static void StopSounds(SoundType s_type)
        {
            // Sound selects the sound lists and table; any other type, Triggers included, selects
            // the music ones.
            List<string> LstSounds = (s_type == SoundType.Sound) ? SoundNames : MusicNames;
            List<CExtendedTimer> tmrSnds = (s_type == SoundType.Sound) ? TimersSound : TimersMusic;
            foreach (CExtendedTimer tmr in tmrSnds)
            {
                tmr.Stop();
                tmr.Dispose();
            }
            tmrSnds.Clear();
            lock (_names_lock)
            {
                foreach (string nSound in LstSounds)
                    Engine.RemoveSoundSource(nSound);
                LstSounds.Clear();
            }

            if (s_type == SoundType.Sound)
                TblSoundPriority.Clear();
            else
                TblMusicPriority.Clear();
        }

        public static string GetApplicationSoundsPath()
        {
            return Application.StartupPath + "\\sounds\\";
        }

        private static bool IsInsideFolder(string folder, string fileName)
        {
            try
            {
                // Exactly one separator ends the root, so "snd2\x.wav" is not taken as inside
                // "snd"; paths compare case-insensitively and any GetFullPath error gives false.
                string root = Path.GetFullPath(folder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
                return Path.GetFullPath(fileName).StartsWith(root, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }


    }
}
