/*
 * Serves WebSocket clients on an HttpListener at the URLs given through AddPrefix. Start opens the
 * listener and runs an accept loop until Stop cancels the shared token source; requests that are
 * not WebSocket upgrades get status 400. Each WebSocket connection runs on its own task. There,
 * every received message goes to the MessageReceive handler, and the string the handler returns is
 * sent back as a text reply.
 */
using System;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using QuameLor.Core.ClassExtensions;

namespace QuameLor.Core
{
	public class HttpServer
	{
		// Listener für die HTTP-Anfragen
		private HttpListener _httpListener;
		
		// Token zum Abbrechen der Serveraktivität
		private CancellationTokenSource _cancellationTokenSource;
		
		public delegate string MessageReceivedDelegate(string msg);
		/// <summary>
		/// The handler's return value becomes the reply to the client, so one handler decides the
		/// response for every message.
		/// </summary>
		public event MessageReceivedDelegate MessageReceive;
		
		public HttpServer()
		{
			_cancellationTokenSource = new CancellationTokenSource();
			_httpListener = new HttpListener();
		}
		
		// Präfix hinzufügen (URL-Präfix für den HTTP-Server)
		public void AddPrefix(string prefix)
		{
			_httpListener.Prefixes.Add(prefix);
		}
		
		// Server starten
		public async Task Start()
		{
			_httpListener.Start();
		 
			// The returned task completes only when the accept loop exits.
			await Task.Run(() => AcceptWebSocketsAsync(_cancellationTokenSource.Token));
		}
		
		// WebSocket-Verbindungen akzeptieren
		private async Task AcceptWebSocketsAsync(CancellationToken cancellationToken)
		{
			// Stop cancels the token and then stops the listener, which makes the pending
			// GetContextAsync throw; the catch logs it and the loop then sees the cancellation and
			// ends.
			while (!cancellationToken.IsCancellationRequested)
			{
				try
				{
					// Auf Anfragen warten
					HttpListenerContext context = await _httpListener.GetContextAsync();
		 
					if (context.Request.IsWebSocketRequest)
					{
						// WebSocket-Verbindung akzeptieren
						Task _ = ProcessWebSocketRequestAsync(context);
					}
					else
					{
						// Andere HTTP-Anfragen behandeln (z.B. Fehler)
						context.Response.StatusCode = 400;
						context.Response.Close();
					}
				}
				catch (Exception e)
				{
					Console.WriteLine(e.Message);
				}
			}
		}
		
		// WebSocket-Anfrage verarbeiten
		private async Task ProcessWebSocketRequestAsync(HttpListenerContext context)
		{
			try
			{
				WebSocketContext ctx = await context.AcceptWebSocketAsync(null);
				WebSocket webSocket = ctx.WebSocket;

				// Empfang von Daten
				byte[] buffer = new byte[4096]; // Puffergröße für empfangen von Nachrichten
				while (webSocket.State == WebSocketState.Open)
				{
					// Each call fills at most the 4096-byte buffer, and result.Count limits
					// decoding to the bytes written by this call.
					WebSocketReceiveResult result = await webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);

					// Wenn die Verbindung geschlossen wird
					if (result.MessageType == WebSocketMessageType.Close)
					{
						await webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "s_4008",
							CancellationToken.None);
						break;
					}
					else
					{
						// Empfangene Nachricht auslesen
						string messageReceived = System.Text.Encoding.UTF8.GetString(buffer, 0, result.Count);
						// A null response is sent as an empty text frame.
						string response = MessageReceive.Invoke(messageReceived);

						// Antwort an den Client zurücksenden
						await webSocket.SendAsync(new ArraySegment<byte>(response?.GetUTF8Bytes() ?? new byte[0]), WebSocketMessageType.Text, true, CancellationToken.None);
					}
				}
			}
			catch (Exception) { }
		}
		
		// Server stoppen
		public void Stop()
		{
			_cancellationTokenSource?.Cancel();
			_httpListener?.Stop();
			_httpListener?.Close();
		}
	}
}
