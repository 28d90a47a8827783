/*
 * Plain holder for a name, an email and a guid string; the empty constructor leaves all three null
 * for later assignment through the properties.
 */
using System;

namespace omnimud
{
    public class CPersonalInfo
    {
        private string _name;
        private string _email;
        private string _guid;

        public string Name { get { return _name; } set { _name = value; } }
        public string Email { get { return _email; } set { _email = value; } }
        public string Guid { get { return _guid; } set { _guid = value; } }

        public CPersonalInfo(string name, string email, string guid)
        {
            this._name = name;
            this._email = email;
            this._guid = guid;
        }

        public CPersonalInfo()
        {
        }
    }
}
