namespace GooglePlayGames.BasicApi.SavedGame
{
    /// <summary>
    /// An interface for a callback that is used to handle conflicts when you use
    /// manual conflict resolution.
    /// </summary>
    /// <remarks>
    /// This is a callback you provide to the implementation, and the implementation
    /// will call this when a conflict arises that you need to resolve manually.  In order
    /// to resolve the conflict, you can make any number of calls to <c>ChooseMetadata</c> or
    /// <c>ResolveConflict</c> to control the automatic resolution of the conflict. Once
    /// you call one of these methods, the asynchronous process to resolve the conflict will
    /// continue and when it completes (or an error is encountered) the callback you
    /// specify with <c>OpenWithManualConflictResolution</c> will be called.
    /// </remarks>
    public delegate void ConflictCallback(
          IConflictResolver resolver,
          ISavedGameMetadata original,
          byte[] originalData,
          ISavedGameMetadata unmerged,
          byte[] unmergedData);

    /// <summary>
    /// Provides the ability to resolve a conflict, either by choosing
    /// one of the conflicting <c>ISavedGameMetadata</c> items or by specifying a new
    /// set of metadata to use for the conflict resolution.
    /// </summary>
    public interface IConflictResolver
    {
        /// <summary>
        /// Instructs the implementation to pick one of the metadata
        /// items for the conflicted saved game.
        /// </summary>
        /// <remarks>
        /// The implementation will assume that all of the data and <c>SavedGameMetadataUpdate</c>
        /// parameters that were given to the completion callback still apply to the
        /// resolution of the conflict.
        /// </remarks>
        /// <param name="chosenMetadata">The metadata to use when resolving the conflict.</param>
        void ChooseMetadata(ISavedGameMetadata chosenMetadata);

        /// <summary>
        /// Instructs the implementation to resolve the conflict based
        /// on the specified metadata and data.
        /// </summary>
        /// <remarks>
        /// In this case, the metadata and data paramters would be new data,
        /// not necessarily the ones passed in to the callback.
        /// </remarks>
        /// <param name="chosenMetadata">Saved game metadata to use to resolve the conflict.</param>
        /// <param name="metadataUpdate">Updates to the metadata to use when resolving the conflict.</param>
        /// <param name="updatedData">Updated data to use to resolve the conflict.</param>
        void ResolveConflict(ISavedGameMetadata chosenMetadata,
                             SavedGameMetadataUpdate metadataUpdate, byte[] updatedData);
    }
}
