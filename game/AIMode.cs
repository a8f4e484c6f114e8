/// <summary>
/// Serializable set of AI modes, including combined hostile, follow and heal modes.
/// </summary>
[System.Serializable]
public enum AIMode 
{
    none, 
    hostile, 
    follow,
    heal,
    followAndHeal,
    hostileAndHeal,
    agressiveFollow
}
