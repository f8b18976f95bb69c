// Stand-in for Stan's Assets' Google Play result types that only appear in GooglePlayManager event signatures (achievements, leaderboards, gifts, game requests); never raised here.
public class GP_AchievementResult
{
}

public class GP_LeaderboardResult
{
}

public class GooglePlayGiftRequestResult
{
}

public class GPGameRequest
{
}
