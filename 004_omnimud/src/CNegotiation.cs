/*
 * Tracks per-option negotiation state: each CNegotiation pairs a command character with the state
 * of its exchange, and CNegotiationCollection stores these and looks one up by that character.
 */
using System.Collections;
using System.Collections.Generic;

namespace omnimud
{
    public class CNegotiation
    {
        public enum NegotiateEnumState
        {
            /// <summary>
            /// None is zero, so a newly built CNegotiation starts in this state.
            /// </summary>
            None = 0,
            Using = 1,
            SendWill = 2,
            SendWont = 3,
            SendDo = 4,
            SendDont = 5
        }

        char _command;
        NegotiateEnumState _negotiation_state;

        /// <summary>
        /// Char constants with the Telnet byte values for IAC (255) and WILL, WONT, DO, DONT (251
        /// to 254), so they compare directly against single characters.
        /// </summary>
        public const char NEGOTIATE_IAC = '\xFF';
        public const char NEGOTIATE_WILL = '\xFB';
        public const char NEGOTIATE_WONT = '\xFC';
        public const char NEGOTIATE_DO = '\xFD';
        public const char NEGOTIATE_DONT = '\xFE';
        public const char NEGOTIATE_MSP = 'Z';
        public const char NEGOTIATE_NO_ECHO = (char)0x1;

        public char Command
        {
            get { return _command; }
            set { _command = value; }

        }
        public NegotiateEnumState NegotiationState
        {
            get { return _negotiation_state; }
            set { _negotiation_state = value; }
        }
    }

    public class CNegotiationCollection: CollectionBase
    {
        public CNegotiation this[int index]
        {
            get { return (CNegotiation)List[index]; }
            set { List[index] = value; }
        }
        /// <summary>
        /// Linear search that returns the first entry whose Command matches, or null when none
        /// does; if a command was added twice, only the earlier entry is reachable here.
        /// </summary>
        public CNegotiation this[char cmd]
        {
            get
            {
                CNegotiation res = null;

                foreach (CNegotiation n in this)
                {
                    if (n.Command == cmd)
                    {
                        res = n;
                        break;
                    }
                }
                return res;
            }
        }

        /// <summary>
        /// Appends without checking whether an entry with the same Command already exists.
        /// </summary>
        public int Add(CNegotiation unaneg)
        {
            return List.Add(unaneg);
        }

        public void Remove(CNegotiation unaneg)
        {
            List.Remove(unaneg);
        }
    }
}
