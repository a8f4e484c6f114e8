/// <summary>
/// Serializable identifiers for three menu screens: main, levels and about.
/// </summary>
[System.Serializable]
public enum MenuScreen 
{
    main,
    levels,
    about
}
