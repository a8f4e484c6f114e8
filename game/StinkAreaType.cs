/// <summary>
/// Serializable area modes that repel everything, only followers or only antifollowers.
/// </summary>
[System.Serializable]
public enum StinkAreaType 
{
    repelAll,
    repelFollowers,
    repelAntifollowers
}
