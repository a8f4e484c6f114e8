/// <summary>
/// Serializable follower states, with unknown as the first (default) value.
/// </summary>
[System.Serializable]
public enum FollowerState 
{
    unknown, 
    idle,
    scriptedMovement,
    followingHero,
    attacking
}
