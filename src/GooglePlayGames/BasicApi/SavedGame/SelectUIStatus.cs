namespace GooglePlayGames.BasicApi.SavedGame
{

    /// <summary>
    /// Status for the request to the saved games UI. Note that in the
    /// case that a valid saved game snapshot cannot be generated a non-success
    /// status will be returned.
    /// </summary>
    public enum SelectUIStatus
    {
        /// <summary>
        /// Request was successful.
        /// </summary>
        SavedGameSelected = 1,

        /// <summary>
        /// The user closed the UI (whether by hitting the back button or cancel)
        /// </summary>
        UserClosedUI = 2,

        /// <summary>
        /// A catch-all status indicating an error occurred while showing the UI.
        /// Hopefully this should be a temporary condition (i.e. for server errors).
        /// If no retries are allowed,
        /// the user should be notified of the error and encouraged to try again.
        /// </summary>
        InternalError = -1,

        /// <summary>
        /// If this status is returned, the client will continue to try and connect
        /// to the server in the background.
        /// </summary>
        TimeoutError = -2,

        /// <summary>
        /// The user has not authenticated.
        /// </summary>
        AuthenticationError = -3,

        /// <summary>
        /// The request for the UI had a bad value for one of the parameters.
        /// </summary>
        BadInputError = -4,
    }
}
