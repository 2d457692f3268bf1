// The game's start: does Unity's part, building the three scenes as the Unity project holds them
// (art is blank placeholders), then runs the frames on the lines typed on standard input.
using System;
using UnityEngine;

static class Program
{
	private static void Main()
	{
		// Register has to come first: Load(0) runs the builder registered first, and scene indices
		// follow registration order, so Intro is 0, Game 1 and EndScene 2.
		Program.Register();
		Engine.Load(0);
		Engine.Run(Console.In);
		Environment.Exit(0);
	}

	internal static void Register()
	{
		Engine.Register("Intro", Program.BuildIntro);
		Engine.Register("Game", Program.BuildGame);
		// EndScene's builder adds nothing, so loading it leaves an empty scene.
		Engine.Register("EndScene", () => { });
	}

	private static void BuildIntro()
	{
		new GameObject("Intro").AddComponent<Intro>().gfxOpt = Program.Texture("options");
	}

	/// <summary>
	/// Builds the player with its camera child at eye height, then the light, sounds and logo, then
	/// two room templates whose objects are filled into the room scripts and which Engine.Prefab
	/// takes out of the scene before the Manager keeps them.
	/// </summary>
	private static void BuildGame()
	{
		GameObject player = new GameObject("Player");
		player.transform.position = new Vector3(0f, 0f, -1f);
		player.AddComponent<CharacterController>();
		Manager manager = player.AddComponent<Manager>();
		player.AddComponent<Interact>();
		manager.movement = player.AddComponent<Movement>();
		manager.bodyML = player.AddComponent<MouseLook>();
		// The body's MouseLook takes the MouseX axis and the head's takes MouseY, splitting the
		// two axes between the player and its child camera.
		manager.bodyML.axes = MouseLook.RotationAxes.MouseX;
		GameObject head = new GameObject("Main Camera");
		head.transform.parent = player.transform;
		head.transform.localPosition = new Vector3(0f, 1.6f, 0f);
		head.AddComponent<Camera>();
		manager.headML = head.AddComponent<MouseLook>();
		manager.headML.axes = MouseLook.RotationAxes.MouseY;
		head.AddComponent<SSAOEffect>();
		head.AddComponent<AntialiasingAsPostEffect>();
		head.AddComponent<QualityHandler>();
		GameObject light = new GameObject("Light");
		light.AddComponent<Light>();
		light.AddComponent<ShadowsHandler>();
		manager.spawnPoint = new GameObject("SpawnPoint").transform;
		manager.openDoor = Program.Sound("openDoor");
		manager.closeDoor = Program.Sound("closeDoor");
		manager.logo = Program.Texture("logo");

		GameObject silentRoom = new GameObject("SilentRoom");
		SilentRoom silent = silentRoom.AddComponent<SilentRoom>();
		silent.c1_Light = Program.Put("c1_Light", silentRoom, new Vector3(0f, 3f, 0f), 0);
		silent.ld = Program.MakeDoor("ld", silentRoom, 90f, 10);
		Program.Put("Switch", silentRoom, Program.At(0f), 9);
		silent.c2_Paper = Program.Put("c2_Paper", silentRoom, Program.At(-45f), 16);
		silent.c2_PaperS = silent.c2_Paper.AddComponent<Paper>();
		silent.c3_Case = Program.Put("c3_Case", silentRoom, Program.At(45f), 17);
		silent.c3_CaseS = silent.c3_Case.AddComponent<ChestX>();
		// Prefab only takes the room off the scene roots and gives back the same object.
		manager.silentRoom = Engine.Prefab(silentRoom);

		GameObject normalRoom = new GameObject("NormalRoom");
		NormalRoom normal = normalRoom.AddComponent<NormalRoom>();
		normal.c1_Light = Program.Put("c1_Light", normalRoom, new Vector3(0f, 3f, 0f), 0);
		normal.d1 = Program.MakeDoor("d1", normalRoom, 0f, 10);
		normal.d2 = Program.MakeDoor("d2", normalRoom, 45f, 11);
		normal.ld3 = Program.MakeDoor("ld3", normalRoom, 90f, 12);
		normal.c2_Chest = Program.Put("c2_Chest", normalRoom, Program.At(-45f), 13);
		normal.c2_ChestS = normal.c2_Chest.AddComponent<Chest>();
		// Both pictures sit at the same point behind the spawn on layer 0, so neither gets a
		// Collider.
		normal.c3_Pictures_1 = Program.Put("c3_Pictures_1", normalRoom, Program.At(180f), 0);
		normal.c3_Pictures_2 = Program.Put("c3_Pictures_2", normalRoom, Program.At(180f), 0);
		normal.c4_Key = Program.Put("c4_Key", normalRoom, Program.At(-90f), 18);
		// The trigger is 3 m behind the room's origin at floor height, outside At's 2 m ring, and
		// its layer 14 gives it a Collider.
		Program.Put("Trigger", normalRoom, new Vector3(0f, 0f, -3f), 14);
		manager.normalRoom = Engine.Prefab(normalRoom);
	}

	// Eye height, 2 m from the spawn point at the given bearing.
	private static Vector3 At(float bearing)
	{
		// Bearing turns from +z towards +x: At(0) gives (0, 1.6, 2), At(90) gives about (2, 1.6,
		// 0) and At(-45) gives about (-1.41, 1.6, 1.41).
		return new Vector3(2f * MathF.Sin(bearing * MathF.PI / 180f), 1.6f, 2f * MathF.Cos(bearing * MathF.PI / 180f));
	}

	private static GameObject Put(string name, GameObject parent, Vector3 position, int layer)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent.transform;
		obj.transform.localPosition = position;
		obj.layer = layer;
		// Only a nonzero layer brings a Collider, so objects put on layer 0 have none.
		if (layer != 0)
		{
			obj.AddComponent<Collider>();
		}
		return obj;
	}

	private static Door MakeDoor(string name, GameObject room, float bearing, int layer)
	{
		// The door itself is on layer 0 with no Collider; its open and closed children sit at its
		// centre on the given layer, so both get one.
		Door door = Program.Put(name, room, Program.At(bearing), 0).AddComponent<Door>();
		door.open = Program.Put("open", door.gameObject, Vector3.zero, layer);
		door.closed = Program.Put("closed", door.gameObject, Vector3.zero, layer);
		return door;
	}

	private static AudioSource Sound(string name)
	{
		AudioSource source = new GameObject(name).AddComponent<AudioSource>();
		source.clip = new AudioClip();
		source.clip.name = name;
		return source;
	}

	private static Texture2D Texture(string name)
	{
		Texture2D texture = new Texture2D();
		texture.name = name;
		return texture;
	}
}
