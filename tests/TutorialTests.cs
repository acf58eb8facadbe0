/*
 * Tests the tutorial steps in a small guild set. Guild marks the given story keys as done, which
 * chooses the step under test, and builds a camera, an instructor with an NPC and a trigger child,
 * the guard Bob, the hero and a TutorialManager, then runs one frame. Each test drives input
 * through Engine axes and presses, and checks progress with Says, which steps time and then looks
 * for GUI text. The static fields are shared by all tests, which relies on the parallelization
 * being disabled in Scene.cs.
 */
using UnityEngine;
using Xunit;

public class TutorialTests
{
	/// <summary>
	/// Every Guild call overwrites these fields, so a test that rebuilds the set must read them
	/// again.
	/// </summary>
	static GameObject cam, master, hero;
	static Ia bob;

	// The camera behind the hero looking along z at the instructor; Bob aside.
	static void Guild(params string[] keys)
	{
		Scene.Reset();
		foreach (string k in keys)
			SaveData.story[k] = "";
		cam = (GameObject)Object.Instantiate(Resources.Load("Prefabs/Utils/mainCamera"));
		master = Scene.Box("master", new Vector3(0, 1, 10), Vector3.one);
		master.tag = "Instructor";
		master.AddComponent<NPC>();
		Scene.Box("trigger", master.transform.position, Vector3.one * 3, true, 0, master);
		bob = Scene.Guard(new Vector3(5, 0, 10));
		hero = Scene.Hero(new Vector3(0, 0, 3));
		new GameObject("tuto").AddComponent<TutorialManager>();
		Scene.Run(.1f);
	}

	/// <summary>
	/// Steps t seconds before checking, so the result reflects the GUI after that delay; the
	/// default is 0.1 s.
	/// </summary>
	static bool Says(string text, float t = .1f)
	{
		Scene.Run(t);
		return Scene.Shows(text);
	}

	static void Near()
	{
		// z 9.5 lies inside the instructor's 3-unit trigger box, which spans z 8.5 to 11.5 around
		// z 10.
		hero.transform.position = new Vector3(0, 0, 9.5f);
	}

	[Fact]
	public void SeeStepPassesAfterTwoSecondsInSight()
	{
		Guild();
		MainCharacterControl c = hero.GetComponent<MainCharacterControl>();
		// At the first step, moving, jumping and acting are all disabled and the instructor's
		// trigger is inactive.
		Assert.False(c.enableMove || c.enableJump || c.enableAct);
		Assert.False(master.transform.Find("trigger").gameObject.activeSelf);
		Assert.False(Says("kept me", 1.5f));
		// Turning away and back must reset the time in sight: 1.5 s more still fails, and only 0.7
		// s after that (2.2 s) passes the two-second check. Run(0) steps exactly one frame,
		// because Scene.Run steps at least one.
		Engine.SetAxis("Mouse X", 18);
		Scene.Run(0);
		Engine.SetAxis("Mouse X", -18);
		Scene.Run(0);
		Engine.SetAxis("Mouse X", 0);
		Assert.False(Says("kept me", 1.5f));
		Assert.True(Says("kept me", .7f));
		Guild("tutorial1", "tutorial2", "tutorial3", "tutorial4");
		Assert.True(hero.GetComponent<MainCharacterControl>().enableMove);
	}

	[Fact]
	public void RunAndClimbPassNearTheInstructor()
	{
		Guild("tutorial1");
		Engine.SetAxis("Vertical", 1);
		MainCharacterControl c = hero.GetComponent<MainCharacterControl>();
		Assert.False(c.enableJump || c.enableAct);
		Assert.False(Says("Well run"));
		// After 0.1 s of forward input the hero has passed z 3.3 and the camera follows at offset
		// (0, 2, -4).
		Assert.True(cam.transform.position == hero.transform.position + new Vector3(0, 2, -4) && hero.transform.position.z > 3.3f);
		Assert.True(Says("Well run", 2));
		Guild("tutorial1", "tutorial2", "tutorial3");
		// The climb step does not pass from the spawn point; it passes only after Near puts the
		// hero in the trigger.
		Assert.False(Says("Nice climb"));
		Near();
		Assert.True(Says("Nice climb"));
	}

	[Fact]
	public void RunAndSeeFailsOnLosingSight()
	{
		Guild("tutorial1", "tutorial2");
		Assert.False(Says("lost sight", .5f));
		// A mouse turn on the run-and-see step must fail it with the lost-sight line.
		Engine.SetAxis("Mouse X", 18);
		Assert.True(Says("lost sight"));
	}

	[Fact]
	public void BoPassesOnSleepAndFailsWithoutLife()
	{
		string[] keys = { "tutorial1", "tutorial2", "tutorial3", "tutorial4", "tutorialBoToDo" };
		Guild(keys);
		bob.SetSleepState(Vector3.zero);
		// After SetSleepState, the pass message is absent at 1.8 s and present by 2.2 s.
		Assert.False(Says("like a log", 1.8f));
		Assert.True(Says("like a log", .4f));
		Guild(keys);
		bob.keepCalm = false;
		// Damage to the hero must fail the step and restore bob.keepCalm.
		hero.GetComponent<MainCharacterControl>().Damage(5, Vector3.zero, -1, "");
		Assert.True(Says("better of you") && bob.keepCalm);
	}

	[Fact]
	public void SlingshotFailsWhenTheGuardTracks()
	{
		Guild("tutorial1", "tutorial2", "tutorial3", "tutorial4", "tutorialSlingshotToDo");
		bob.keepCalm = false;
		Assert.False(Says("Bob saw you"));
		// Damaging an alerted Bob must fail the step and restore keepCalm.
		bob.SetDamage(1, Vector3.zero, -1, "");
		Assert.True(Says("Bob saw you") && bob.keepCalm);
	}

	[Fact]
	public void DialogActionsMoveTheInstructorAndWakeBob()
	{
		Guild("tutorial1", "tutorial2", "tutorial3", "tutorial4", "tutorialBoToDo");
		GameObject frame = new GameObject("frame_instructorTeleport");
		// The teleport frame sits under the thiefGuildTutorial001 root at (7, 0, 7) with a 45
		// degree yaw; the first Act must move the instructor to that position and set the NPC's
		// orientation.
		frame.transform.parent = new GameObject("thiefGuildTutorial001").transform;
		frame.transform.position = new Vector3(7, 0, 7);
		frame.transform.rotation = Quaternion.Euler(0, 45, 0);
		MasterManager.dialogPlayer.Play("tuto010");
		Assert.True(Says("Welcome"));
		Assert.NotEqual(frame.transform.position, master.transform.position);
		Engine.Press("Act");
		Assert.True(Says("keep your eyes"));
		Assert.Equal(frame.transform.position, master.transform.position);
		Assert.Equal(frame.transform.rotation, master.GetComponent<NPC>().orientation);
		Engine.Press("Act");
		Scene.Run(.1f);
		MasterManager.dialogPlayer.Play("tutoBo");
		Engine.Press("Act");
		Assert.True(Says("Bob is awake") && !bob.keepCalm);
		Engine.Press("Act");
		Scene.Run(.1f);
		// Console output is captured to check that an unknown dialog name is reported and nothing
		// plays; the original writer is restored right after.
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.IO.TextWriter o = System.Console.Out;
		System.Console.SetOut(log);
		MasterManager.dialogPlayer.Play("nope");
		System.Console.SetOut(o);
		Assert.Contains("nope", log.ToString());
		Assert.False(MasterManager.dialogPlayer.IsPlaying() || Says(""));
	}
}
