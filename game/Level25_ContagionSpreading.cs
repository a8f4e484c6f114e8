using UnityEngine;

[System.Serializable]
public class Level25_ContagionSpreading : MonoBehaviour {
	
	[DoNotSerialize]
	public HealthController antiheroHealthController;
	
	private HeroController heroController;
	
	private HeroHeadCell[] whiteCells; //in current heroComposition
	private HeroHeadCell[] blackCells; //new cells
	
	private int numCells = 8;
	
	public virtual void Start () {
		heroController = GetComponent(typeof(HeroController)) as HeroController;
	}
	
	public virtual void Update () {
		// Black cells are built on the first Update so HeroController has already created
		// allCells.
		if (blackCells == null)
			InitBlackCells();
		
		// Black cell count grows as the antihero loses health: with maxHealth 10, health 6 and 8
		// cells, 1 - 5/10 = 0.5 gives 4 black cells.
		var proportion = Mathf.RoundToInt((1f - ((antiheroHealthController.actualHealth-1) / antiheroHealthController.maxHealth)) * numCells); //number of black cells
		
		for (var r = 0; r < numCells; r++) {
			// The first proportion slots swap white for black; each index keeps exactly one of the
			// pair enabled.
			if (r < proportion) {
				whiteCells[r].l25_enabled = false;
				blackCells[r].l25_enabled = true;
			} else {
				whiteCells[r].l25_enabled = true;
				blackCells[r].l25_enabled = false;
			}
		}
	}
	
	public virtual void InitBlackCells() {
		// Black cells mirror the hero's cells one to one, so index r pairs with white cell r.
		numCells = heroController.allCells.Length;
		
		var allTransforms = new Transform[numCells];
		whiteCells = new HeroHeadCell[numCells];
		blackCells = new HeroHeadCell[numCells];
		
		// A separate parent groups the black cells apart from the hero's own.
		var specialSpace = new GameObject("HeroCells_specialBlack").transform;
		var myTransform = transform;
		
		for (var r = 0; r < allTransforms.Length; r++) {
			allTransforms[r] = (GameObject.Instantiate(heroController.cells.blackCellPrefab, myTransform.position+new Vector3(0,0, -0.55f - (heroController.cells.whiteCells[r].z / 50f)), Quaternion.identity) as GameObject).transform;
			allTransforms[r].parent = specialSpace;
			allTransforms[r].localScale = Vector3.zero;
			
			whiteCells[r] = heroController.allCells[r].GetComponent(typeof(HeroHeadCell)) as HeroHeadCell;
			blackCells[r] = allTransforms[r].GetComponent(typeof(HeroHeadCell)) as HeroHeadCell;
			
			//first of all, let's set SCALE TO ZERO, so the cell won't be visible in the very beginning
			blackCells[r].scale = 0;
			
			//then set the cell up the same way as the hero's own cells
			if (heroController.cells.whiteCells[r].y > 0) {
				blackCells[r].SetScaleRange(new Vector2(heroController.cells.whiteCells[r].x, heroController.cells.whiteCells[r].y));
			}
			
			//and apply size changes from DynamicHeroCells script
			blackCells[r].scaleRange *= myTransform.localScale.x;
			
			blackCells[r].SetHero(myTransform);
			
			//and finally disable it
			blackCells[r].l25_enabled = false;
		}
		
		// The black cells form their own repel ring, independent of the white ones, linked once
		// every cell exists.
		for (var r = 0; r < allTransforms.Length; r++)
			blackCells[r].SetRepelNeighbours(allTransforms[(r+1)%allTransforms.Length]);
	}
}
