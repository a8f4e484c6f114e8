/*
 * Draws a wiggling tail as a CustomLineRenderer strip that hangs down from the object in local
 * space. Init precomputes a wave amplitude for each point from the multiplier list, sets up the
 * renderer and picks a random start phase. Update then places each point below the previous one
 * with a sideways sine offset. OnDrawGizmos previews a straight line through a LineRenderer, which
 * Start removes in play mode.
 */
using System;
using UnityEngine;

[AddComponentMenu("Hero/Tail")]
[RequireComponent(typeof(CustomLineRenderer))]
[Serializable]
public class Tail : MonoBehaviour
{
	[NonSerialized] public float offset = 0.2f;
	[NonSerialized] public Vector2 width = new Vector2(1f, 0f);
	[NonSerialized] public float[] widths = new float[]{1f, 0f};
	[NonSerialized] public int numPoints = 10;
	[NonSerialized] public float pointsDistance = 0.15f;
	[NonSerialized] public float waveAmplitude = 0.3f;
	[NonSerialized] public float[] waveAmplitudeMultipliers = new float[]{1f};
	[NonSerialized] public float wavePhaseShift = 0.6f;
	[NonSerialized] public float waveSpeed = 10f;
	[NonSerialized] public Vector2 waveStartPhaseShift = new Vector2(0f, 360f);
	
	CustomLineRenderer lineRenderer;
	
	float wavePhase;
	
	float[] amplitudes;

	public virtual void Start (){
		if(Application.isPlaying && this.GetComponent(typeof(LineRenderer)) != null)
			Destroy(this.GetComponent(typeof(LineRenderer)));
		Init();
	}
	
	public virtual void Init(){
		amplitudes = new float[numPoints];
		// The spacing of the multipliers along the tail's 0–1 length; it is used only when there
		// are two or more multipliers.
		float waveMultStep = (waveAmplitudeMultipliers.Length!=0) ? 1f/(waveAmplitudeMultipliers.Length-1f) : 1f;
		for(int i=0; i<numPoints; i++)
			if(waveAmplitudeMultipliers.Length == 1)
				amplitudes[i] = waveAmplitude*waveAmplitudeMultipliers[0];
			else if(waveAmplitudeMultipliers.Length == 0)
				amplitudes[i] = waveAmplitude;
			else{
				// For example, three multipliers over five points: point 1 has coordinate 0.25 and
				// index 0.5, so it blends the first two multipliers half and half.
				float pointCoord = i/(numPoints-1f);
				float multiplierIndex = pointCoord*(waveAmplitudeMultipliers.Length-1f);
				amplitudes[i] = waveAmplitude*Mathf.Lerp(waveAmplitudeMultipliers[Mathf.FloorToInt(multiplierIndex)], waveAmplitudeMultipliers[Mathf.CeilToInt(multiplierIndex)],
              					(pointCoord - waveMultStep*Mathf.Floor(multiplierIndex))/waveMultStep);	
			}
		lineRenderer = (CustomLineRenderer)this.GetComponent(typeof(CustomLineRenderer));
		lineRenderer.SetVertexCount(numPoints);
		lineRenderer.useWorldSpace = false;
		if(widths.Length>0) lineRenderer.SetWidth(widths);
		else lineRenderer.SetWidth(width.x, width.y);
		// A random angle between the x and y degrees, in radians, so separate tails start out of
		// step.
		wavePhase = UnityEngine.Random.Range(Mathf.Deg2Rad * waveStartPhaseShift.x, Mathf.Deg2Rad * waveStartPhaseShift.y);
		// Running Update once before UpdateMesh gives the strip valid points on its first frame.
		Update();
		lineRenderer.UpdateMesh();
	}
	
	public virtual void Update (){
		wavePhase += waveSpeed*Time.deltaTime;
		Vector3 nextPos = -Vector3.up*offset;
		lineRenderer.SetPosition(0, nextPos + Vector3.right*Mathf.Sin(wavePhase)*amplitudes[0]);
		for(int i=1; i<numPoints; i++){
			nextPos -= Vector3.up*pointsDistance;
			// Each point's phase lags the previous one by wavePhaseShift radians, so the wave
			// travels down the tail.
			lineRenderer.SetPosition(i, nextPos + Vector3.right*Mathf.Sin(wavePhase - wavePhaseShift*i)*amplitudes[i]);
		}
	}
	
	public virtual void OnDrawGizmos (){
		LineRenderer lRend = (LineRenderer)this.GetComponent(typeof(LineRenderer));
		if(lRend == null) return;
		if(widths.Length>0) lRend.SetWidth(widths[0], widths[widths.Length-1]);
			else lRend.SetWidth(width.x, width.y);
		lRend.SetPosition(0, -Vector3.up*offset);
		lRend.SetPosition(1, -Vector3.up*(pointsDistance*numPoints + offset));
	}
}
