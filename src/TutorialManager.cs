/*
 * Runs the guild tutorial's per-frame checks. Start reads the tutorial flags in the story data to
 * pick one stage, then finds the camera, player, instructor and guard, refills life, and registers
 * Callback with the dialog player. Update reruns Start until the player exists, then runs the
 * current stage's check each frame. Checks act only in the plain Game state and play a success or
 * failure dialog when their condition holds. Callback reacts to dialog actions by teleporting the
 * instructor or letting the guard react.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
	Transform			target;
	GameObject			mainCamera;	
	GameObject			player;
	GameObject			master;
	GameObject			bob;
	MainCharacterControl playerControl;
	TutorialState		tutorialState = TutorialState.See;

	/// <summary>
	/// seenTime and timer count consecutive seconds and drop back to 0 when their condition breaks.
	/// </summary>
	float		seenTime = 0;
	float		timer = 0;

	enum TutorialState
	{
		SimpleTalk,
		See,
		Run,
		RunAndSee,
		Jump,
		Climb,
		Bo,
		Slingshot
	}

	void
	Awake()
	{
	}

	void 
	Start ()
	{
		mainCamera = GameObject.FindGameObjectWithTag ("MainCamera");
		player = GameObject.FindGameObjectWithTag ("Player");

		//refill chi
		SaveData.hero.life = SaveData.hero.lifeMax;

		master = GameObject.FindGameObjectWithTag ("Instructor");
		//Disable the collider to make sure the player doesn't enter the trigger area.
		master.transform.Find ("trigger").gameObject.SetActive (false);
		bob = (GameObject.FindGameObjectWithTag ("Guard"));
		//To prevent bob from running paths.
		if (bob)
			bob.GetComponent<Ia> ().keepCalm = true;

		target = master.transform;

		if (player)
			playerControl = player.GetComponent<MainCharacterControl> ();

		// The flags follow the same order as StoryManager.GetSubLevelName; when no stage matches,
		// SimpleTalk runs no per-frame check.
		if (!SaveData.story.ContainsKey ("tutorial1"))
			tutorialState = TutorialState.See;
		else if (!SaveData.story.ContainsKey ("tutorial2"))
			tutorialState = TutorialState.Run;
		else if (!SaveData.story.ContainsKey ("tutorial3"))
			tutorialState = TutorialState.RunAndSee;
		else if (!SaveData.story.ContainsKey ("tutorial4"))
			tutorialState = TutorialState.Climb;
			
		else if (SaveData.story.ContainsKey ("tutorialBoToDo") && 
				!SaveData.story.ContainsKey ("tutorialBoDone"))
			tutorialState = TutorialState.Bo;

		else if (SaveData.story.ContainsKey ("tutorialSlingshotToDo") && 
				!SaveData.story.ContainsKey ("tutorialSlingshotDone"))
			tutorialState = TutorialState.Slingshot;
		else
			tutorialState = TutorialState.SimpleTalk;

		// Dialog nodes with actions reach Callback for the rest of this scene.
		MasterManager.dialogPlayer.SetCallback (Callback);
	}
	
	//This function can be used to define a callback for each node in the dialog
	//For example if you have an action attached to the master you can trigger 
	//it here.
	void Callback(Dialog dialog)
	{
		Debug.Log ("Callback " + dialog.GetAction ());
		if (dialog.GetAction().Contains ("Move"))
		{
			Debug.Log ("perform move " + Utils.GetFullName (master));
			master = GameObject.FindGameObjectWithTag ("Instructor");
			Debug.Log ("perform move " + Utils.GetFullName (master));
			// Stacks five smoke puffs 0.36 apart, up to 1.44 above the instructor, then moves the
			// instructor to the frame and resets its facing.
			for (int i = 0; i < 5; i++)
				Utils.Instantiate (Resources.Load ("Prefabs/Effects/Particles/Smoke/zenSmoke"), 
							master.transform.position + i*.36f*Vector3.up, 
							Quaternion.identity);
			Utils.MoveAtFrame (master,
						"thiefGuildTutorial001/frame_instructorTeleport");
			master.GetComponent<NPC>().ReInitOrientation ();
		}
		else if (dialog.GetAction().Contains ("EnableBob"))
			bob.GetComponent<Ia> ().keepCalm = false;
	}

	void TutorialSee()
	{
		if (GameManager.GetGameState () != GameManager.GameState.Game ||
			GameManager.GetInGameState () != GameManager.InGameState.Game)
			return;
		// Only looking around is allowed, and the instructor must stay in view for more than 2 s
		// in a row.
		playerControl.enableMove = false;
		playerControl.enableJump = false;
		playerControl.enableAct = false;
		if (Utils.CameraSees (mainCamera, target, Utils.tutorialSeeMask))
		{
			seenTime += Time.deltaTime;
			if (seenTime > 2.0f)
				MasterManager.dialogPlayer.Play ("tuto01WellDone");
		}
		else
			seenTime = 0;
	}

	void TutorialRun()
	{
		if (GameManager.GetGameState () != GameManager.GameState.Game ||
			GameManager.GetInGameState () != GameManager.InGameState.Game)
			return;
		playerControl.enableJump = false;
		playerControl.enableAct = false;
		// Coming within 1.5 units of the instructor counts as reaching them.
		if (Vector3.Distance (player.transform.position, target.position) < 1.5f)
			MasterManager.dialogPlayer.Play ("tuto02WellDone");
	}

	void TutorialRunAndSee()
	{
		if (GameManager.GetGameState () != GameManager.GameState.Game ||
			GameManager.GetInGameState () != GameManager.InGameState.Game)
			return;
		playerControl.enableJump = false;
		playerControl.enableAct = false;
		// Losing sight of the instructor while walking plays the failure dialog.
		if (!Utils.CameraSees (mainCamera, target, Utils.tutorialSeeMask))
			MasterManager.dialogPlayer.Play ("tuto03Failed");
		if (Vector3.Distance (player.transform.position, target.position) < 1.5f &&
			GameManager.GetGameState () == GameManager.GameState.Game)
			MasterManager.dialogPlayer.Play ("tuto03WellDone");
	}

	void TutorialClimb()
	{
		if (GameManager.GetGameState () != GameManager.GameState.Game ||
			GameManager.GetInGameState () != GameManager.InGameState.Game)
			return;
		if (Vector3.Distance (player.transform.position, target.position) < 1.5f)
			MasterManager.dialogPlayer.Play ("tuto04WellDone");
	}
	
	void TutorialSlingshot()
	{
		if (GameManager.GetGameState () != GameManager.GameState.Game ||
			GameManager.GetInGameState () != GameManager.InGameState.Game)
			return;
		// The guard tracking the player fails the lesson; in both outcomes keepCalm calms the
		// guard again.
		if (bob.GetComponent<Ia> ().GetState () == Ia.State.Track)
		{
			MasterManager.dialogPlayer.Play ("tutoSlingshotFailed");
			bob.GetComponent<Ia> ().keepCalm = true;
		}
		if (Vector3.Distance (player.transform.position, target.position) < 1.5f)
		{
			MasterManager.dialogPlayer.Play ("tutoSlingshotWellDone");
			bob.GetComponent<Ia> ().keepCalm = true;
		}
	}

	void TutorialBo()
	{
		if (GameManager.GetGameState () != GameManager.GameState.Game ||
			GameManager.GetInGameState () != GameManager.InGameState.Game)
			return;
		// The guard must stay asleep for more than 2 s in a row, and the player's life reaching 0
		// fails the lesson.
		if (bob.GetComponent<Ia> ().GetState () == Ia.State.Sleep)
			timer += Time.deltaTime;
		else
			timer = 0.0f;
		if (timer > 2.0f)
			MasterManager.dialogPlayer.Play ("tutoBoWellDone");
		if (player.GetComponent<MainCharacterControl> ().GetLife () <= 0)
		{
			MasterManager.dialogPlayer.Play ("tutoBoFailed");
			bob.GetComponent<Ia> ().keepCalm = true;
		}
	}

	void
	Update ()
	{
		// The player can spawn after this component starts, so Start runs again until the player
		// is found.
		if (!player)
			Start ();
		if (!player)
			return;

		if (tutorialState == TutorialState.See)
			TutorialSee ();
		else if (tutorialState == TutorialState.Run)
			TutorialRun ();
		else if (tutorialState == TutorialState.RunAndSee)
			TutorialRunAndSee ();
		else if (tutorialState == TutorialState.Climb)
			TutorialClimb ();
		else if (tutorialState == TutorialState.Bo)
			TutorialBo ();
		else if (tutorialState == TutorialState.Slingshot)
			TutorialSlingshot ();
	}
}
