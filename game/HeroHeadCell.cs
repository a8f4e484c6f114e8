/*
 * Makes a cell hover around a hero. FixedUpdate pushes it toward a random point in a circle around
 * the hero and away from nearby repel neighbours, copies the hero's velocity and keeps it inside
 * the circle. Update moves its scale toward random targets, scaled by the hero's x scale. If the
 * first Update finds no hero, a coroutine destroys the cell one second later unless SetHero has
 * been called by then.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HeroHeadCell : MonoBehaviour {

	[System.NonSerialized]
	public Vector2 scaleRange = new Vector2(.2f,.55f);
	
	private float zPos;
	
	private Vector3 zeroPos = Vector3.zero;
	
	private float maxDist = 0.45f;
	
	private Transform mTransform;
	
	private Rigidbody mRigidbody;
	
	[System.NonSerialized]
	[HideInInspector]
	public float scale = 1;
	
	private float targetScale = 1;
	
	private Vector2 targetPos = Vector2.zero;
	
	private Rigidbody heroRigidbody;
	
	private Transform heroTransform;
	
	private Transform[] repelNeighbours;
	
	private bool corStarted = false;
	
	[System.NonSerialized]
	[HideInInspector]
	public bool l25_enabled = true;

	
	public virtual void Start () {

		mTransform = transform;

		mRigidbody = rigidbody;
		
		zPos = mTransform.position.z;
		
		zeroPos = mTransform.position;
		
		targetScale = Random.Range(scaleRange.x,scaleRange.y);
		// With the default scale of 1 the radius is 0.45 - 0.5 = -0.05, which only flips the
		// point, so the offset is at most 0.05.
		targetPos = Random.insideUnitCircle * (maxDist - scale*0.5f);
		
	}

	public virtual void SetScaleRange (Vector2 sr) {
		
		scaleRange = sr;
		targetScale = Random.Range(scaleRange.x,scaleRange.y);
		
	}

	public virtual void SetHero (Transform h) {
		
		heroTransform = h;
		heroRigidbody = h.rigidbody;
		
		mTransform = transform;
		
		zeroPos = new Vector3(heroTransform.position.x,heroTransform.position.y,zPos);
		
		targetPos = Random.insideUnitCircle * (maxDist - scale*0.5f);
		
	}
	
	public virtual void SetRepelNeighbours (Transform t1) {
		
		if(t1 == null || t1 == transform) {
			
			repelNeighbours = null;
			
		}else {
		
			repelNeighbours = new Transform[1];
			repelNeighbours[0] = t1;
		
		}
		
	}
	
	public virtual void SetRepelNeighbours (Transform t1, Transform t2) {
			
		repelNeighbours = new Transform[2];
		repelNeighbours[0] = t1;
		repelNeighbours[1] = t2;
				
	}
	
	
	
	public virtual void Update () {
		
		// corStarted limits this to a single coroutine and is never reset.
		if(heroTransform == null && corStarted == false) StartCoroutine(DelayedDestroyCoroutine());
		
		else if(heroTransform != null) {
			
			maxDist = heroTransform.localScale.x * .45f;
			// Scale moves by at most 0.05 per frame, because deltaTime is capped at 0.1 and
			// halved. With l25_enabled off, the scale shrinks until it passes zero.
			if(l25_enabled) scale = scale < targetScale * heroTransform.localScale.x ? scale + Mathf.Min(Time.deltaTime,0.1f)*0.5f : scale - Mathf.Min(Time.deltaTime,0.1f)*0.5f;
			
			
			else if(scale > 0) scale -= Time.deltaTime;
			
			// Once the scale is within 0.005 of its goal, each frame has a 0.5% chance to pick a
			// new target.
			if(Mathf.Abs(scale - targetScale * heroTransform.localScale.x) < .005f && Random.Range (0,1000) < 5) targetScale = Random.Range(scaleRange.x, scaleRange.y);
			
			mTransform.localScale = Vector3.Lerp(mTransform.localScale,Vector3.one * scale,.01f);
		
		}
	}
	
	public virtual void FixedUpdate () {
		
		if(heroTransform == null) return;
		
		
		zeroPos = new Vector3(heroTransform.position.x,heroTransform.position.y,zPos);
		
		// Each physics step has a 2% chance to pick a new goal point.
		if(Random.Range(0,1000) < 20) targetPos = Random.insideUnitCircle * maxDist;
		
		mRigidbody.AddForce((zeroPos + (Vector3)targetPos - mTransform.localPosition).normalized * 15f);
		
		if(repelNeighbours != null) foreach(Transform t in repelNeighbours) {
			
			bool jump = false;
			
			// A squared distance under 0.125 means the centres are closer than about 0.354.
			if(Vector3.SqrMagnitude(mTransform.position - t.position) < 0.125f) {
			
				mRigidbody.AddForce((mTransform.position - t.position).normalized * 25f);
				jump = true;
			}
			
			if(jump) targetPos = Random.insideUnitCircle * maxDist;
			
		}
		
		mRigidbody.velocity = heroRigidbody.velocity;
		
		// Keeps the cell's edge within maxDist of the hero. For example, a hero x scale of 2 gives
		// maxDist 0.9, and a cell scale of 0.6 then allows an offset of 0.6.
		mTransform.position = zeroPos + Vector3.ClampMagnitude(mTransform.position - zeroPos, maxDist - scale*0.5f);
		
	}
	
	public virtual IEnumerator DelayedDestroyCoroutine () {
		corStarted = true;
		yield return new WaitForSeconds(1);
		if(heroTransform == null) Destroy(gameObject);
	}

}
