using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;

// One game a process, and the host always takes UDP 9696: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scenes from the options screen, typing lines as a player does.
public abstract class Play : IDisposable
{
	private static readonly StringWriter output = new StringWriter();

	static Play()
	{
		Program.Register();
		// All printing, from any thread, lands in this one writer, which Lines clears and reads.
		Console.SetOut(Play.output);
	}

	protected Play()
	{
		Engine.Load(0);
	}

	// Applies the lines a frame apart and returns what was printed meanwhile.
	protected static string Lines(params string[] lines)
	{
		// Console.SetOut wraps the writer in a synchronized one that locks itself, so holding this
		// lock keeps other threads from writing meanwhile.
		lock (Console.Out)
		{
			Play.output.GetStringBuilder().Clear();
		}
		foreach (string line in lines)
		{
			// Real time passes between lines as well, so socket and timer threads get to run.
			Thread.Sleep(20);
			Engine.Play(line);
		}
		lock (Console.Out)
		{
			return Play.output.ToString().Replace(Environment.NewLine, "\n");
		}
	}

	/// <summary>
	/// "0225" gives click 0, click 2, click 2, click 5, click OK, then a one-frame wait.
	/// </summary>
	protected static string[] Keypad(string digits)
	{
		string[] lines = new string[digits.Length + 2];
		for (int n = 0; n < digits.Length; n++)
		{
			lines[n] = "click " + digits[n];
		}
		lines[digits.Length] = "click OK";
		lines[digits.Length + 1] = "wait 0.02";
		return lines;
	}

	// HOST, with the test as the client that joins.
	protected static Peer Host()
	{
		Play.Lines("click CONTINUE", "click HOST");
		Peer client = new Peer(0);
		client.Send((byte)'E');
		Assert.Equal((byte)'`', client.Next()[0]);
		Play.Lines("wait 0.1");
		return client;
	}

	// JOIN 127.0.0.1, with the test as the host that answers.
	protected static Peer Join()
	{
		Peer host = new Peer(9696);
		Play.Lines("click CONTINUE", "click JOIN");
		Assert.Equal((byte)'E', host.Next()[0]);
		host.Send((byte)'`');
		Play.Lines("wait 0.1");
		return host;
	}

	public void Dispose()
	{
		// Ends the game so that the next test can take port 9696.
		Engine.Play("quit");
	}
}

// The other player: a plain UDP socket on loopback.
public sealed class Peer : IDisposable
{
	private readonly UdpClient udp;
	private IPEndPoint game = new IPEndPoint(IPAddress.Loopback, 9696);

	/// <summary>
	/// Port 0 lets the system choose a free port.
	/// </summary>
	public Peer(int port)
	{
		this.udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
		// A Receive with nothing to read throws SocketException after a second; tests use this to
		// show silence.
		this.udp.Client.ReceiveTimeout = 1000;
	}

	public void Send(params byte[] data)
	{
		this.udp.Send(data, data.Length, this.game);
	}

	public byte[] Receive()
	{
		// Replaces the target with the sender, so later sends reach whatever port the game used.
		return this.udp.Receive(ref this.game);
	}

	// The next packet that is not a keep-alive.
	public byte[] Next()
	{
		byte[] data = this.Receive();
		while (data[0] == 1)
		{
			data = this.Receive();
		}
		return data;
	}

	public void Dispose()
	{
		this.udp.Dispose();
	}
}
