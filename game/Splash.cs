/*
 * Shows a splash screen: a logo centred over a black full-screen fill. It also makes sure an
 * object holding WhatToLoad and FPSLimitter exists, then loads the level at build index 2 after
 * 0.2 seconds.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Splash : MonoBehaviour
{
	[NonSerialized] Texture2D onePixBlackTexture;
	
	[NonSerialized] public Texture logo;
	
	public virtual void Awake (){
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		onePixBlackTexture = new Texture2D(1, 1); 
		onePixBlackTexture.SetPixel(0, 0, Color.black); 
		onePixBlackTexture.Apply(); 
		
		// Only created when no WhatToLoad exists yet, so coming back to this scene adds no second
		// one.
		if(GameObject.FindObjectOfType(typeof(WhatToLoad)) == null){
			GameObject persistentObject = new GameObject("Zzzzz_WhatToLoad");
			persistentObject.AddComponent(typeof(WhatToLoad));
			persistentObject.AddComponent(typeof(FPSLimitter));
		}
		
		StartCoroutine(NextScene());
	}
	
	public virtual void OnGUI (){
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), onePixBlackTexture, ScaleMode.StretchToFill, false);
		// Fits the logo to the screen but never enlarges it: a 1024×512 logo on an 800×600 screen
		// gets min(1, 0.78, 1.17) = 0.78 and is drawn at 800×400.
		float imgScale = Mathf.Min(1f, Mathf.Min(((float)Screen.width)/((float)logo.width), ((float)Screen.height)/((float)logo.height)));
		float width = logo.width*imgScale;
		float height = logo.height*imgScale;
		GUI.DrawTexture(new Rect((Screen.width-width)*0.5f, (Screen.height-height)*0.5f, width, height), logo, ScaleMode.StretchToFill, false);
	}
	
	public virtual IEnumerator NextScene (){
		yield return new WaitForSeconds(0.2f);
		Application.LoadLevel(2);
	}
}
