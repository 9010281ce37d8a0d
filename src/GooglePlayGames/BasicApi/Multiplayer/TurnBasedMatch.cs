namespace GooglePlayGames.BasicApi.Multiplayer
{
    /// <summary>
    /// Details of the turn based match.
    /// </summary>
    public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);
}
