/*
 * Spawns and tracks a ring of hero cell objects from a list of per-cell settings, and grows or
 * shrinks it one cell at a time. The cells are created as separate scene objects, so this
 * component passes its own enable, disable and destroy on to them by hand. After each change in
 * count the cells are relinked so that each one repels the next around the ring. Rescale adjusts
 * the cells' scale ranges for a change in the hero's x scale.
 */
using System;
using UnityEngine;

[System.Serializable]
public class DynamicHeroCells : MonoBehaviour {
	
	[DoNotSerialize]
	public GameObject cellPrefab;
	[DoNotSerialize]
	public GameObject cellAddedEffect;
	[DoNotSerialize]
	public GameObject cellRemovedEffect;
	
	/// <summary>
	/// For each slot, x and y are a scale range that is applied only when y &gt; 0, and z shifts
	/// the spawn depth; for example, z of 5 places the cell at -0.65.
	/// </summary>
	[DoNotSerialize]
	public Vector3[] cells;
	
	/// <summary>
	/// Count of live cells; the first numCellsNow entries of allCells are the ones in use.
	/// </summary>
	public int numCellsNow;
	
	private Transform[] allCells;
	
	public virtual void Start () {
		// Skipped while a save is loading, because OnDeserialized builds the cells at that point.
		if (LevelSerializer.IsDeserializing)
			return; //save time because OnDeserialized works
		
		GenerateHeroCells();
	}
	
	public virtual void OnDeserialized () {
		GenerateHeroCells();
	}
	
	public virtual void GenerateHeroCells() {
		allCells = new Transform[cells.Length];
		// Clamps a saved count to the slots that exist; for example, 7 with 5 slots becomes 5.
		numCellsNow = Mathf.Min(numCellsNow, cells.Length);
		for (var r = 0; r < Mathf.Min(numCellsNow, cells.Length);r++) {
			allCells[r] = (GameObject.Instantiate(cellPrefab, transform.position+new Vector3(0,0, -0.55f - (cells[r].z / 50f)), Quaternion.identity) as GameObject).transform;
			(allCells[r].GetComponent(typeof(HeroHeadCell)) as HeroHeadCell).SetHero(transform);
			
			if (cells[r].y > 0) {
				(allCells[r].GetComponent(typeof(HeroHeadCell)) as HeroHeadCell).SetScaleRange(new Vector2(cells[r].x, cells[r].y));
			}
			
			allCells[r].localScale = Vector3.zero;
			
			//also scale it a bit!
			(allCells[r].GetComponent(typeof(HeroHeadCell)) as HeroHeadCell).scaleRange *= transform.localScale.x;
		}	
		
		ReinitCellRepels();
	}
	
	public virtual void AddNextCell() {
		if (numCellsNow >= cells.Length)
			return; //that means we don't have any more cells to be added
		
		if (allCells == null)
			allCells = new Transform[cells.Length];
		
		allCells[numCellsNow] = (GameObject.Instantiate(cellPrefab, transform.position+new Vector3(0,0, -0.55f - (cells[numCellsNow].z / 50f)), Quaternion.identity) as GameObject).transform;
		(allCells[numCellsNow].GetComponent(typeof(HeroHeadCell)) as HeroHeadCell).SetHero(transform);
		
		if (cells[numCellsNow].y > 0) {
			(allCells[numCellsNow].GetComponent(typeof(HeroHeadCell)) as HeroHeadCell).SetScaleRange(new Vector2(cells[numCellsNow].x, cells[numCellsNow].y));
		}
		allCells[numCellsNow].localScale = Vector3.zero;
		
		//also scale it a bit!
		(allCells[numCellsNow].GetComponent(typeof(HeroHeadCell)) as HeroHeadCell).scaleRange *= transform.localScale.x;
		
		if (cellAddedEffect != null)
			Instantiate(cellAddedEffect,allCells[numCellsNow].position, allCells[numCellsNow].rotation);
		
		++numCellsNow;
		
		ReinitCellRepels();
	}
	
	public virtual void RemoveLastCell() {
		if (numCellsNow == 0)
			return; //do not allow
		
		// Decrementing first makes numCellsNow the index of the cell being removed.
		--numCellsNow;
		
		if (cellRemovedEffect != null && allCells != null && allCells[numCellsNow] != null)
			Instantiate(cellRemovedEffect,allCells[numCellsNow].position, allCells[numCellsNow].rotation);
		
		if (allCells != null) {
			if (allCells[numCellsNow] == null) //in case the cell is destroyed anyway
				return;
			Destroy(allCells[numCellsNow].gameObject);
		}
		
		ReinitCellRepels();
	}
	
	public virtual void ReinitCellRepels() {
		// Links cell r to cell r+1 and wraps to 0, so with 3 cells 0 repels 1, 1 repels 2 and 2
		// repels 0. With no cells the loop never runs, so the modulo never divides by zero.
		for (var r = 0; r < Mathf.Min(numCellsNow, cells.Length); r++) {
			(allCells[r].GetComponent(typeof(HeroHeadCell)) as HeroHeadCell).SetRepelNeighbours(allCells[(r+1)%numCellsNow]);
		}
	}
	
	public virtual void Rescale(float targetScale) {
		if (allCells == null || allCells.Length == 0)
			return;
		
		// Ratio of the new hero x scale to the current one; for example, 2 to 3 gives 1.5. Because
		// it reads the current scale, call this before the hero's transform is changed.
		var scaleDif = targetScale / transform.localScale.x;
		
		foreach (var cell in allCells) {
			if (cell == null)
				continue;
			
			var cellScript = (cell.GetComponent(typeof(HeroHeadCell)) as HeroHeadCell);
			
			cellScript.scaleRange *= scaleDif;
		}
	}
	
	public virtual void OnEnable() { //so cells which are deleted won't be activated
		if (allCells != null) {
			foreach (var cell in allCells) {
				if (cell == null)
					continue;
				
				cell.gameObject.active = true;
			}
		}
	}
	
	public virtual void OnDestroy() {
		if (GlobalUpdater.appIsQuitting)
			return;
		
		if (allCells != null) {
			foreach (var cell in allCells) {
				if (cell == null)
					continue;
			
				Destroy(cell.gameObject);
			}
		}
	}
	
	public virtual void OnDisable() {
		if (GlobalUpdater.appIsQuitting)
			return;
		
		if (allCells != null) {
			foreach (var cell in allCells) {
				if (cell == null)
					continue;
				
				cell.gameObject.active = false;
			}
		}
	}
}
