using System;
using UnityEngine;

// A colour drawn over the whole screen; a finished fade-out stays until the scene changes.
[Serializable]
public class CameraFade : MonoBehaviour
{
	private static CameraFade instance;

	private Texture2D onePixWhiteTexture;
	private Color color;
	private bool fadeIn;
	private float startTime;
	private float duration;

	// A fade-in goes from full colour to clear, a fade-out from clear to full colour.
	public static void StartAlphaFade(Color color, bool fadeIn, float duration)
	{
		if (instance == null) instance = (CameraFade)new GameObject("Zzz_CameraFade").AddComponent(typeof(CameraFade));
		instance.color = color;
		instance.fadeIn = fadeIn;
		instance.startTime = Time.time;
		instance.duration = duration;
	}

	public virtual void OnGUI()
	{
		if (onePixWhiteTexture == null)
		{
			onePixWhiteTexture = new Texture2D(1, 1);
			onePixWhiteTexture.SetPixel(0, 0, Color.white);
			onePixWhiteTexture.Apply();
		}
		float t = duration > 0f ? Mathf.Clamp01((Time.time - startTime) / duration) : 1f;
		Color oldColor = GUI.color;
		GUI.color = new Color(color.r, color.g, color.b, color.a * (fadeIn ? 1f - t : t));
		// Drawn above all the other GUI.
		GUI.depth = -1000;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), onePixWhiteTexture, ScaleMode.StretchToFill, true);
		GUI.color = oldColor;
		if (fadeIn && t >= 1f)
		{
			instance = null;
			UnityEngine.Object.Destroy(gameObject);
		}
	}
}
