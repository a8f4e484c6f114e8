using System;
using UnityEngine;

// Lives on the loader object Splash makes, so it is kept across loads.
[Serializable]
public class FPSLimitter : MonoBehaviour
{
	public virtual void Awake()
	{
		Application.targetFrameRate = 60;
	}
}
