using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using WebSocketSharp;

/// <summary>
/// The client behind App.ws. A reply goes to the callback that send kept for its command, once;
/// a push goes to the handler kept for its command. Both run on the main thread through Loom.
/// </summary>
public class WSClient
{
	private WebSocket ws;

	private Dictionary<string, Action<InBoundMessage>> callbacks = new Dictionary<string, Action<InBoundMessage>>();

	private Dictionary<string, Action<InBoundMessage>> handlers = new Dictionary<string, Action<InBoundMessage>>();

	public WSClient(string url)
	{
		ws = new WebSocket(url, this);
	}

	public WebSocket getWS() => ws;

	public void send(byte[] req, Action<InBoundMessage> callback, bool isCompres = false)
	{
		callbacks[new InBoundMessage(req).cmd] = callback;
		ws.Send(OutBounMessage.pack(req, isCompres));
	}

	public void sendHandler(byte[] req, Action<InBoundMessage> handler)
	{
		handlers[new InBoundMessage(req).cmd] = handler;
	}

	public void receive(byte[] frame)
	{
		Loom.QueueOnMainThread(delegate
		{
			InBoundMessage res = InBoundMessage.unpack(frame);
			if (callbacks.Remove(res.cmd, out Action<InBoundMessage> callback))
			{
				callback(res);
			}
			else if (handlers.TryGetValue(res.cmd, out Action<InBoundMessage> handler))
			{
				handler(res);
			}
			else if (res.cmd == "ALERT")
			{
				// Before the handlers are kept, the server's refusals still reach the player.
				App.showErr(App.formatToUserContent(res.readString()));
			}
		});
	}
}

/// <summary>
/// The socket under WSClient.
/// </summary>
public class WebSocket
{
	private WebSocketSharp.WebSocket socket;

	public WebSocket(string url, WSClient client)
	{
		socket = new WebSocketSharp.WebSocket(url);
		socket.OnMessage += (sender, e) => client.receive(e.RawData);
	}

	public bool isConnecting() => socket.ReadyState == WebSocketState.Open;

	/// <summary>
	/// Ends once the socket is open or has failed.
	/// </summary>
	public IEnumerator Connect()
	{
		Task task = Task.Run(socket.Connect);
		while (!task.IsCompleted)
		{
			yield return null;
		}
	}

	public void Send(byte[] data) => socket.Send(data);

	public void Close() => socket.Close();
}
