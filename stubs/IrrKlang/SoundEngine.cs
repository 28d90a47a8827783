// Stand-in for the IrrKlang .NET sound engine (ISoundEngine, ISound, ISoundStopEventReceiver,
// StopEventCause, StreamMode), written from what CSounds and SoundStopEventReceiver call.
// It plays nothing: it opens the file, takes a WAV's length from its header (other formats are
// estimated at 128 kbit/s), keeps the position from elapsed time and prints one line per sound
// started and stopped. Like the engine, it tells the stop receiver of every stop, asked for or at
// the end of the sound, from its own timer thread once the caller's call has returned.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace IrrKlang
{
    public enum StreamMode { Streaming, NoStreaming }

    public enum StopEventCause { Finished, StoppedByUser, SourceRemoved }

    public interface ISoundStopEventReceiver
    {
        void OnSoundStopped(ISound sound, StopEventCause reason, object userData);
    }

    public class ISoundEngine
    {
        readonly List<ISound> _sounds = new List<ISound>();

        /// <summary>Null when the file cannot be opened.</summary>
        public ISound Play2D(string soundFilename, bool playLooped, bool startPaused, StreamMode streamMode, bool enableSoundEffects)
        {
            uint length;
            try
            {
                using (FileStream fs = File.OpenRead(soundFilename.Replace('\\', Path.DirectorySeparatorChar)))
                    length = ReadLength(fs);
            }
            catch (Exception)
            {
                return null;
            }
            ISound snd = new ISound(this, soundFilename, length, playLooped);
            lock (_sounds) _sounds.Add(snd);
            if (!startPaused) snd.Paused = false;
            return snd;
        }

        public bool IsCurrentlyPlaying(string soundName)
        {
            lock (_sounds) return _sounds.Exists(s => s.Name == soundName);
        }

        /// <summary>Stops every sound played from that file.</summary>
        public void RemoveSoundSource(string name)
        {
            List<ISound> sounds;
            lock (_sounds) sounds = _sounds.FindAll(s => s.Name == name);
            foreach (ISound s in sounds) s.End(StopEventCause.SourceRemoved);
        }

        internal bool Forget(ISound snd)
        {
            lock (_sounds) return _sounds.Remove(snd);
        }

        /// <summary>Milliseconds: a WAV's data size over its byte rate; anything else by file size.</summary>
        static uint ReadLength(FileStream fs)
        {
            BinaryReader r = new BinaryReader(fs);
            if (fs.Length >= 12 && new string(r.ReadChars(4)) == "RIFF" && r.ReadInt32() != 0 && new string(r.ReadChars(4)) == "WAVE")
            {
                uint byteRate = 0;
                while (fs.Position + 8 <= fs.Length)
                {
                    string id = new string(r.ReadChars(4));
                    uint size = r.ReadUInt32();
                    long next = fs.Position + size + (size & 1);
                    if (id == "fmt " && size >= 12)
                    {
                        r.ReadBytes(8);
                        byteRate = r.ReadUInt32();
                    }
                    else if (id == "data" && byteRate > 0)
                        return (uint)(Math.Min(size, fs.Length - fs.Position) * 1000 / byteRate);
                    fs.Position = next;
                }
            }
            return (uint)(fs.Length / 16);
        }
    }

    public class ISound
    {
        readonly ISoundEngine _engine;
        readonly Stopwatch _clock = new Stopwatch();
        readonly Timer _timer;
        readonly bool _looped;
        ISoundStopEventReceiver _receiver;
        volatile bool _finished;
        bool _started;
        StopEventCause _cause;

        internal readonly string Name;

        internal ISound(ISoundEngine engine, string name, uint length, bool looped)
        {
            _engine = engine;
            Name = name;
            PlayLength = length;
            _looped = looped;
            _timer = new Timer(Tick);
        }

        public float Volume { get; set; } = 1f;

        public uint PlayLength { get; private set; }

        public uint PlayPosition
        {
            get
            {
                long ms = _clock.ElapsedMilliseconds;
                if (_looped) return PlayLength == 0 ? 0 : (uint)(ms % PlayLength);
                return (uint)Math.Min(ms, PlayLength);
            }
        }

        public bool Finished { get { return _finished; } }

        public bool Paused
        {
            get { return !_clock.IsRunning; }
            set
            {
                lock (_clock)
                {
                    if (_finished) return;
                    if (value)
                    {
                        _clock.Stop();
                        _timer.Change(Timeout.Infinite, Timeout.Infinite);
                    }
                    else
                    {
                        if (!_started)
                            Console.WriteLine("[sonido] empieza: " + Name + " (" + PlayLength + " ms, volumen " + Volume + (_looped ? ", en bucle" : "") + ")");
                        _started = true;
                        _clock.Start();
                        if (!_looped)
                            _timer.Change(Math.Max(0, PlayLength - _clock.ElapsedMilliseconds), Timeout.Infinite);
                    }
                }
            }
        }

        public void setSoundStopEventReceiver(ISoundStopEventReceiver receiver)
        {
            _receiver = receiver;
        }

        public void Stop()
        {
            End(StopEventCause.StoppedByUser);
        }

        /// <summary>The sound stops now; the timer reports it a moment later.</summary>
        internal void End(StopEventCause cause)
        {
            lock (_clock)
            {
                if (_finished) return;
                _finished = true;
                _clock.Stop();
                _cause = cause;
                _timer.Change(10, Timeout.Infinite);
            }
            _engine.Forget(this);
        }

        /// <summary>On the timer thread: the end of the sound, or the report of a stop.</summary>
        void Tick(object state)
        {
            if (!_finished)
            {
                End(StopEventCause.Finished);
                return;
            }
            _timer.Dispose();
            Console.WriteLine("[sonido] termina: " + Name + " (" + _cause + ", " + PlayPosition + " ms)");
            if (_receiver != null) _receiver.OnSoundStopped(this, _cause, null);
        }
    }
}
