namespace omnimud
{
	/// <summary>
	/// Contiene la informacion sobre un evento de desconexion
	/// </summary>
	public class EventDisconnect
	{
		private DisconnectByReasons _disconnect_by;		

		public DisconnectByReasons DisconnectBy
		{
			get{return this._disconnect_by;}
			set{this._disconnect_by = value;}
		}

		/// <summary>
		/// Server is raised on a remote close or a failed send. User is raised only by Disconnect.
		/// </summary>
		public enum DisconnectByReasons
		{
			Server,
			User
		}

		public EventDisconnect(DisconnectByReasons rs)
		{
			this._disconnect_by = rs;
		}
	};
}
