/*
 * Fades the hero's renderers and its cells' renderers toward an alpha proportional to current
 * health, capped by maxHealthAlpha.
 */
using System;
using UnityEngine;

[System.Serializable]
public class HeroFading : MonoBehaviour {
	
	public float maxHealthAlpha = 1;
	private HealthController healthController;
	
	private Renderer[] allRenderers;
	
	private Renderer[] cellRenderers;

	public virtual void Update () {
		// Lazy setup on the first Update; renderers whose shared material has no _Color are nulled
		// so the loops below skip them.
		if (healthController == null) {
			healthController = GetComponent(typeof(HealthController)) as HealthController;
			
			allRenderers = GetComponentsInChildren<Renderer>();
			
			for (var r = 0; r < allRenderers.Length; r++) {
				if (!allRenderers[r].sharedMaterial.HasProperty("_Color"))
					allRenderers[r] = null;
			}
			
			var herocontroller = GetComponent(typeof(HeroController)) as HeroController;
			
			cellRenderers = new Renderer[herocontroller.allCells.Length];
			
			for (var r = 0; r < herocontroller.allCells.Length; r++) {
				cellRenderers[r] = herocontroller.allCells[r].renderer;
				if (!cellRenderers[r].sharedMaterial.HasProperty("_Color"))
					cellRenderers[r] = null;
			}	
		}
		
		// For example, health 5 of 10 with maxHealthAlpha 1 gives 0.5, and an alpha of 1 then
		// eases to 0.975 on the next frame.
		var alphaCoef = healthController.actualHealth / healthController.maxHealth * maxHealthAlpha;
		
		foreach (Renderer myrenderer in allRenderers) {
			if (myrenderer == null)
				continue;
			
			// Reading .material gives each renderer its own material instance, so fading one
			// object leaves other users of the shared asset untouched.
			float targetAlpha = Mathf.Lerp(myrenderer.material.color.a,alphaCoef,0.05f);
			Color targetColor = myrenderer.material.color;
			targetColor.a = targetAlpha;
			myrenderer.material.color = targetColor;
		}
		
		foreach (Renderer myrenderer in cellRenderers) {
			if (myrenderer == null)
				continue;
			
			float targetAlphaCells = Mathf.Lerp(myrenderer.material.color.a,alphaCoef,0.05f);
			Color targetColorCells = myrenderer.material.color;
			targetColorCells.a = targetAlphaCells;
			myrenderer.material.color = targetColorCells;
		}
	}
}
