namespace GooglePlayGames.BasicApi.Nearby
{
    /// <summary>
    /// Status for initialization of Nearby Connections API.
    /// </summary>
    public enum InitializationStatus
    {
        /// <summary>
        /// Successfully initialized the required Google Play services.
        /// </summary>
        Success,

        /// <summary>
        /// Google Play services need updating.
        /// Prompting the user to update would be a good idea!
        /// </summary>
        VersionUpdateRequired,

        /// <summary>
        /// Something went wrong while trying to initialize
        /// some Google Play services. This is a good indicator
        /// that Nearby Connection will not work on this device.
        /// </summary>
        InternalError,
    }
}
