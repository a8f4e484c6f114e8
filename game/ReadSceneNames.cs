using System;
using UnityEngine;

// The scene names by build index, set with the menu scene (the list mode of the gallery shows them).
[Serializable]
public class ReadSceneNames : MonoBehaviour
{
	public string[] scenes;
}
