/*
 * When executed as an external event, assigns newMaterial to the renderer of each of the target
 * hero's cells.
 */
using UnityEngine;

[System.Serializable]
public class Level23_ReplaceCellsMaterial_ExternalEvent : AbstractExternalEvent {
	[DoNotSerialize]
	public HeroController targetHero;
	[DoNotSerialize]
	public Material newMaterial;
	
	public override void Execute() {
		foreach (var cell in targetHero.allCells) {
			cell.renderer.material = newMaterial;
		}
	}
}
