using System.Linq;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Values start at 1, so default(LeaderboardStart), which is 0, is not a member.
    /// </summary>
    public enum LeaderboardStart
    {
        TopScores = 1,

        PlayerCentered = 2,
    }

    public enum LeaderboardTimeSpan
    {
        Daily = 1,

        Weekly = 2,

        AllTime = 3,
    }

    public enum LeaderboardCollection
    {
        Public = 1,

        Social = 2,
    }

    public enum DataSource
    {
        // Developer wants a cached version of the game data.
        ReadCacheOrNetwork = 0,

        // Developer wants the latest data from the Game Data Service.
        ReadNetworkOnly = 1
    }

    /// <summary>
    /// These values equal Android's Gravity constants, for example TOP 48 and BOTTOM 80, so they
    /// are passed on without conversion.
    /// </summary>
    public enum Gravity
    {
        TOP = 48,
        BOTTOM = 80,
        LEFT = 3,
        RIGHT = 5,
        CENTER_HORIZONTAL = 1
    }
}
