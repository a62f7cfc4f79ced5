// Stand-in for Google Play Games plugin (third-party Unity asset, namespace GooglePlayGames.BasicApi.SavedGame):
// cloud saved games. Nobody is signed in, so there is no saved game in the cloud: the selection UI never opens
// and every request answers its callback with AuthenticationError and no game or data.
using System;

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum SelectUIStatus
    {
        SavedGameSelected,
        AuthenticationError
    }

    /// <summary>
    /// Only these two values exist here, while the plugin's enum also has failure statuses such as
    /// a timeout or an internal error.
    /// </summary>
    public enum SavedGameRequestStatus
    {
        Success,
        AuthenticationError
    }

    public enum DataSource
    {
        ReadCacheOrNetwork
    }

    /// <summary>
    /// Only UseLongestPlaytime exists here; the plugin also offers other strategies, such as
    /// keeping the most recently saved copy.
    /// </summary>
    public enum ConflictResolutionStrategy
    {
        UseLongestPlaytime
    }

    public interface ISavedGameMetadata
    {
        bool IsOpen { get; }

        string Filename { get; }

        string Description { get; }

        TimeSpan TotalTimePlayed { get; }
    }

    /// <summary>
    /// The values are stored but cannot be read back, unlike the plugin's class, which exposes
    /// them.
    /// </summary>
    public class SavedGameMetadataUpdate
    {
        private readonly string _description;
        private readonly TimeSpan? _playedTime;

        private SavedGameMetadataUpdate(string description, TimeSpan? playedTime)
        {
            _description = description;
            _playedTime = playedTime;
        }

        public class Builder
        {
            private string _description;
            private TimeSpan? _playedTime;

            public Builder WithUpdatedDescription(string description)
            {
                _description = description;
                return this;
            }

            public Builder WithUpdatedPlayedTime(TimeSpan playedTime)
            {
                _playedTime = playedTime;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return new SavedGameMetadataUpdate(_description, _playedTime);
            }
        }
    }

    public interface ISavedGameClient
    {
        void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI,
            bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback);

        void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    // not signed in: every request fails with AuthenticationError
    internal class SavedGameClient : ISavedGameClient
    {
        public void ShowSelectSavedGameUI(string uiTitle, uint maxDisplayedSavedGames, bool showCreateSaveUI,
            bool showDeleteSaveUI, Action<SelectUIStatus, ISavedGameMetadata> callback)
        {
            callback(SelectUIStatus.AuthenticationError, null);
        }

        public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
            ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            callback(SavedGameRequestStatus.AuthenticationError, null);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            completedCallback(SavedGameRequestStatus.AuthenticationError, null);
        }

        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            callback(SavedGameRequestStatus.AuthenticationError, null);
        }
    }
}
