/*
 * A WebClient that travels with a sound download and carries the settings needed to play it once
 * it arrives: type, path, name, volume, loop, priority and flags. A list type reports whether a
 * given file is already being fetched. Nothing here starts a download or plays the sound; the
 * properties only wrap private fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Web;
using System.Net;

namespace omnimud
{
    /// <summary>
    /// A WebClient that carries the playback settings of one sound while it downloads. Sueno starts
    /// true.
    /// </summary>
    public class CSoundDownloader : WebClient
    {
        public CSounds.SoundType SoundType { get { return _sound_type; } set { _sound_type = value; } }
        public string FileName { get { return _file_name; } set { _file_name = value; } }
        public string SoundPath { get { return _sound_path; } set { _sound_path = value; } }
        public string Name { get { return _name; } set { _name = value; } }
        public int Volume { get { return _volume; } set { _volume = value; } }
        public int Loop { get { return _loop; } set { _loop = value; } }
        public int Priority { get { return _priority; } set { _priority = value; } }
        public bool Contin { get { return _contin; } set { _contin = value; } }
        public string Type { get { return _type; } set { _type = value; } }
        public bool Sueno { get { return _sueno; } set { _sueno = value; } }

        private string _file_name;
        private CSounds.SoundType _sound_type;
        private string _sound_path;
        private string _name;
        private int _volume;
        private int _loop;
        private int _priority;
        private bool _contin;
        private string _type;
        private bool _sueno = true;

        public CSoundDownloader() { }
        /// <summary>
        /// This constructor does not set FileName, so IsDownloading cannot find the sound until
        /// FileName is assigned.
        /// </summary>
        public CSoundDownloader(CSounds.SoundType PSoundType, string PSoundPath, string PName, int PVolume, int PLoop, int PPriority, bool PContin, string PType)
        {
            this._sound_type = PSoundType;
            this._sound_path = PSoundPath;
            this._name = PName;
            this._volume = PVolume;
            this._loop = PLoop;
            this._priority = PPriority;
            this._contin = PContin;
            this._type = PType;
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CSoundDownloader));
            this.Headers = ((System.Net.WebHeaderCollection)(resources.GetObject("$this.Headers")));
        }
    }
    /// <summary>
    /// A plain List, so the same FileName can be added more than once; IsDownloading only reports
    /// whether at least one entry has it.
    /// </summary>
    public class CSoundDownloaderCollection : List<CSoundDownloader>
    {
        /// <summary>
        /// Matching is on FileName, exact and case-sensitive, not on Name.
        /// </summary>
        public bool IsDownloading(string name)
        {
            bool dow = false;
            foreach (CSoundDownloader sn in this)
            {
                // String == treats two nulls as equal, so IsDownloading(null) is true whenever an
                // entry has no FileName assigned yet.
                if (sn.FileName == name)
                {
                    // The loop stops at the first match.
                    dow = true; break;
                }
            }
            return dow;
        }
    }
}
