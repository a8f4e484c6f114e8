/// <summary>
/// Serializable actions matching TriggerAction's first five values, in the same order.
/// </summary>
[System.Serializable]
public enum TriggerCreateAction 
{
    none, activateAll, deactivateAll, activateFollowers, deactivateFollowers
}
