using System;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace omnimud
{
	/// <summary>
	/// Cliente TCP/IP sencillo.
	/// </summary>
	///
	/// <remarks>
	/// Esta clase provee un cliente TCP/IP muy sencillo para poder usarse donde se necesite. 
	/// </remarks>
	///
	/// <seealso cref="receiveHandler" />
	public class cClient
	{
		#region Miembros de la clase
		private TcpClient tcp = new TcpClient();
		string host = String.Empty;
		#endregion
		
		#region Propiedades
		/// <summary>
		/// Informa si este cliente se encuentra conectado al servidor.
		/// </summary>
		public bool connected 
		{ 
			// Connected reflects the last socket operation and does not probe the link, so a
			// dropped peer shows up only on the next read or write.
			get { return (this.tcp != null) && tcp.Connected; }
		}
		
		/// <summary>
		/// Comienza una conexión asincrónica con el host indicado.
		/// </summary>
		///
		/// <param name="host">El host al que conectarnos.</param>
		/// <param name="port">El puerto por el que conectaremos.</param>
		/// <param name="callback">Llamada a la función que acepta la conexión.</param>
		/// <param name="oState">Objeto de estado.</param>
		public IAsyncResult BeginConnect(string host, int port, 
			AsyncCallback callback, object oState)
		{
			return this.tcp.BeginConnect(host, port, callback, oState);
		}
		
		/// <summary>
		/// Comienza una conexión asincrónica con la IP indicada.
		/// </summary>
		///
		/// <param name="ip">La IP como objeto a la que conectarnos.</param>
		/// <param name="port">El puerto por el que conectaremos.</param>
		/// <param name="callback">Llamada a la función que acepta la conexión.</param>
		/// <param name="oState">Objeto de estado.</param>
		public IAsyncResult BeginConnect(System.Net.IPAddress ip, int port, 
			AsyncCallback callback, object oState)
		{
			return this.tcp.BeginConnect(ip, port, callback, oState);
		}
		
		/// <summary>
		/// "Y aquí termina todo"... este método termina la conexión asyncrónica.
		/// </summary>
		///
		/// <param name="result">Resultado de la conexión obtenido por BeginConnect</param>
		public void EndConnect(IAsyncResult result)
		{
			this.tcp.EndConnect(result);
		}
		
		/// <summary>
		/// Nuestro objeto de cliente, para poder acceder a todas las propiedades y métodos
		/// del mismo.
		/// </summary>
		public TcpClient GetClient { get { return this.tcp; } }
		
		/// <summary>
		/// Llama al método de cerrar del objeto que tenemos.
		/// </summary>
		public void Close()
		{
			this.tcp.Close();
			// After this, connected returns false, and the other members need a new cClient.
			this.tcp = null;
		}
		#endregion
		
		#region Eventos
		/// <summary>
		/// Es el delegado que apunta a los métodos que responden al evento de la recepción de datos.
		/// </summary>
		/// 
		/// <remarks>
		/// Se ejecuta en cada recepción de datos del servidor. Toma como parámetro a <i>response</i>, que
		/// es la respuesta, y <i>bytesReceived</i>, que contiene la cantidad de bytes recibidos.
		/// </remarks>
		///
		/// <seealso cref="dataReceived"/>
		public delegate void receiveHandler(object sender, string response, int bytesReceived);
		
		/// <summary>
		/// Este evento se dispara cuando el objeto recibe información del host.
		/// </summary>
		public event receiveHandler dataReceived
		{
			add
			{
				this._e_received += value;
			}
			
			remove
			{
				this._e_received -= value;
			}
		}
		
		/// <summary>
		/// Delegado que apunte a las funciones que responden al evento de la desconexión.
		/// </summary>
		public delegate void DisconnectEventHandler(object sender, EventDisconnect e);
		
		/// <summary>
		/// Este evento se dispara cuando el objeto es desconectado de su host.
		/// </summary>
		public event DisconnectEventHandler ClientDisconnect
		{
			add
			{
				this._e_disconnect += value;				
			}
			
			remove
			{
				this._e_disconnect -= value;
			}
		}
		#endregion
		
		#region Member Variables
		private Thread receiveThread;
		int port;
		private receiveHandler _e_received;
		private DisconnectEventHandler _e_disconnect;
		#endregion
		
		#region Constructors
		public cClient(string host, int port)
		{
			this.host = host;
			this.port = port;
			
			// With linger disabled, the seconds value is ignored, and Close returns at once while
			// queued data is still sent in the background.
			this.tcp.LingerState = new LingerOption(false, 1);
		}
		#endregion
		
		#region Methods
		/// <summary>
		/// Inicializa nuestra recepción asyncrónica
		/// </summary>
		public void StartReceiving() 
		{
			// The loop runs on its own foreground thread, so dataReceived and ClientDisconnect
			// handlers run off the UI thread and need Invoke to touch Windows Forms controls. The
			// thread also keeps the process alive until the loop ends.
			this.receiveThread = new Thread(new ThreadStart(this.threadProcReceive));
			this.receiveThread.Name = "Client's Receive Thread";
			this.receiveThread.SetApartmentState(ApartmentState.MTA);
			// Start this only after the connection is complete, because the thread takes the
			// stream as soon as it starts.
			this.receiveThread.Start();
		}  
		
		/// <summary>
		/// Retorna el stream actual
		/// </summary>
		public NetworkStream GetStream()
		{
			return this.tcp.GetStream();
		}

		/// <summary>
		/// Desconecta el objeto del host
		/// </summary>
		public void Disconnect()
		{
			// ClientDisconnect is raised with User before the stream is closed, so handlers still
			// see the connection as open.
			if (!this.connected) return;
			
			// Llamado a los controles asociados
			if (_e_disconnect != null)_e_disconnect(this, new EventDisconnect(EventDisconnect.DisconnectByReasons.User));
			
			// Cerramos la conexión si el stream no fuera nulo
			if (this.tcp == null || this.tcp.GetStream() == null) return;
			this.tcp.GetStream().Close();
		}

		/// <summary>
		/// Entra en un bucle permanente hasta que el host se desconecte, leyendo
		/// los datos que se reciben
		/// </summary>
		/// 
		/// <remarks>
		/// La longitud del buffer está fija en 4096 bytes. Los datos recibidos se entregan
		/// mediante el evento <i>dataReceived</i>.
		/// </remarks>
		///
		/// <seealso cref="send"/>
		private void threadProcReceive()
		{
			// Buffer para almacenar la respuesta
			byte[] receivedBytes = new byte[4096];
			
			// Número de bytes recibidos
			int numberOfBytesRead = 0;
			
			// Cantidad de bytes totales recibidos
			int BytesRead = 0;
			
			if (this.tcp == null)
				return;
			NetworkStream stream = tcp.GetStream();
			// Respuesta del server convertida en cadena
			string response = "";
			StringBuilder auxsb = new StringBuilder();
			// Each pass reads until DataAvailable is false and then makes a single dataReceived
			// call. For example, 4096 bytes followed by 1000 already waiting gives two reads and
			// one event with 5096 bytes.
			for(; (this.tcp.Connected && this.tcp.GetStream().CanRead); ) 
			{
				if (!this.tcp.Connected || !this.tcp.GetStream().CanRead) break;

				do 
				{
					// Esto puede fallar
					try 
					{
						// A read that throws ends the thread. ClientDisconnect is raised unless
						// Disconnect closed the stream, as it has already raised it with User.
						numberOfBytesRead = stream.Read(receivedBytes, 0, receivedBytes.Length);
					}
					catch (Exception) 
					{ 
						// Hubo algún problema en la red, el servidor se desconecto
						if (stream.CanRead && _e_disconnect != null)
							_e_disconnect(this, new EventDisconnect(EventDisconnect.DisconnectByReasons.Server));
						return;
					}

					// A read of zero bytes means the server closed its side of the connection.
					if (numberOfBytesRead == 0) 
					{
						this.tcp.Close();

						if (_e_disconnect != null)
							_e_disconnect(this, new EventDisconnect(EventDisconnect.DisconnectByReasons.Server));
						return;
					}

					// Convertimos bytes a String para mostrar
					response = Encoding.Default.GetString(receivedBytes, 0, numberOfBytesRead);

					// Agregamos la respuesta a la cadena
					auxsb.Append(response);
					BytesRead += numberOfBytesRead;

					// Disconnect may have closed the stream meanwhile: the thread ends as when Read fails.
					try
					{
						if (!stream.DataAvailable) break;
					}
					catch (Exception)
					{
						return;
					}
				} 
				while (stream != null);

				if (_e_received != null)
					_e_received(this, auxsb.ToString(), BytesRead);

				// Resetting the count means each event reports only the bytes it delivers.
				BytesRead = 0;
				auxsb.Remove(0, auxsb.Length);
				Array.Clear(receivedBytes, 0, receivedBytes.Length);
			}

			// Cerramos el buffer si nadie lo cerró
			if (!this.connected)
			{
				if (this.tcp != null && 
					tcp.Connected && 
					this.tcp.GetStream() != null && 
					!this.tcp.GetStream().CanRead && 
					!this.tcp.GetStream().CanWrite)
					this.tcp.GetStream().Close();

				if (_e_disconnect != null)
					_e_disconnect(this, new EventDisconnect(EventDisconnect.DisconnectByReasons.Server));
			}
		} 

		/// <summary>
		/// Envía información a un host. 
		/// </summary>
		/// 
		/// <param name="value">La información a enviar.</param>
		public void send(string value) 
		{
			NetworkStream netstream;

			// GetStream throws InvalidOperationException when the socket is not connected. That
			// case is reported as a server disconnect instead of thrown, but errors from Write
			// still reach the caller.
			try 
			{ 
				netstream = this.tcp.GetStream(); 
			}
			catch (InvalidOperationException) 
			{
				this.tcp.Close();

				// Llamado a los controles asociados
				if (_e_disconnect != null)
					_e_disconnect(this, new EventDisconnect(EventDisconnect.DisconnectByReasons.Server));
				return;
			}
  
			// Traducimos el mensaje a bytes
			byte[] toSend = Encoding.Default.GetBytes(value);

			// Enviamos
			netstream.Write(toSend, 0, toSend.Length);
		}
		#endregion
	}

}
