/*
 * Drives the one-player side of the example through Play.Lines: the quality options the first
 * scene stores in PlayerPrefs and the game scene applies, mouse look, walking and clicks on
 * objects. Each test starts on the options scene, as Play's constructor loads scene 0.
 */
using UnityEngine;
using Xunit;

public class OnePlayerTests : Play
{
	[Fact]
	public void ContinueStoresTheFlippedOptionsAndLoadsTheGame()
	{
		// Each option shows True at first, so one click shows False; Shadows is clicked twice and
		// so is stored as true.
		string shown = Lines("click Anti-aliasing: True", "click Shadows: True", "click Shadows: False", "click Ambient-Occulusion: True", "click CONTINUE");
		Assert.Contains("[button] Anti-aliasing: False", shown);
		Assert.Equal("false", PlayerPrefs.GetString("fxaa"));
		Assert.Equal("false", PlayerPrefs.GetString("ssao"));
		Assert.Equal("true", PlayerPrefs.GetString("shadows"));
		Assert.Contains("[scene] Game", shown);
	}

	[Fact]
	public void TheGameSceneAppliesTheStoredOptions()
	{
		string scene = Lines("click CONTINUE", "wait 0.02", "scene");
		Assert.Contains("SSAOEffect on AntialiasingAsPostEffect on", scene);
		Assert.Contains("Light Soft", scene);
		Engine.Load(0);
		scene = Lines("click Anti-aliasing: True", "click Ambient-Occulusion: True", "click Shadows: True", "click CONTINUE", "wait 0.02", "scene");
		Assert.Contains("SSAOEffect off AntialiasingAsPostEffect off", scene);
		Assert.Contains("Light None", scene);
	}

	[Fact]
	public void EscapeLocksTheMouseToTurnAndWalkMoves()
	{
		Lines("click CONTINUE", "click HOST", "mouse 3 0");
		Transform head = Camera.main.transform;
		Assert.Equal(0f, head.parent.localEulerAngles.y);
		// Mouse moves turn the view only once Escape has locked the cursor; the expected values
		// work out to 15 degrees a unit, so 3 gives 45 of yaw on the parent and -2 gives 30 of
		// pitch on the camera.
		Lines("key Escape", "mouse 3 0", "mouse 0 -2", "move 0 1", "wait 0.5");
		Assert.Equal(45f, head.parent.localEulerAngles.y);
		Assert.Equal(30f, head.localEulerAngles.x);
		Assert.True(head.position.x > 1f && head.position.z > 1f);
	}

	[Fact]
	public void PitchStaysWithin60Degrees()
	{
		// At 15 degrees a unit, 5 would give -75 and -9 from -60 would give 75, so both assertions
		// show the clamp at 60.
		Lines("click CONTINUE", "click HOST", "key Escape", "mouse 0 5");
		Assert.Equal(-60f, Camera.main.transform.localEulerAngles.x);
		Lines("mouse 0 -9");
		Assert.Equal(60f, Camera.main.transform.localEulerAngles.x);
	}

	[Fact]
	public void ClickOnTheSwitchCallsTheManager()
	{
		Assert.Contains("[log] light switch (begin)", Lines("click CONTINUE", "click HOST", "wait 0.1", "key Mouse0"));
	}

	[Fact]
	public void ClicksActByTheLayerHitWithinReach()
	{
		Lines("click CONTINUE", "click HOST", "key Escape");
		Assert.Contains("[log] switch door (begin) [1-False]", Lines("mouse 6 0", "key Mouse0"));
		Assert.Contains("[object] open layer 10", Lines("wait 0.02", "scene"));
		// Turning back and stepping away leaves nothing within reach, so the click logs nothing.
		Assert.DoesNotContain("[log]", Lines("mouse -6 0", "move 0 -1", "wait 0.2", "move 0 0", "key Mouse0"));
	}
}
