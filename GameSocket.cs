using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

using UnityEngine;

/// <summary>
/// TCP client base for the game's servers. Connect runs on a background thread; received bytes are
/// appended to _received and handed to asyncParse, and the callbacks below run on that thread.
/// </summary>
public class GameSocket
{
	protected const int MAX_PACKET = 4096;
	protected const int CONNECT_TIMEOUT_MS = 5000;

	protected string _host;
	protected int _port;

	// Room for a few whole packets; asyncParse moves any unparsed tail back to the front.
	protected byte[] _received;
	protected int _receivedLen;

	private readonly object _lock = new object();
	private readonly object _sendLock = new object();
	private TcpClient _client;
	private NetworkStream _stream;
	private CancellationTokenSource _connectCancel;
	private bool _closed;

	/// <summary>
	/// targetHost is "host:port", for example "127.0.0.1:9050".
	/// </summary>
	public GameSocket(string targetHost)
	{
		int colon = targetHost.LastIndexOf(':');
		if (colon < 0)
			throw new ArgumentException("expected host:port, got " + targetHost);
		_host = targetHost.Substring(0, colon);
		_port = int.Parse(targetHost.Substring(colon + 1));
		_received = new byte[MAX_PACKET * 4];
		_receivedLen = 0;
	}

	public void Connect()
	{
		lock (_lock)
		{
			if (_client != null || _closed)
				return;
			_client = new TcpClient();
			_connectCancel = new CancellationTokenSource(CONNECT_TIMEOUT_MS);
		}
		Thread thread = new Thread(Run);
		thread.IsBackground = true;
		thread.Name = "GameSocket " + _host + ":" + _port;
		thread.Start();
	}

	private void Run()
	{
		TcpClient client;
		CancellationTokenSource cancel;
		lock (_lock)
		{
			client = _client;
			cancel = _connectCancel;
		}

		try
		{
			client.ConnectAsync(_host, _port, cancel.Token).AsTask().GetAwaiter().GetResult();
		}
		catch (Exception e)
		{
			if (!Shutdown())
				return;
			SocketException se = e as SocketException;
			if (se == null)
				se = new SocketException((int)(e is OperationCanceledException ? SocketError.TimedOut : SocketError.SocketError));
			OnConnectFailed(se);
			onDisconnected(se);
			return;
		}

		lock (_lock)
		{
			if (_closed)
				return;
			_stream = client.GetStream();
		}

		onConnected(null);

		while (true)
		{
			int n;
			Exception error = null;
			try
			{
				if (_receivedLen >= _received.Length)
					throw new IOException("receive buffer full");
				n = _stream.Read(_received, _receivedLen, _received.Length - _receivedLen);
			}
			catch (Exception e)
			{
				n = 0;
				error = e;
			}
			if (n <= 0)
			{
				if (Shutdown())
					onDisconnected(error);
				return;
			}
			_receivedLen += n;

			try
			{
				asyncParse();
			}
			catch (Exception e)
			{
				Debug.LogError("GameSocket: parse failed: " + e.Message);
				if (Shutdown())
					onDisconnected(e);
				return;
			}
		}
	}

	/// <summary>
	/// Writes all of data before returning. Safe to call from any thread.
	/// </summary>
	public void Send(byte[] data)
	{
		NetworkStream stream;
		lock (_lock)
		{
			stream = _closed ? null : _stream;
		}
		if (stream == null)
		{
			Debug.LogError("GameSocket: send while not connected");
			return;
		}

		try
		{
			lock (_sendLock)
			{
				stream.Write(data, 0, data.Length);
			}
		}
		catch (Exception e)
		{
			Debug.LogError("GameSocket: send failed: " + e.Message);
			if (Shutdown())
				onDisconnected(e);
		}
	}

	/// <summary>
	/// Closes the connection; no callback follows. Calling it again does nothing.
	/// </summary>
	public void Close()
	{
		Shutdown();
	}

	// Returns true only for the call that actually closed the socket, so exactly one of Close or
	// a failure gets to report the end.
	private bool Shutdown()
	{
		lock (_lock)
		{
			if (_closed)
				return false;
			_closed = true;
			if (_connectCancel != null)
				_connectCancel.Cancel();
			if (_client != null)
				_client.Close();
			return true;
		}
	}

	protected virtual void onConnected(Exception e)
	{
	}

	protected virtual void onDisconnected(Exception e)
	{
	}

	protected virtual void OnConnectFailed(SocketException ex)
	{
	}

	protected virtual void asyncParse()
	{
	}
}
