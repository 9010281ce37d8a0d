using System;
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.SavedGame
{

    /// <summary>
    /// The interface to the saved games service.
    /// </summary>
    /// <remarks>
    /// Defines an API to store and retrieve game state for the currently logged
    /// in player.
    /// <para />
    /// Saved games expose the ability to store and retrieve game data. The game
    /// data is treated as an opaque blob of data and can contain whatever the
    /// game wishes to store. Saved games also include metadata, such as the name
    /// of the saved game file and the last modified date. It also allows the
    /// user to specify an optional image (usually a screen shot of the game
    /// state) that is stored along with the saved game.
    /// </remarks>
    public interface ISavedGameClient
    {

        /// <summary>
        /// Opens a saved game with the specified name.
        /// </summary>
        /// <remarks>
        /// Note that this method will take effect immediately and use the specified
        /// policy to resolve any conflicts that occur.</remarks>
        /// <param name="filename">The name of the saved game to create or open.</param>
        /// <param name="source">Specifies whether to load the game from cache or network.</param>
        /// <param name="resolutionStrategy">
        /// The conflict resolution strategy to use if a conflict
        /// is encountered.
        /// </param>
        /// <param name="callback">Callback to invoke when complete.</param>
        void OpenWithAutomaticConflictResolution(
            string filename,
            DataSource source,
            ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Opens a saved game using manual conflict resolution.
        /// </summary>
        /// <remarks>
        ///  Note that no interaction with the player is implied, and will need to be provided
        /// by the conflictCallback.
        /// </remarks>
        /// <param name="filename">The name of the saved game to create or open.</param>
        /// <param name="source">Specifies whether to load the game from cache or network.</param>
        /// <param name="prefetchDataOnConflict">
        /// If true will always pre-load data for
        /// a saved game. This is necessary if you want the saved game data to be in any conflict
        /// callback from manual conflict resolution.
        /// </param>
        /// <param name="conflictCallback">Callback for dealing with conflicts.</param>
        /// <param name="completedCallback">Callback to invoke when complete.</param>
        void OpenWithManualConflictResolution(
            string filename,
            DataSource source,
            bool prefetchDataOnConflict,
            ConflictCallback conflictCallback,
            Action<SavedGameRequestStatus, ISavedGameMetadata> completedCallback);

        /// <summary>
        /// Reads the binary data associated with the metadata.
        /// </summary>
        /// <param name="metadata">The saved game to read the data from.</param>
        /// <param name="completedCallback">Callback to invoke when complete.</param>
        void ReadBinaryData(
            ISavedGameMetadata metadata,
            Action<SavedGameRequestStatus, byte[]> completedCallback);

        /// <summary>
        /// Displays a custom UI to select saved games.
        /// </summary>
        /// <param name="uiTitle">Title of the UI. If any empty or null string is entered, a default title will be used.</param>
        /// <param name="maxDisplayedSavedGames">Number of items shown in the UI is limited to the value of this parameter.</param>
        /// <param name="showCreateSaveUI">Whether to enable new game button.</param>
        /// <param name="showDeleteSaveUI">Whether to enable delete snapshots button.</param>
        /// <param name="callback">Callback to invoke on completion.</param>
        void ShowSelectSavedGameUI(
            string uiTitle,
            uint maxDisplayedSavedGames,
            bool showCreateSaveUI, bool showDeleteSaveUI,
            Action<SelectUIStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Commits any changes to the metadata and binary data associated with this
        /// snapshot to the saved games service.
        /// </summary>
        /// <param name="metadata">The saved game to commit.</param>
        /// <param name="updateForMetadata">Containing changes to the metadata
        /// (description, played time, etc.). If no changes were made, pass null.</param>
        /// <param name="updatedBinaryData">Representing the payload of the saved game.</param>
        /// <param name="callback">Callback to invoke on completion.</param>
        void CommitUpdate(
            ISavedGameMetadata metadata,
            SavedGameMetadataUpdate updateForMetadata,
            byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        /// <summary>
        /// Fetches all of the saved games for the currently logged in user.
        /// </summary>
        /// <param name="source">Specifies whether to load the game from cache or network.</param>
        /// <param name="callback">Callback to invoke on completion.</param>
        void FetchAllSavedGames(
            DataSource source,
            Action<SavedGameRequestStatus, List<ISavedGameMetadata>> callback);


        /// <summary>
        /// Deletes the specified saved game.
        /// </summary>
        /// <remarks>
        /// This method will immediately delete the specified saved game.  Note that
        /// this will not handle the case where the saved game is not currently
        /// available to delete (failure to connect to the server), or was changed on
        /// the server between the metadata descriptor being fetched locally and
        /// calling this method.  In that case this call will cache a pending delete
        /// operation that will be executed the next time the data is available.
        /// </remarks>
        /// <param name="metadata">Metadata for saved game to delete.</param>
        void Delete(ISavedGameMetadata metadata);
    }
}
