/// <summary>
/// Serializable behaviour preferences, from standard to ignoring some or all targets.
/// </summary>
[System.Serializable]
public enum PreferedBehavior 
{
    standardBehavior,
    ignoreEverything,
    ignoreEnemies,
    ignoreAllyHeroes
}
