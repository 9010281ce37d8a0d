namespace GooglePlayGames.BasicApi.SavedGame
{

    /// <summary>
    /// Status for the request to the saved games service. Note that in the
    /// case that a valid saved game snapshot cannot be generated a non-success
    /// status will be returned.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        /// <summary>
        /// The request to generate or load a snapshot was successful.
        /// </summary>
        /// <remarks>
        /// If that snapshot was returned, it is guaranteed to have be a valid
        /// snapshot (perhaps requiring conflict resolution).
        /// </remarks>
        Success = 1,

        /// <summary>
        /// If this status is returned, the client will continue to try and connect
        /// to the server in the background.
        /// </summary>
        TimeoutError = -1,

        /// <summary>
        /// A catch-all status indicating an error occurred during the fetch/resolve conflict operation.
        /// Hopefully this should be a temporary condition (i.e. for server errors).  If no retries are allowed,
        /// the user should be notified of the error and encouraged to try again.
        /// </summary>
        InternalError = -2,

        /// <summary>
        /// The user has not authenticated.
        /// </summary>
        AuthenticationError = -3,

        /// <summary>
        /// Attempted to access save game data which is too large.
        /// </summary>
        BadInputError = -4,
    }
}
