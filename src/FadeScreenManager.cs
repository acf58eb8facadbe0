/*
 * FadeOut and FadeIn only set a target; Update moves the factor toward it, and OnGUI covers the
 * screen in black with opacity 1 minus the factor.
 */
using UnityEngine;

//Fades the screen to black and back. The factor goes from 1 (visible) to 0 (black).
public class FadeScreenManager : MonoBehaviour
{
	public float fadeLength = 1;

	float factor = 1;
	float target = 1;

	public static FadeScreenManager
	Get()
	{
		return Utils.GetManager<FadeScreenManager> ("FadeScreenManager", "Prefabs/Utils/Managers/fadeScreenManager");
	}

	public float
	GetFactor()
	{
		return factor;
	}

	public void
	FadeOut()
	{
		target = 0;
	}

	public void
	FadeIn()
	{
		target = 1;
	}

	void
	Update()
	{
		// Each second moves the factor by 1 / fadeLength, so with 1 a full fade takes one second.
		factor = Mathf.MoveTowards (factor, target, Time.deltaTime / fadeLength);
	}

	void
	OnGUI()
	{
		if (factor < 1)
		{
			GUI.color = new Color (1, 1, 1, 1 - factor);
			GUI.DrawTexture (new Rect (0, 0, Screen.width, Screen.height), Texture2D.blackTexture);
			GUI.color = Color.white;
		}
	}
}
