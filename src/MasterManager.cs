/*
 * Static links to the hero, the main camera and two managers, each looked up on first read and
 * again once the stored object compares equal to null. A missing camera is made from a prefab; a
 * missing hero leaves the link null. playerPause joins the GameManager states with the dialog and
 * cutscene players.
 */
using UnityEngine;

public class MasterManager : MonoBehaviour {
	public Localization globalLocalization = new Localization();
	public bool backgroundZoneLoad = true;

	// Links found on first use, and found again once their object is destroyed.
	private static DialogPlayer dialogPlayerLink;
	private static CutSceneManager cutSceneManagerLink;
	private static GameObject mainCameraLink;
	private static MouseCameraControl mainCameraControlLink;
	private static GameObject playerLink;
	private static MainCharacterControl playerControlLink;

	public static DialogPlayer dialogPlayer {
		get {
			if(dialogPlayerLink == null) dialogPlayerLink = DialogPlayer.Get();
			return dialogPlayerLink;
		}
	}

	public static CutSceneManager cutSceneManager {
		get {
			if(cutSceneManagerLink == null) cutSceneManagerLink = CutSceneManager.Get();
			return cutSceneManagerLink;
		}
	}

	public static GameObject mainCamera {
		get {
			if(mainCameraLink == null) mainCameraLink = GameObject.FindGameObjectWithTag("MainCamera");
			if(mainCameraLink == null) mainCameraLink = (GameObject)Instantiate(Resources.Load("Prefabs/Utils/mainCamera"));
			return mainCameraLink;
		}
	}

	public static MouseCameraControl mainCameraControl {
		get {
			// Goes through mainCamera, so it may instantiate the camera prefab first.
			if(mainCameraControlLink == null) mainCameraControlLink = mainCamera.GetComponent<MouseCameraControl>();
			return mainCameraControlLink;
		}
	}

	public static GameObject player {
		get {
			if(playerLink == null) playerLink = GameObject.FindGameObjectWithTag("Player");
			return playerLink;
		}
	}

	public static MainCharacterControl playerControl {
		get {
			// With no hero both links stay null and the search repeats on the next read.
			if(playerControlLink == null && player != null) playerControlLink = player.GetComponent<MainCharacterControl>();
			return playerControlLink;
		}
	}

	public static MasterManager Get () {
		return Utils.GetManager<MasterManager>("MasterManager", "Prefabs/Utils/Managers/masterManager");
	}

	// Called after a level load, when the hero or the camera may be new objects.
	public void UpdatePlayerLinks () {
		// Overwrites the links even while still set; with nothing tagged they become null and the
		// getters search again, the camera one then making a prefab.
		playerLink = GameObject.FindGameObjectWithTag("Player");
		playerControlLink = playerLink != null ? playerLink.GetComponent<MainCharacterControl>() : null;
		mainCameraLink = GameObject.FindGameObjectWithTag("MainCamera");
		mainCameraControlLink = mainCameraLink != null ? mainCameraLink.GetComponent<MouseCameraControl>() : null;
	}

	// True outside plain play: not Game/Game, or a dialog or a cutscene playing.
	public static bool playerPause () {
		// Reading dialogPlayer and cutSceneManager here can create those managers from their
		// prefabs.
		return GameManager.GetGameState() != GameManager.GameState.Game
			|| GameManager.GetInGameState() != GameManager.InGameState.Game
			|| dialogPlayer.IsPlaying() || cutSceneManager.IsPlaying();
	}
}
