/// <summary>
/// Serializable trigger actions, which include destroyAll, a value that TriggerCreateAction lacks.
/// </summary>
[System.Serializable]
public enum TriggerAction 
{
    none, activateAll, deactivateAll, activateFollowers, deactivateFollowers, destroyAll
}
