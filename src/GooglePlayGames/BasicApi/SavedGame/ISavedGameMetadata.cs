namespace GooglePlayGames.BasicApi.SavedGame
{

    /// <summary>
    /// Defines an immutable descriptor for a saved game. Note that the descriptor
    /// is only valid while the client is connected.
    /// </summary>
    public interface ISavedGameMetadata
    {
        /// <summary>
        /// Gets a value indicating whether this saved game is open.
        /// </summary>
        /// <value><c>true</c> if this instance is open; otherwise, <c>false</c>.</value>
        bool IsOpen { get; }

        /// <returns>The filename of the saved game (URL format).</returns>
        string Filename { get; }

        /// <returns>The developer provided description of the saved game.</returns>
        string Description { get; }

        /// <returns>the URL for the user provided cover image.</returns>
        string CoverImageURL { get; }

        /// <returns>Total time played across all devices in the cloud</returns>
        System.TimeSpan TotalTimePlayed { get; }

        /// <returns>Time since epoch.</returns>
        System.DateTime LastModifiedTimestamp { get; }
    }
}
