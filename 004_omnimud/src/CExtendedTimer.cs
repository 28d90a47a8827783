namespace omnimud
{
    /// <summary>
    /// Temporizador que guarda datos propios en Tag y sabe si ya se ha liberado.
    /// </summary>
    public class CExtendedTimer : System.Timers.Timer
    {
        private bool _is_disposed;

        public object Tag { get; set; }

        public bool IsDisposed
        {
            get { return _is_disposed; }
        }

        protected override void Dispose(bool disposing)
        {
            _is_disposed = true;
            base.Dispose(disposing);
        }
    }
}
