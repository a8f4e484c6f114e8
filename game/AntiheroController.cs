/*
 * Defines an empty serializable component that holds no fields and runs no code.
 */
using UnityEngine;

[System.Serializable]
public class AntiheroController : MonoBehaviour
{
}
