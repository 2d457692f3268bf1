/*
 * Wraps an IPv4 UDP socket with one receive thread and reports events through a single handler.
 * Listen binds the socket, starts the thread and raises Start. The thread copies each datagram
 * into a fresh array and raises Receive with the sender, so the handler runs on that thread.
 * Close, a failed receive or an abort goes through Reset, which raises Stop with a failure flag
 * and message.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public delegate void UdpSocketHandle(UdpSocketEventType type, params object[] args);

public enum UdpSocketEventType : int
{
	Start,
	Stop,
	Receive
}

public sealed class UdpSocket
{
	/// <summary>
	/// Largest datagram sent or read; an incoming datagram larger than this raises MessageSize and
	/// is skipped.
	/// </summary>
	private const int maxDataSize = 512;

	private bool isAlive;
	private UdpSocketHandle handler;
	private Thread process;
	private Socket udpSocket;
	private byte[] buffer;
	private EndPoint sender;

	public UdpSocket()
	{
	}

	public void Listen(UdpSocketHandle handler, ushort port)
	{
		this.handler = handler;

		udpSocket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
		// Port 0 lets the system choose a free port.
		udpSocket.Bind(new IPEndPoint(IPAddress.Any, port));
		udpSocket.ReceiveBufferSize = 2048;
		udpSocket.SendBufferSize = 2048;
		buffer = new byte[UdpSocket.maxDataSize];
		sender = new IPEndPoint(IPAddress.Any, 0);
		process = new Thread(Process);

		isAlive = true;
		process.Start();
		handler(UdpSocketEventType.Start, null);
	}

	public void Send(EndPoint target, byte[] data)
	{
		if (target == null)
		{
			throw new Exception("Target address is null!");
		}

		if (data == null)
		{
			throw new Exception("Data is null!");
		}

		if (data.Length > UdpSocket.maxDataSize)
		{
			throw new Exception("Data is too big! (max " + UdpSocket.maxDataSize.ToString() + ")");
		}

		// Send errors are dropped, and the caller gets no signal of them.
		try { udpSocket.SendTo(data, target); }
		catch { return; }
	}

	public void Close()
	{
		if (isAlive == false)
		{
			return;
		}
		Reset(false, string.Empty);
	}

	private void Reset(bool failure, string ex)
	{
		if (udpSocket != null)
		{
			try { udpSocket.Close(); }
			catch { }
		}

		// The thread is not aborted when Reset runs on it, as after a negative receive size.
		if ((process != null) && (process.IsAlive == true) && (process != Thread.CurrentThread))
		{
			try { process.Abort(); }
			catch { }
		}

		handler(UdpSocketEventType.Stop, failure, ex);
		isAlive = false;
	}

	private void Process()
	{
		if (isAlive == false)
		{
			return;
		}

		try
		{
			int recSize = 0;
			while (isAlive == true)
			{
				// sender is passed by ref and overwritten with each datagram's source.
				try { recSize = udpSocket.ReceiveFrom(buffer, 0, UdpSocket.maxDataSize, SocketFlags.None, ref sender); }
				catch (SocketException exn)
				{
					// These two codes count as errors for a single packet, so the loop waits for
					// the next datagram.
					if ((exn.SocketErrorCode == SocketError.MessageSize) || (exn.SocketErrorCode == SocketError.ConnectionRefused))
					{
						continue;
					}
					throw;
				}
				if (recSize < 0)
				{
					Reset(true, "recSize");
					return;
				}
				byte[] data = new byte[recSize];
				Array.Copy(buffer, data, recSize);
				handler(UdpSocketEventType.Receive, sender, data);
			}
		}
		catch (ThreadAbortException)
		{
			if (isAlive == true)
			{
				Reset(true, "abort");
			}
		}
		catch (SocketException exn)
		{
			// A blocking ReceiveFrom gets Interrupted when Reset closes the socket, and Reset is
			// already under way then, so this returns without reporting Stop again.
			if ((exn.SocketErrorCode == SocketError.MessageSize) || (exn.SocketErrorCode == SocketError.ConnectionRefused) || (exn.SocketErrorCode == SocketError.Interrupted))
			{
				return;
			}
			Reset(true, exn.ToString());
		}
		catch (Exception ex)
		{
			Reset(true, ex.ToString());
		}
	}
}
