/// <summary>
/// Serializable generator shape choice, where circle is the only value.
/// </summary>
[System.Serializable]
public enum GeneratorShape 
{
    circle
}
