// Stand-in for the IrrKlang .NET sound engine (ISoundEngine, ISound, ISoundStopEventReceiver,
// StopEventCause, StreamMode), written from what CSounds and SoundStopEventReceiver call.
// It plays nothing: it opens the file, takes a WAV's length from its header (other formats are
// estimated at 128 kbit/s), keeps the position from elapsed time, tells the stop receiver when a
// sound ends or is stopped, and prints one line per sound started and stopped.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace IrrKlang
{
    public enum StreamMode { AutoDetect, Streaming, NoStreaming }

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
            Console.WriteLine("[sonido] empieza: " + soundFilename + " (" + length + " ms" + (playLooped ? ", en bucle" : "") + ")");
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

        internal readonly string Name;

        internal ISound(ISoundEngine engine, string name, uint length, bool looped)
        {
            _engine = engine;
            Name = name;
            PlayLength = length;
            _looped = looped;
            _timer = new Timer(o => End(StopEventCause.Finished));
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

        internal void End(StopEventCause cause)
        {
            lock (_clock)
            {
                if (_finished) return;
                _finished = true;
                _clock.Stop();
                _timer.Dispose();
            }
            _engine.Forget(this);
            Console.WriteLine("[sonido] termina: " + Name + " (" + cause + ", " + PlayPosition + " ms)");
            if (_receiver != null) _receiver.OnSoundStopped(this, cause, null);
        }
    }
}
