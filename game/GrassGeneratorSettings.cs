/*
 * Holds the grass generator's settings on a GameObject: a weighted list of prefabs with a scale
 * range, a density, and a radius for local generation. Its gizmos show that radius in the scene
 * view.
 */
using System;
using UnityEngine;

[Serializable]
public class C_PrefabInGrassGenerator
{
	public GameObject prefab;
	
	public bool enabled;
	
	public int prefabWeight;

	public float scaleFreedom;
	
	public C_PrefabInGrassGenerator()
	{
		enabled = true;
		prefabWeight = 1;
        scaleFreedom = 0.5f;
    }
	
	/// <summary>
	/// A disabled entry gets weight 0, so with weights 2, 1 and a disabled 5 only the first two
	/// count, a total of 3.
	/// </summary>
	public virtual int GetPrefabWeight()
	{
		if (!enabled)
		{
			return 0;
		}
		return prefabWeight;
	}

}

[Serializable]
public class GrassGeneratorSettings : MonoBehaviour
{
	[HideInInspector]
	public C_PrefabInGrassGenerator[] prefabs;
	
	[HideInInspector]
	public float density;
	
	[HideInInspector]
	public bool localGenerating;
	
	public float localGeneratingRadius;
	
	[HideInInspector]
	public GrassGeneratorSettings GrassGeneratorsActualGS;
	
	public GrassGeneratorSettings()
	{
		density = 1;
		localGeneratingRadius = 15;
	}

    public virtual void OnDrawGizmos()
    {
        // The radius is drawn unselected only for the settings object that GrassGeneratorsActualGS
        // points to, and only when local generation is on.
        if (!localGenerating || GrassGeneratorsActualGS != this)
        {
            return;
        }
        Gizmos.DrawWireSphere(transform.position, localGeneratingRadius);
    }
	
	public virtual void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.white;
		// Two white rings at 95% and 105% frame the red radius ring; with radius 15 they sit at
		// 14.25 and 15.75.
		Gizmos.DrawWireSphere(transform.position, localGeneratingRadius * 0.95f);
		Gizmos.DrawWireSphere(transform.position, localGeneratingRadius * 1.05f);
		Gizmos.color = Color.red;
		Gizmos.DrawWireSphere(transform.position, localGeneratingRadius);
	}

    public virtual void Main()
    {
    }
}
