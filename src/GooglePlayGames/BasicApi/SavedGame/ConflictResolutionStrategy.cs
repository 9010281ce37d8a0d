namespace GooglePlayGames.BasicApi.SavedGame
{
	/// <summary>
	/// Strategy to use when automatically resolving conflict between
	/// two snapshots of the same saved game.
	/// </summary>
    public enum ConflictResolutionStrategy
    {
        /// <summary>
        /// Pick the snapshot with longest playing time.
        /// </summary>
        UseLongestPlaytime,

        /// <summary>
        /// Pick the original snapshot.
        /// </summary>
        UseOriginal,

        /// <summary>
        /// Pick the unmerged snapshot.
        /// </summary>
        UseUnmerged,

        /// <summary>
        /// Associate a new snapshot to the resource, and return a merged
        /// metadata with both contents and play times set to their maximum values.
        /// In other words, this strategy keeps the latest in both worlds by creating
        /// a new snapshot.
        /// </summary>
        UseManual,

        /// <summary>
        /// Use the snapshot last known to be synchronized with the cloud.
        /// </summary>
        /// <remarks>
        /// This selection is <em>possibly</em> the same as <c>UseOriginal</c>,
        /// <c>UseUnmerged</c>, or <c>maxTotalTimePlayed</c>, depending on which
        /// (if any) of the snapshots were synchronized with the cloud at the time
        /// the conflict is detected.
        /// 
        /// This selection will never take play time into consideration.
        /// </remarks>
        UseLastKnownGood,

        /// <summary>
        /// Always pick the snapshot that was most recently saved.
        /// </summary>
        UseMostRecentlySaved,
    }
}
