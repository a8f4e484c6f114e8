public class FollowersGeneratorManager
{
	// Followers generated in the actual level; GlobalUpdater.Init clears it for each level.
	public static int globalFollowersCount;
	
	public static void ResetGlobalFollowers()
	{
		globalFollowersCount = 0;
	}
}
