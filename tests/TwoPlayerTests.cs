/*
 * Plays the two-player side against a Peer standing in for the other game and checks the bytes on
 * the wire: 'E' asks to join and '`' answers, a lone 1 is the keep-alive, text after 'c' is chat,
 * and '{' with a number marks a step of the puzzle. The steps go host light 1, client chest 2,
 * host paper 3, host case 4, client key 5. UdpSocket and TimedJob are also tested directly,
 * outside any scene.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

public class TwoPlayerTests : Play
{
	[Fact]
	public void HostWaitsThenAnswersTheHandshake()
	{
		Assert.Contains("[box] WAITING FOR CONNECTION", Lines("click CONTINUE", "click HOST", "wait 0.02"));
		Assert.Contains("[object] SilentRoom", Lines("scene"));
		using (Peer client = new Peer(0))
		{
			client.Send((byte)'E');
			Assert.Equal((byte)'`', client.Next()[0]);
			Assert.Contains("[field]", Lines("wait 0.1"));
		}
	}

	// The one test that waits out the 10 s timeout.
	[Fact]
	public void JoinParsesTheAddressAndTimesOutWithNoAnswer()
	{
		using (Peer host = new Peer(9696))
		{
			Lines("click CONTINUE", "type no.such.host", "click JOIN");
			// No packet comes for the unresolved name, so Receive throws once the Peer's
			// one-second timeout passes.
			Assert.Throws<SocketException>(() => host.Receive());
			Lines("type 127.0.0.1", "click JOIN");
			Assert.Equal((byte)'E', host.Receive()[0]);
			Thread.Sleep(10500);
			Assert.Contains("[box] CONNECTION TIMED OUT", Lines("wait 0.02"));
			Assert.Contains("[button] JOIN", Lines("click OK", "wait 0.02"));
			Lines("click JOIN");
			Assert.Equal((byte)'E', host.Receive()[0]);
			host.Send((byte)'`');
			Assert.Contains("[object] NormalRoom", Lines("wait 0.1", "scene"));
		}
	}

	[Fact]
	public void ConnectedPlayersSendAKeepAliveEachFrame()
	{
		using (Peer host = Join())
		{
			// A fifth of a second of frames queues at least ten keep-alives, each the single byte
			// 1.
			Lines("wait 0.2");
			for (int n = 0; n < 10; n++)
			{
				Assert.Equal(new byte[] { 1 }, host.Receive());
			}
		}
	}

	[Fact]
	public void ChatSendsWithEnterAndKeepsTheLastFiveLines()
	{
		using (Peer client = Host())
		{
			// Five incoming lines fill the chat, so sending hello pushes out c1; received lines
			// show after << without their c, the sent one after >>.
			for (int n = 1; n <= 5; n++)
			{
				client.Send(Encoding.UTF8.GetBytes("c" + n));
				Thread.Sleep(10);
			}
			string shown = Lines("type hello", "key Return");
			Assert.Equal("chello", Encoding.UTF8.GetString(client.Next()));
			Assert.EndsWith("[field] \n[label] << 2\n[label] << 3\n[label] << 4\n[label] << 5\n[label] >> hello\n", shown);
		}
	}

	[Fact]
	public void QuitClosesTheSocket()
	{
		using (Peer client = Host())
		{
			Lines("quit");
			// Binding 9696 would throw if the game still held the port.
			new UdpClient(9696).Dispose();
		}
	}

	[Fact]
	public void SocketRefusesDataOver512Bytes()
	{
		UdpSocket socket = new UdpSocket();
		socket.Listen((type, args) => { }, 0);
		IPEndPoint target = new IPEndPoint(IPAddress.Loopback, 9);
		// 512 bytes is the largest accepted; one more throws a plain Exception, which
		// Assert.Throws matches exactly.
		socket.Send(target, new byte[512]);
		Assert.Throws<Exception>(() => socket.Send(target, new byte[513]));
		socket.Close();
	}

	[Fact]
	public void TimedJobCallsOnceAndStartsAgainWhenDone()
	{
		int calls = 0;
		TimedJob job = new TimedJob();
		job.Start(args => calls++, 0);
		Thread.Sleep(100);
		Assert.Equal(1, calls);
		job.Start(args => calls++, 10);
		Thread.Sleep(100);
		job.Start(args => calls++, 0);
		Thread.Sleep(100);
		// The total of 3 means each of the three Starts called back once.
		Assert.Equal(3, calls);
	}

	// Client: the host's light, a walk into the trigger and back, and a click on the chest.
	private static Peer OpenChest()
	{
		Peer host = Join();
		// Step 1 goes first so that the walk into the trigger below brings up the chest.
		host.Send((byte)'{', 1);
		Lines("key Escape", "move 0 -1", "wait 0.8", "move 0 1", "wait 0.8", "move 0 0", "mouse -3 0", "key Mouse0");
		return host;
	}

	[Fact]
	public void ClientOpensTheChestSeesThePicturesTakesTheKeyAndEnds()
	{
		using (Peer host = OpenChest())
		{
			// 0225 is the chest code; entering it sends step 2.
			Lines(Keypad("0225"));
			Assert.Equal(new byte[] { (byte)'{', 2 }, host.Next());
			host.Send((byte)'{', 3);
			Assert.Contains("[log] paper (begin)", Lines("mouse 3 0", "move 0 -1", "wait 0.8", "move 0 1", "wait 0.8", "move 0 0"));
			Assert.Contains("[object] c3_Pictures_1", Lines("scene"));
			host.Send((byte)'{', 4);
			// After step 4 from the host, turning and clicking takes the key, shows the welcome
			// box and sends step 5; the scene ends about ten seconds later.
			Assert.Contains("[box] Welcome to the Silent Hill...", Lines("wait 0.1", "mouse -6 0", "key Mouse0", "mouse 12 0", "key Mouse0"));
			Assert.Equal(new byte[] { (byte)'{', 5 }, host.Next());
			Assert.Contains("[scene] EndScene", Lines("wait 10.1"));
		}
	}

	[Fact]
	public void HostLightsTheRoomReadsThePaperAndOpensTheCase()
	{
		using (Peer client = Host())
		{
			Lines("key Mouse0");
			Assert.Equal(new byte[] { (byte)'{', 1 }, client.Next());
			client.Send((byte)'{', 2);
			Assert.Contains("[button] GOT IT", Lines("key Escape", "mouse -3 0", "wait 0.1", "key Mouse0"));
			Lines("click GOT IT");
			Assert.Equal(new byte[] { (byte)'{', 3 }, client.Next());
			Lines("wait 0.1", "mouse 6 0", "key Mouse0");
			// An eighth digit is refused, so the first seven open the case.
			Assert.Contains("[box] Password must be 7 numbers!", Lines(Keypad("76584555")));
			Assert.Equal(new byte[] { (byte)'{', 4 }, client.Next());
			client.Send((byte)'{', 5);
			Assert.Contains("[box] Well done, your effort is appriciated.", Lines("wait 0.1"));
		}
	}

	[Fact]
	public void ChestKeypadWantsFourDigitsAndTheCodeAndClearsOnCL()
	{
		using (Peer host = OpenChest())
		{
			Assert.Contains("[box] Password must be 4 numbers!", Lines(Keypad("1")));
			string cleared = Lines("click CL", "wait 0.02");
			Assert.Contains("[box] Please re-enter the password!", cleared);
			Assert.DoesNotContain("[label] X", cleared);
			// Five digits give both boxes, as with the host's case: the fifth is refused and the
			// four kept are the wrong code.
			string wrong = Lines(Keypad("12345"));
			Assert.Contains("[box] Password must be 4 numbers!", wrong);
			Assert.Contains("[box] Wrong password!", wrong);
			Lines(Keypad("0225"));
			Assert.Equal(new byte[] { (byte)'{', 2 }, host.Next());
		}
	}

	[Fact]
	public void TheTriggerTakesATurnOnlyAfterTheHost()
	{
		using (Peer host = Join())
		{
			// Walking into the trigger before step 1 brings up no chest; after it the chest
			// appears, and the paper in turn waits for step 3.
			Assert.DoesNotContain("c2_Chest", Lines("key Escape", "move 0 -1", "wait 0.8", "scene"));
			host.Send((byte)'{', 1);
			Assert.Contains("[object] c2_Chest", Lines("wait 0.1", "scene"));
			Assert.DoesNotContain("[log] paper (begin)", Lines("move 0 1", "wait 0.8", "move 0 -1", "wait 0.8"));
			host.Send((byte)'{', 3);
			Assert.Contains("[log] paper (begin)", Lines("wait 0.1"));
		}
	}

	[Fact]
	public void DoorsOpenAndCloseWithSoundsAndTheLastNeedsTheKey()
	{
		using (Peer host = Join())
		{
			string shown = Lines("key Escape", "key Mouse0", "key Mouse0", "mouse 3 0", "key Mouse0", "mouse 3 0", "key Mouse0", "wait 0.1");
			// The first door opens and closes on two clicks, the second opens, and the third stays
			// shut with no sound, box or packet to the host, whose Next times out.
			Assert.Contains("[1-False]\n[sound] openDoor\n[log] switch door (end)\n[log] switch door (begin) [1-False]\n[sound] closeDoor", shown);
			Assert.Contains("[2-False]\n[sound] openDoor", shown);
			Assert.Contains("[3-False]\n[log] switch door (end)", shown);
			Assert.DoesNotContain("[box]", shown);
			Assert.Throws<SocketException>(() => host.Next());
		}
	}
}
