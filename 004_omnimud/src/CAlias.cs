namespace omnimud
{
    /// <summary>
    /// Alias de un personaje: al enviar Command como primera palabra se envía Action en su lugar
    /// </summary>
    public class CAlias
    {
        private string _command;
        private string _action;

        public string Command { get { return _command; } }
        public string Action { get { return _action; } }

        public CAlias(string command, string action)
        {
            _command = command;
            _action = action;
        }
    }
}
