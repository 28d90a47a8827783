/*
 * Base class that compiled trigger code inherits through the CTrigger templates; that code
 * overrides Main and calls these helpers to query and send commands through the client form, set
 * variables, speak, show text and play sounds. AsignClientForm must run first, because almost
 * every helper goes through Cln, which throws ObjectDisposedException once the form is missing or
 * disposed. Sound names are resolved by GetExistingFileName against the given path, the MUD's
 * sound folder and the program's sounds folder. StartCount blocks its caller while a timer
 * decrements a tick count shared with tmr_Elapsed, which finally stops the looping sound and plays
 * the end sound.
 */
using System;

using System.IO;
using System.Windows.Forms;
using System.Timers;
using System.Threading;

namespace omnimud
{
    public class CTriggerFunctions
    {
        /// <summary>
        /// Static lock shared by every instance; here it only guards the stopping of trigger sounds
        /// when a form is disposed.
        /// </summary>
        public static object ObjetoBloqueo = new object();
        private FrmCliente _cln;
        /// <summary>
        /// Shared between StartCount's waiting loop and tmr_Elapsed: the timer decrements it, and
        /// the loop exits when it reaches zero. Each StartCount call resets it and the two sound
        /// fields, so a new count on the same instance replaces their values.
        /// </summary>
        private int _ticks_count;
        private string _count_sound_name, _count_end_sound;
        public FrmCliente Cln
        {
            // Throws when _cln is null, disposing or disposed, so helpers never act on a dead
            // form; the condition reduces to exactly those three cases.
            get
            {
                if (_cln != null && (_cln.Disposing||_cln.IsDisposed) || _cln == null)
                    throw new ObjectDisposedException("Se ha cerrado el formulario de la conexión actual.");
                return _cln;
            }
        }
        /// <summary>
        /// Stores the form before subscribing, because the subscription goes through Cln; passing
        /// null stores null and then throws ObjectDisposedException.
        /// </summary>
        public void AsignClientForm(FrmCliente c)
        {
            _cln = c;
            Cln.Disposed += new EventHandler(Cln_Disposed);
        }
        /// <summary>
        /// When the form goes away, every trigger sound is stopped, under the shared lock.
        /// </summary>
        void Cln_Disposed(object sender, EventArgs e)
        {
            lock (CTriggerFunctions.ObjetoBloqueo)
            {
                CSounds.StopSounds(CSounds.SoundType.Triggers);
            }
        }
        /// <summary>
        /// Entry point that the generated CDynamicTrigger overrides; there, context is cast to a
        /// string array, and FullCommand is passed on as given.
        /// </summary>
        public virtual void Main(object context, string FullCommand)
        {
            // base main que hay que reemplazar.
        }
        /// <summary>
        /// The OmGet overloads forward to the form's OmGet with the same arguments.
        /// </summary>
        public string OmGet(string command)
        {
            return Cln.OmGet(command);
        }
        public string OmGet(string command, bool IncludeColourStrings)
        {
            return Cln.OmGet(command, IncludeColourStrings);
        }
        public string OmGet(string command, string ExpectedString)
        {
            return Cln.OmGet(command, ExpectedString);
        }
        public string OmGet(string command, string ExpectedString, bool IncludeColourStrings)
        {
            return Cln.OmGet(command, ExpectedString, IncludeColourStrings);
        }
        public string RemoveColours(string text)
        {
            return CColours.RemoveColourStrings(text);
        }
        /// <summary>
        /// Hands command to the form's ProcessInputCommand.
        /// </summary>
        public void OmSend(string command)
        {
            Cln.ProcessInputCommand(command);
        }

        public void PlaySound(string name)
        {
            PlaySound(name, 0);
        }
        /// <summary>
        /// Plays the resolved file as a trigger sound, with loop passed to CSounds unchanged;
        /// PlaySound(name) passes 0, and StartCount passes -1 for its waiting sound. A name that
        /// resolves to no file returns without playing anything.
        /// </summary>
        public void PlaySound(string name, int loop)
        {
            string file_name = GetExistingFileName(name);
            if (string.IsNullOrEmpty(file_name))
                return;
            CSounds.PlaySound(CSounds.SoundType.Triggers, null, file_name, 100, loop, 0, false, null, null,Cln.Options);
        }
        /// <summary>
        /// Resolves name the same way PlaySound does, so the name given to PlaySound stops the
        /// sound it started.
        /// </summary>
        public bool StopSound(string name)
        {
            return CSounds.StopSound(GetExistingFileName(name), CSounds.SoundType.Triggers);
        }
        /// <summary>
        /// Tries name as given (absolute, or relative to the current directory), then the MUD's
        /// SoundDirectory with a backslash added if missing, then the sounds folder next to the
        /// executable, and returns null if none exists. E.g. beep.wav with SoundDirectory C:\snd
        /// checks beep.wav, then C:\snd\beep.wav, then sounds\beep.wav under the startup folder.
        /// </summary>
        private string GetExistingFileName(string name)
        {
            string file = name;
            if (!File.Exists(file))//nombre original
            {
                if (!string.IsNullOrEmpty(Cln.Mud.SoundDirectory))
                {
                    file = Cln.Mud.SoundDirectory + (Cln.Mud.SoundDirectory.EndsWith("\\") ? "" : "\\") + name;
                    if (!File.Exists(file)) //ubicacion del mud
                    {
                        file = Application.StartupPath + "\\sounds\\" + name;
                        if (!File.Exists(file)) //ubicacion del ejecutable, la última
                            return null;
                    }
                }
                else
                {
                    // Without a MUD sound folder, the search goes straight to the executable's
                    // sounds folder.
                    file = Application.StartupPath + "\\sounds\\" + name;
                    if (!File.Exists(file))
                        return null;
                }
            }
            return file;
        }
        public void SayText(string text)
        {
            CSintetizer.SayText(text, false, Cln.Options.ScreenReader);
        }
        public DateTime GetLastActivity()
        {
            return _cln.DtLastActivity;
        }
        /// <summary>
        /// The variable helpers forward to the form's OmSetVar, OmRemoveVar, OmQueryVar and
        /// OmVarIsSet.
        /// </summary>
        public void OmSetVar(string name, string value)
        {
            Cln.OmSetVar(name, value);
        }
        public bool OmRemoveVar(string name)
        {
           return  Cln.OmRemoveVar(name);
        }
        public string OmQueryVar(string name)
        {
            return Cln.OmQueryVar(name);
        }
        public bool OmVarIsSet(string name)
        {
            return Cln.OmVarIsSet(name);
        }
        public void AddMessage(string msg)
        {
            _cln.AddMessage(msg);
        }
        /// <summary>
        /// Same as the full overload, with no sound while waiting.
        /// </summary>
        public void StartCount(int ticks,string type,string SoundEnd)
        {
            StartCount(ticks, type, null, SoundEnd);
        }
        /// <summary>
        /// Counts secs seconds, using the s unit.
        /// </summary>
        public void StartCount(int secs, string SoundEnd)
        {
            StartCount (secs,"s",null, SoundEnd);
        }
        /// <summary>
        /// Runs ticks steps of a timer whose interval comes from type, blocking the calling thread
        /// until they pass or the form goes away. type is a unit letter (s 1000, d 100, c 10, m 1)
        /// or a number followed by a unit, e.g. 5d gives 5 × 100 = 500 and 3m keeps 3. Any other
        /// value throws NotImplementedException. The same value is the Sleep length in ms, so
        /// StartCount(10, "s", "tick.wav", "end.wav") loops tick.wav for about ten seconds, then
        /// stops it and plays end.wav once.
        /// </summary>
        public void StartCount(int ticks, string type, string SoundUntil, string SoundEnd)
        {
            type = type.ToLower();
            int max_time;
            switch (type)
            {
                case "s":
                    max_time = 1000;
                    break;
                case "m":
                    max_time = 1;
                    break;
                case "d":
                    max_time = 100;
                    break;
                case "c":
                    max_time = 10;
                    break;
                default:
                    if (System.Text.RegularExpressions.Regex.IsMatch(type, @"^\d+[sdcm]$"))
                    {
                        max_time = int.Parse(type.Substring(0, type.Length - 1));
                        switch (type.Substring(type.Length - 1, 1))
                        {
                            case "s":
                                max_time *= 1000;
                                break;
                            case "c":
                                max_time *= 10;
                                break;
                            case "d":
                                max_time *= 100;
                                break;
                        }
                        break;
                    }
                    throw new NotImplementedException("El valor type para el contador tiene un valor no válido.");
            }

            CExtendedTimer tmr;
            tmr = new CExtendedTimer();
            tmr.Interval = max_time;
            tmr.Elapsed += new System.Timers.ElapsedEventHandler(tmr_Elapsed);
            _ticks_count = ticks;
            _count_sound_name = _count_end_sound = null;
            // The waiting sound only starts when its name resolves to a file; it then loops with
            // -1 until tmr_Elapsed or the disposal path stops it.
            if (!string.IsNullOrEmpty(SoundUntil))
            {
                string sound_until = GetExistingFileName(SoundUntil);
                if (!string.IsNullOrEmpty(sound_until))
                {
                    PlaySound(sound_until, -1);
                    _count_sound_name = sound_until;
                }
            }
            // Only a resolvable end sound is remembered; tmr_Elapsed plays it once when the count
            // ends.
            if (!string.IsNullOrEmpty(SoundEnd))
            {
                string sound_end = GetExistingFileName(SoundEnd);
                if (!string.IsNullOrEmpty(sound_end))
                    _count_end_sound = sound_end;
            }

            // The timer starts once the sound names are set, so even a first tick can end the count.
            tmr.Start();
            try
            {
                // Polls every max_time ms, so the call returns up to one interval after the timer
                // reaches zero, or once the form is gone.
                while (_ticks_count > 0 && _cln != null && !_cln.Disposing && !_cln.IsDisposed)
                {
                    if (_cln == null||Cln.Disposing || _cln.IsDisposed)
                        break;
                    Thread.Sleep(max_time);
                    if (_ticks_count == 0)
                        break;
                }
                // If the form is gone after the loop, the count is zeroed and the waiting sound
                // stopped; tmr_Elapsed stops the timer itself on its next tick.
                if (_cln == null || Cln.Disposing || _cln.IsDisposed)
                {
                    _ticks_count = 0;
                    CSounds.StopSound(_count_sound_name, CSounds.SoundType.Triggers);
                }
            }
            catch (ObjectDisposedException)
            {
                // Cln throws this when the form is disposed between the checks; the waiting sound
                // is stopped the same way.
                CSounds.StopSound(_count_sound_name, CSounds.SoundType.Triggers);
            }
        }

        /// <summary>
        /// Runs on each timer tick. When the form is gone it stops the timer; otherwise it
        /// decrements the shared count, and on reaching zero it stops the timer, ends the waiting
        /// sound and plays the end sound.
        /// </summary>
        void tmr_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                if (_cln == null||Cln.Disposing)
                {
                    ((CExtendedTimer)sender).Stop();
                    return;
                }
                _ticks_count--;
                // A count of zero or less ends on the first tick.
                if (_ticks_count <= 0)
                {
                    ((CExtendedTimer)sender).Stop();
                    if (!string.IsNullOrEmpty(_count_sound_name))
                        StopSound(_count_sound_name);
                    if (!string.IsNullOrEmpty(_count_end_sound))
                        PlaySound(_count_end_sound);
                }
            }
            catch (ObjectDisposedException )
            {
                // Cln threw because the form is disposed, so the timer is switched off instead.
                CExtendedTimer tmr = (CExtendedTimer)sender;
                if (tmr!=null&&!tmr.IsDisposed&&tmr.Enabled)
                    tmr.Enabled = false;
            }
        }
        /// <summary>
        /// Passes text to the form's cliente_dataReceived, with this object as sender and
        /// text.Length as the length.
        /// </summary>
        public void OmDisplay(string text)
        {
            Cln.cliente_dataReceived(this, text, text.Length);
        }
        #region Colour Effects
        /// <summary>
        /// ANSI SGR escape sequences (ESC, [, a code, m) that trigger code can put into text.
        /// Bright and Bold are the same sequence; codes 22 to 29 turn single attributes off, 30 to
        /// 37 set the foreground colour, and 39 restores the default one.
        /// </summary>
        public const string ApearanceNormal = "\x1b[0m"; //Todos los atributos apagados
        public const string ApearanceBright = "\x1b[1m"; //Negrita activado
        public const string ApearanceBold = "\x1b[1m"; //negrita activado
        public const string ApearanceDim = "\x1b[2m";
        public const string ApearanceItalic = "\x1b[3m";
        public const string ApearanceUnderline = "\x1b[4m";
        public const string ApearanceBlink = "\x1b[5m";
        public const string ApearanceInverse = "\x1b[7m";
        public const string ApearanceHidden = "\x1b[8m";
        public const string ApearanceStrikethrough = "\x1b[9m";
        public const string ApearanceBoldOff = "\x1b[22m"; //Negrita solo no activado
        public const string ApearanceItalicOff = "\x1b[23m";
        public const string ApearanceUnderlineOff = "\x1b[24m";
        public const string ApearanceBlinkOff = "\x1b[25m";
        public const string ApearanceInverseOff = "\x1b[27m";
        public const string ApearanceHiddenOff = "\x1b[28m";
        public const string ApearanceStrikethroughOff = "\x1b[29m";
        public const string ApearanceBlack = "\x1b[30m";
        public const string ApearanceRed = "\x1b[31m";
        public const string ApearanceGreen = "\x1b[32m";
        public const string ApearanceYellow = "\x1b[33m";
        public const string ApearanceBlue = "\x1b[34m";
        public const string ApearancePurple = "\x1b[35m";
        public const string ApearanceCyan = "\x1b[36m";
        public const string ApearanceWhite = "\x1b[37m";
        public const string ApearanceDefault = "\x1b[39m";

        #endregion
    }
}
