/// <summary>
/// Serializable powerup kinds, where heroHeal is the only value.
/// </summary>
[System.Serializable]
public enum PowerupType 
{
    heroHeal
}
