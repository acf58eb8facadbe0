/*
 * Fades a trail's tint alpha by the map fade factor at the player's position.
 */
using UnityEngine;

public class TrailFader : MonoBehaviour
{
	private float fade;
	
	private Material mat;
	
	private float startAlpha;
	
	public bool alphaPostMultiply;
	
	public bool temporaryTrail;
	
	private void Start()
	{
		this.fade = 1f;
		this.mat = base.GetComponent<TrailRenderer>().material;
		this.startAlpha = this.mat.GetColor("_TintColor").a;
	}

	private void Update()
	{
		if (MasterManager.player == null)
		{
			return;
		}
		float mapFadeFactor = TeleportUtils.GetMapFadeFactor(MasterManager.player.transform.position);
		// Fade drops at once to a lower factor but rises slowly, covering about a tenth of the gap
		// per second, and temporary trails never rise again.
		if (mapFadeFactor < this.fade)
		{
			this.fade = mapFadeFactor;
		}
		else if (!this.temporaryTrail)
		{
			this.fade = Mathf.Lerp(this.fade, mapFadeFactor, Time.deltaTime * 0.1f);
		}
		Color color = this.mat.GetColor("_TintColor");
		float alpha = this.fade;
		if (this.alphaPostMultiply)
		{
			// With post-multiply the fade scales the material's own alpha as it was at Start.
			alpha *= this.startAlpha;
		}
		this.mat.SetColor("_TintColor", new Color(color.r, color.g, color.b, alpha));
	}

	private void OnDestroy()
	{
		// Destroys the material instance that reading the renderer's material created in Start.
		UnityEngine.Object.Destroy(base.GetComponent<TrailRenderer>().material);
	}
}
