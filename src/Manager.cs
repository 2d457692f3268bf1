/*
 * Runs one two-player session over UDP: one side hosts on port 9696 and the other joins by IP. The
 * joiner sends an 'E' byte and the host answers with a backtick. From then on both sides send a
 * one-byte keep-alive every physics step, and each keep-alive restarts a 10-second TimedJob whose
 * expiry tears the session down. Network callbacks and Control only set fields such as status,
 * spawn, controls, mouse and end, which Update and OnGUI read each frame to spawn the room, switch
 * input and draw the menu, chat or ending.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

class Manager : MonoBehaviour
{
	public Texture2D logo;

	public GameObject normalRoom;
	public GameObject silentRoom;

	public Transform spawnPoint;

	public MouseLook bodyML;
	public MouseLook headML;

	public Movement movement;

	public AudioSource closeDoor;
	public AudioSource openDoor;

	/// <summary>
	/// True means the cursor is locked and look is allowed. Escape flips it, opening a chest, paper
	/// or case view clears it, and closing one sets it again.
	/// </summary>
	private bool mouse = false;
	/// <summary>
	/// Gates OnControllerColliderHit, which advances turnId only while this is true.
	/// </summary>
	private bool turnFinished = false;
	private uint turnId = 0;
	private bool controls = false;
	private bool spawn = false;
	private bool isHost = false;
	private bool keyTaken = false;
	private bool end = false;

	private UdpSocket socket;
	private bool connection = false;
	private TimedJob netTimeout;
	private EndPoint remoteEp;

	/// <summary>
	/// Selects the OnGUI screen: 0 menu, 1 plain message, 2 waiting or chat, 3 timeout notice.
	/// </summary>
	private byte status;
	private List<string> chatMsgs;
	private string message = string.Empty;
	private string ipStr = "127.0.0.1";
	private string chatStr = string.Empty;

	private SilentRoom silent;
	private NormalRoom normal;
	/// <summary>
	/// Seconds the end message stays up before EndScene loads; a timeout resets it to 5.
	/// </summary>
	private float waitTime = 10f;
	
	private void Start()
	{
		try
		{
			socket = new UdpSocket();
			netTimeout = new TimedJob();
			chatMsgs = new List<string>();
			controls = false;
		}
		catch (Exception ex)
		{
			Debug.Log("Manager.Start =>" + Environment.NewLine + ex.ToString());
			Application.Quit();
		}
	}
	
	private void OnGUI()
	{
		try
		{
			// end overrides every menu state. Input components are switched off on each call, and
			// waitTime counts down by the frame delta until EndScene loads.
			if (end == true)
			{
				if (isHost == false)
				{
					GUI.Box(new Rect(Screen.width / 2 - 200, Screen.height / 2 - 25, 400f, 75f), Environment.NewLine + "Welcome to the Silent Hill...");
				}
				else
				{
					GUI.Box(new Rect(Screen.width / 2 - 250, Screen.height / 2 - 25, 500f, 75f), Environment.NewLine + "Well done, your effort is appriciated. YOU GAVE US FRESH BLOOD..");
				}
				movement.enabled = false;
				headML.enabled = false;
				bodyML.enabled = false;
				if (waitTime > 0f)
				{
					waitTime -= Time.deltaTime;
				}
				else
				{
					Application.LoadLevel("EndScene");
				}
			}
			else
			{
				switch (status)
				{
					case 0:
						GUI.DrawTexture(new Rect(Screen.width / 2 - 128 * 2, Screen.height / 2 - 128, 512f, 256f), logo);
						if (GUI.Button(new Rect(Screen.width / 2 - 200, Screen.height / 2 - 30, 400f, 50f), "HOST"))
						{
							// The host binds the fixed port and spawns at once; connection stays
							// false until a joiner's 'E' arrives.
							isHost = true;
							socket.Listen(new UdpSocketHandle(HandleNetwork), 9696);
							controls = true;
							spawn = true;
							status = 2;
						}						
						GUILayout.BeginHorizontal();
						ipStr = GUI.TextField(new Rect(Screen.width / 2 - 200, Screen.height / 2 + 30, 300f, 50f), ipStr, 15);
						if (GUI.Button(new Rect(Screen.width / 2 + 100, Screen.height / 2 + 30, 100f, 50f), "JOIN"))
						{
							// Port 0 lets the system pick a local port, and the host learns it
							// from the handshake's sender. If ipStr does not parse, the socket
							// still listens but nothing is sent.
							socket.Listen(new UdpSocketHandle(HandleNetwork), 0);
							IPAddress address = null;
							if (IPAddress.TryParse(ipStr, out address) == true)
							{
								remoteEp = new IPEndPoint(address, 9696);
								byte[] handshake = { (byte)'E' };
								socket.Send(remoteEp, handshake);
								// If no keep-alive arrives within 10 s, HandleNetworkTimeout
								// switches to status 3.
								netTimeout.Start(HandleNetworkTimeout, 10000, null);
							}
						}
						GUILayout.EndHorizontal();
					break;

					case 1:
						GUILayout.Label(message);
					break;

					case 2:
						if (connection == false)
						{
							GUI.Box(new Rect(Screen.width / 2 - 200, Screen.height / 2 - 25, 400f, 50f), Environment.NewLine + "WAITING FOR CONNECTION");
						}
						else
						{
							GUILayout.BeginHorizontal();
							// Enter sends the line as 'c' followed by UTF-8 text and echoes it
							// locally with ">> ".
							if (Event.current.keyCode == KeyCode.Return && Event.current.type == EventType.KeyDown)
							{
								socket.Send(remoteEp, Encoding.UTF8.GetBytes("c" + chatStr));
								AddChatMessage(">> " + chatStr);
								chatStr = string.Empty;
							}
							chatStr = GUILayout.TextField(chatStr, 100);
							GUILayout.EndHorizontal();
							if (chatMsgs.Count != 0)
							{
								foreach (string chatMsg in chatMsgs)
								{
									GUILayout.Label(chatMsg);
								}
							}							
						}
					break;
						
					case 3:
						GUI.Box(new Rect(Screen.width / 2 - 200, Screen.height / 2 - 25, 400f, 50f), Environment.NewLine + "CONNECTION TIMED OUT");
						if (GUI.Button(new Rect(Screen.width / 2 - 100, Screen.height / 2 + 25, 200f, 50f), "OK"))
						{
							// The timeout closed the socket, so HOST or JOIN opens a new one.
							status = 0;
						}
					break;
				}
			}
		}
		catch (Exception ex)
		{
			Debug.Log("Manager.OnGUI =>" + Environment.NewLine + ex.ToString());
			Application.Quit();
		}
	}

	private void FixedUpdate()
	{
		if (connection == true)
		{
			// Byte 1 is the keep-alive; the peer restarts its 10 s timeout on each one.
			byte[] keepAlive = { (byte)1 };
			socket.Send(remoteEp, keepAlive);
		}
	}

	private void Update()
	{
		// The mouse block below can switch the look components off again after this.
		if (controls == true)
		{
			bodyML.enabled = true;
			headML.enabled = true;
			movement.enabled = true;
		}
		else
		{
			bodyML.enabled = false;
			headML.enabled = false;
			movement.enabled = false;
		}
		// Set by HOST or by the host's backtick reply, and cleared after one pass so the room is
		// created once. The host gets the silent room; the joiner gets the normal room, which is
		// handed this manager.
		if (spawn == true)
		{
			this.transform.position = spawnPoint.position;
			if (isHost == true)
			{
				silent = ((GameObject)Instantiate(silentRoom, Vector3.zero, Quaternion.identity)).GetComponent<SilentRoom>();
			}
			else
			{
				normal = ((GameObject)Instantiate(normalRoom, Vector3.zero, Quaternion.identity)).GetComponent<NormalRoom>();
				normal.Set(this);
			}
			spawn = false;
		}
		// Look stays off while the cursor is free, even when controls is true.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			if (mouse == true)
			{
				mouse = false;
			}
			else
			{
				mouse = true;
			}
		}
		if (mouse == true)
		{
			Screen.lockCursor = true;
			Screen.showCursor = false;
			if (status == 2)
			{
				headML.enabled = true;
				bodyML.enabled = true;
			}
		}
		else
		{
			Screen.lockCursor = false;
			Screen.showCursor = true;
			headML.enabled = false;
			bodyML.enabled = false;
		}
	}

	/// <summary>
	/// Called from UdpSocket's receive thread; args[0] is the sender and args[1] a copy of the
	/// datagram.
	/// </summary>
	private void HandleNetwork(UdpSocketEventType type, params object[] args)
	{
		switch (type)
		{
			case UdpSocketEventType.Start:
				Debug.Log("handle network start");
			break;

			case UdpSocketEventType.Stop:
				Debug.Log("handle network stop (failure: " + (bool)args[0] + ") (exception: " + (string)args[1] + ")");
			break;

			case UdpSocketEventType.Receive:
				EndPoint sender = (EndPoint)args[0];
				byte[] data = (byte[])args[1];

				if ((data == null) || (data.Length == 0))
				{
					break;
				}

				// An 'E' handshake is accepted from any sender unless a session with another
				// endpoint is already up. Every other packet must come from remoteEp, so traffic
				// before or outside the session is dropped.
				if (data[0] == (byte)'E')
				{
					if ((connection == true) && (remoteEp != null) && (remoteEp.Equals(sender) == false))
					{
						break;
					}
				}
				else if ((remoteEp == null) || (remoteEp.Equals(sender) == false))
				{
					break;
				}

				switch (data[0])
				{
					// Joiner side: the host accepted the handshake, so spawn and enter state 2.
					case (byte)'`':
						controls = true;
						spawn = true;
						status = 2;
						connection = true;
					break;

					case (byte)'c':
						AddChatMessage("<< " + Encoding.UTF8.GetString(data, 1, data.Length - 1));
					break;

					// Host side: the handshake sender becomes the peer, gets a backtick reply, and
					// the keep-alive timeout starts.
					case (byte)'E':
						remoteEp = sender;
						byte[] reply = { (byte)'`' };
						socket.Send(remoteEp, reply);
						netTimeout.Start(HandleNetworkTimeout, 10000, null);
						connection = true;
					break;

					case (byte)1:
						// TimedJob.Start does nothing while a timer is pending, so Stop must come
						// first for the 10 s window to restart.
						netTimeout.Stop();
						netTimeout.Start(HandleNetworkTimeout, 10000, null);
					break;

					// The second byte is an action sent by Control on the other side: 1 light, 2
					// chest closed, 3 paper read, 4 case closed, 5 end.
					case (byte)'{':
						if (data.Length < 2)
						{
							break;
						}
						switch (data[1])
						{
							case (byte)1:
								Debug.Log("light open (begin)");
								normal.Control(1);
								turnFinished = true;
								Debug.Log("light open (end)");
							break;

							case (byte)2:
								Debug.Log("chest open (begin)");
								silent.Control(2);
								turnFinished = false;
								Debug.Log("chest open (end)");
							break;

							case (byte)3:
								Debug.Log("Paper read (begin)");
								turnFinished = true;
								Debug.Log("Paper read (end)");
							break;

							case (byte)4:
								normal.Control(4);
							break;

							case (byte)5:
								end = true;
							break;
						}
					break;
				}
			break;
		}
	}

	/// <summary>
	/// Runs on TimedJob's worker thread once 10 s pass without a keep-alive. It removes the spawned
	/// room, clears the session flags and chat, closes the socket and shows the timeout screen.
	/// Because waitTime becomes 5, a later ending waits 5 s rather than 10.
	/// </summary>
	private void HandleNetworkTimeout(params object[] args)
	{
		try
		{
			if (isHost == true)
			{
				silent.Kill();
			}
			else if (normal != null)
			{
				normal.Kill();
			}
			// Cleared only after the Kill above, because isHost decides which room is removed.
			isHost = false;
			keyTaken = false;
			end = false;
			waitTime = 5f;
			mouse = false;
			chatMsgs.Clear();
			socket.Close();
			connection = false;
			status = 3;
			controls = false;
			netTimeout.Stop();
		}
		catch (Exception ex)
		{
			Debug.Log("Manager.HandleNetworkTimeout =>" + Environment.NewLine + ex.ToString());
		}
	}
	
	private void AddChatMessage(string msg)
	{
		// Keeps the last five lines: with five stored, the oldest goes before the new one is
		// added, so the count stays 5.
		if (chatMsgs.Count >= 5)
		{
			chatMsgs.RemoveAt(0);
		}
		chatMsgs.Add(msg);
	}

	private void OnApplicationQuit()
	{
		if (socket != null)
		{
			socket.Close();
		}
	}

	private void OnControllerColliderHit(ControllerColliderHit hit)
	{
		// Layer 14 contacts drive scripted steps. The first finished turn calls normal.Control(2),
		// the second normal.Control(3), and later hits only raise turnId. Each step clears
		// turnFinished, so the next one waits until a message or Control sets it again.
		int layer = hit.gameObject.layer;
		if (layer == 14)
		{
			if (turnFinished == true)
			{
				turnId++;
				if (turnId == 1)
				{
					Debug.Log("SwitchToChestRoom (begin)");
					normal.Control(2);
					turnFinished = false;
					Debug.Log("SwitchToChestRoom (end)");
				}
				else if (turnId == 2)
				{
					Debug.Log("paper (begin)");
					normal.Control(3);
					turnFinished = false;
					Debug.Log("paper (end)");
				}
			}
		}			
	}

	/// <summary>
	/// id selects the interaction, and for id 0 arg is a door number. Ids 2, 4 and 6 open a view
	/// and free the cursor; 3, 5 and 7 close it, tell the peer and lock the cursor again.
	/// </summary>
	public void Control(uint id, object arg = null)
	{
		switch (id)
		{
			case 0:

					Debug.Log("switch door (begin) [" + (int)arg + "-" + keyTaken.ToString() + "]");
					// The host passes every door to the silent room, and the joiner passes doors
					// other than 3 straight through. Door 3 opens only once keyTaken is set, and
					// it then also sends action 5 so both sides reach the ending; without the key
					// it does nothing.
					if (isHost == true)
					{
						silent.Control(id, arg);
					}
					else if (((int)arg == 3) && (keyTaken == true))
					{
						normal.Control(id, arg);
						byte[] endMsg = { (byte)'{', (byte)5 };
						socket.Send(remoteEp, endMsg);
						end = true;
					}
					else if ((int)arg != 3)
					{
						normal.Control(id, arg);
					}
					Debug.Log("switch door (end)");
			break;

			case 1:

					Debug.Log("light switch (begin)");
					// Only a connected host sends this; the joiner's handler turns it into
					// normal.Control(1).
					if (isHost == false)
					{
						return;
					}
					if (connection == false)
					{
						return;
					}
					byte[] lightMsg = { (byte)'{', (byte)1 };
					socket.Send(remoteEp, lightMsg);
					turnFinished = true;
					Debug.Log("light switch (end)");
			break;

			case 2:

					Debug.Log("chest (begin)");
					normal.c2_ChestS.Open(this);
					mouse = false;
					Debug.Log("chest (end)");
			break;

			case 3:

					Debug.Log("chest back (begin)");
					if (connection == false)
					{
						return;
					}
					// The peer's handler calls silent.Control(2) on this message.
					byte[] chestMsg = { (byte)'{', (byte)2 };
					socket.Send(remoteEp, chestMsg);
					turnFinished = false;
					mouse = true;
					Debug.Log("chest back (end)");
			break;

			case 4:

					Debug.Log("paper- (begin)");
					silent.c2_PaperS.Open(this);
					mouse = false;
					Debug.Log("paper- (end)");
			break;


			case 5:

					Debug.Log("paper back (begin)");
					if (connection == false)
					{
						return;
					}
					// Besides telling the peer, this side updates its own silent room with
					// Control(3).
					byte[] paperMsg = { (byte)'{', (byte)3 };
					socket.Send(remoteEp, paperMsg);
					silent.Control(3);
					turnFinished = true;
					mouse = true;
					Debug.Log("paper back (end)");
			break;

			case 6:

					Debug.Log("case open (begin)");
					silent.c3_CaseS.Open(this);
					mouse = false;
					Debug.Log("case open (end)");
			break;

			case 7:

					Debug.Log("case back (begin)");
					// The peer calls normal.Control(4) when this arrives.
					byte[] caseMsg = { (byte)'{', (byte)4 };
					socket.Send(remoteEp, caseMsg);
					turnFinished = true;
					mouse = true;
					Debug.Log("case back (end)");
			break;

			case 8:
				
					// Set when the key is picked up; door 3 checks it.
					keyTaken = true;
					normal.c4_Key_State = false;
			break;
		}
	}
}
