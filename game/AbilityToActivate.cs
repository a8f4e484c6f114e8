/// <summary>
/// Serializable choice among three abilities: knockback, callback and payback.
/// </summary>
[System.Serializable]
public enum AbilityToActivate 
{
    knockback, 
    callback, 
    payback
}
