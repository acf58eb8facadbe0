/*
 * Draws black bars at the top and bottom that slide in while the screen fades, outside the Game
 * state, in the link menu, or during a cutscene or dialog. OnGUI eases a static factor that other
 * scripts read through GetFactor, IsOn and IsOff.
 */
using UnityEngine;

//Manages black stripes. Black stripes are displayed during cutscenes.

public class StripesManager : MonoBehaviour
{
	static float
	blackStripesFactor = 0.0f;
	[HideInInspector]
	public static float
	stripeLengthFactor = 0.08f;

	public Texture blackTex;

	float lastTime;

	void
	Start()
	{
		lastTime = Time.realtimeSinceStartup;
	}

	//Can be used by other scripts.
	public static float
	GetFactor()
	{
		return blackStripesFactor;
	}

	public static bool
	IsOff()
	{
		// Lerp only approaches its target, so "off" uses a small threshold instead of zero.
		return blackStripesFactor < 0.0001f;
	}

	public static bool
	IsOn()
	{
		return IsOff () == false;
	}

	void
	OnGUI ()
	{
		int	w = Screen.width;
		int	h = Screen.height;
		
		// Uses real time so the bars move even when the time scale is stopped. A rate of 8 per
		// second moves them about 13% of the way per frame at 60 frames per second.
		float deltaTime = Time.realtimeSinceStartup - lastTime;
		lastTime = Time.realtimeSinceStartup;

		float targetFactor = 0.0f;
		if (FadeScreenManager.Get().GetFactor () < 1.0
			|| GameManager.GetGameState() != GameManager.GameState.Game)
			targetFactor = 1.0f;
		else if (GameManager.GetInGameState () == GameManager.InGameState.LinkMenu
					|| MasterManager.cutSceneManager.IsPlaying ()
					|| MasterManager.dialogPlayer.IsPlaying ())
			targetFactor = 1.0f;

		blackStripesFactor = Mathf.Lerp (blackStripesFactor, targetFactor, deltaTime * 8);

		float	stripeLength = stripeLengthFactor * h;

		GUI.depth = 20;
		GUI.DrawTexture (new Rect (0, 0, w, stripeLength * blackStripesFactor), blackTex);
		GUI.DrawTexture (new Rect (0, h - stripeLength * blackStripesFactor, w, stripeLength * blackStripesFactor), blackTex);
	}
}
