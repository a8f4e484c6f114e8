/// <summary>
/// Serializable choice between two kinds: follower and antifollower.
/// </summary>
[System.Serializable]
public enum FollowerType
{
	follower,
    antifollower
}
