/*
 * Drives the Google Play Games saved-game client to pick, load, create and write cloud saves.
 * Loading goes from LoadSavedGame, which subscribes a callback to OnSaveLoaded, through the picker
 * to LoadGame. LoadGame opens the chosen slot, writes a starter bundle built from LastSaveString
 * if the slot has no description, then reads the bytes and raises OnSaveLoaded. Saving goes from
 * SaveGameWithSelection, which keeps the bundle and callback in fields, through the picker to
 * CommitSaveToCloud. All paths share the static _saveBundleMetadata, which each successful open or
 * commit replaces and which decides the file later saves write to.
 */
using System;
using Controllers.Save;
using GooglePlayGames;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace Controllers
{
    public class GooglePlaySavedGamesController
    {
        /// <summary>
        /// Raised after the caller's callback, and only when the player picks a slot; cancel and
        /// errors do not raise it.
        /// </summary>
        public static Action OnSaveGameSelected;
        public static Action<SaveDataBundle> OnSaveLoaded;

        /// <summary>
        /// Read only when CreateNewSave fills an empty slot, where it is wrapped in a new
        /// SaveDataBundle.
        /// </summary>
        public static string LastSaveString;
        private static SaveDataBundle _currentSaveBundle;
        /// <summary>
        /// Last opened or committed file; CommitSaveToCloud reuses its Filename, so once this holds
        /// a named file, saves go there instead of to "undefined".
        /// </summary>
        private static ISavedGameMetadata _saveBundleMetadata;
        private GameManager _gameManager;
        /// <summary>
        /// Holds the save result callback across the asynchronous slot picker, from
        /// SaveGameWithSelection until SlotToSaveGameSelected calls SaveGame.
        /// </summary>
        private Action<bool> _onGameSavedAction;
        private bool _needToSaveGame;

        /// <summary>
        /// Must run before any save, because CommitSaveToCloud dereferences this GameManager inside
        /// its open callback.
        /// </summary>
        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
        }

        public SaveDataBundle CurrentSave
        {
            get { return _currentSaveBundle; }
            set { _currentSaveBundle = value; }
        }

        /// <summary>
        /// Opens the platform picker, titled with the user's name and showing up to six slots. Any
        /// status other than a selected slot returns early, so on cancel neither the callback nor
        /// OnSaveGameSelected runs.
        /// </summary>
        public void ShowSaveSystemUI(ILocalUser user, Action<SelectUIStatus, ISavedGameMetadata> callback,
            bool allowCreateNew = true, bool allowDelete = true)
        {
            uint maxNumToDisplay = 6;
            var savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            // With no client, the error is only logged and no callback fires.
            if (savedGameClient != null)
            {
                savedGameClient.ShowSelectSavedGameUI(user.userName + "'s saves", maxNumToDisplay,
                    allowCreateNew, allowDelete, (status, saveGame) =>
                    {
                        if (status != SelectUIStatus.SavedGameSelected)
                            return;
                        if (callback != null)
                            callback(status, saveGame);
                        if (OnSaveGameSelected != null && status == SelectUIStatus.SavedGameSelected)
                            OnSaveGameSelected();
                    });
            }
            else
                Debug.LogError("Save Game client is null...");
        }

        /// <summary>
        /// Commits a first save into an opened slot. Play time is the slot's time plus whole
        /// seconds since app start, for example 120 s plus 45.7 s gives 165 s. The timestamped
        /// description makes the slot non-empty for later load checks. The callback runs only on
        /// success; failures are just logged.
        /// </summary>
        private static void CreateNewSave(ISavedGameMetadata save, Action<ISavedGameMetadata> saveCreatedCallback)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;

            SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
            builder = builder
                .WithUpdatedPlayedTime(save.TotalTimePlayed.Add(new TimeSpan(0, 0, (int)Time.realtimeSinceStartup)))
                .WithUpdatedDescription("Saved at " + DateTime.Now);
            SavedGameMetadataUpdate updatedMetadata = builder.Build();
            SaveDataBundle bundle = new SaveDataBundle(LastSaveString);
            savedGameClient.CommitUpdate(save, updatedMetadata, SaveDataBundle.ToByteArray(bundle),
                (status, game) =>
                {
                    if (status == SavedGameRequestStatus.Success)
                    {
                        _saveBundleMetadata = game;
                        if (saveCreatedCallback != null)
                            saveCreatedCallback(game);
                    }
                    Debug.Log("Creating new save finished with status :" + status);
                });
        }

        /// <summary>
        /// A null slot returns with no callback, and an already-open slot is passed straight
        /// through. Otherwise the slot is opened by its filename, keeping the longest playtime on
        /// conflict. An empty filename becomes "Save" plus a random seven-digit number. The
        /// callback runs only when the open succeeds.
        /// </summary>
        private static void OpenSavedGame(ISavedGameMetadata savedGame, Action<ISavedGameMetadata> callback)
        {
            if (savedGame == null)
                return;
            if (!savedGame.IsOpen)
            {
                ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                savedGameClient.OpenWithAutomaticConflictResolution(
                    (savedGame.Filename != string.Empty) ? savedGame.Filename : "Save" + UnityEngine.Random.Range(1000000, 9999999),
                    DataSource.ReadCacheOrNetwork,
                    ConflictResolutionStrategy.UseLongestPlaytime,
                    (reqStatus, openedGame) =>
                    {
                        if (reqStatus == SavedGameRequestStatus.Success)
                        {
                            _saveBundleMetadata = openedGame;
                            if (callback != null)
                                callback(_saveBundleMetadata);
                        }
                    });
            }
            else
            {
                if (callback != null)
                    callback(savedGame);
            }
        }

        /// <summary>
        /// The callback is added to OnSaveLoaded rather than replacing it, and the picker disallows
        /// create and delete. Callbacks added by repeated calls before a read succeeds all fire
        /// together on that read.
        /// </summary>
        public void LoadSavedGame(ILocalUser user, Action<SaveDataBundle> onSaveLoadedCallback)
        {
            if (onSaveLoadedCallback != null)
            {
                OnSaveLoaded += onSaveLoadedCallback;
            }
            ShowSaveSystemUI(user, LoadGame, false, false);
        }

        private static void LoadGame(SelectUIStatus status, ISavedGameMetadata game)
        {
            if (status == SelectUIStatus.SavedGameSelected)
            {
                OpenSavedGame(game,
                    openedGame =>
                    {
                        // An empty description marks a slot never written. A starter save is
                        // committed first, then LoadGame re-enters with the committed metadata so
                        // the read branch can run.
                        if (game.Description == null || game.Description == string.Empty)
                        {
                            CreateNewSave(openedGame, newlySavedGame =>
                            {
                                LoadGame(SelectUIStatus.SavedGameSelected, newlySavedGame);
                            });
                        }
                        else
                        {
                            Debug.Log("Loading save from: " + openedGame.Filename + "\n" + openedGame.Description + "\nOpened = " + openedGame.IsOpen);
                            _saveBundleMetadata = openedGame;
                            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
                            savedGameClient.ReadBinaryData(openedGame, (reqStatus, data) =>
                            {
                                Debug.Log("Reading save finished with status: " + reqStatus);
                                if (reqStatus == SavedGameRequestStatus.Success)
                                {
                                    // After a successful read, the deserialized bundle becomes the
                                    // current save. OnSaveLoaded is then invoked and cleared, so
                                    // each subscriber is notified once.
                                    var saveData = SaveDataBundle.FromByteArray(data);
                                    _currentSaveBundle = saveData;
                                    if (OnSaveLoaded != null)
                                    {
                                        OnSaveLoaded(saveData);
                                        OnSaveLoaded = null;
                                    }
                                }
                            });
                        }
                    });
            }
        }

        /// <summary>
        /// The picker allows creating and deleting slots here. The bundle and callback are kept so
        /// the selection handler can write them after the player chooses.
        /// </summary>
        public void SaveGameWithSelection(SaveDataBundle file, Action<bool> callback)
        {
            CurrentSave = file;
            _needToSaveGame = true;
            _onGameSavedAction = callback;
            ShowSaveSystemUI(PlayGamesPlatform.Instance.localUser, SlotToSaveGameSelected);
        }

        private void SlotToSaveGameSelected(SelectUIStatus status, ISavedGameMetadata game)
        {
            if (status == SelectUIStatus.SavedGameSelected)
            {
                OpenSavedGame(game,
                    openedGame =>
                    {
                        // An empty slot first gets a starter commit from LastSaveString and is
                        // then overwritten with CurrentSave. SaveGame does not take the chosen
                        // slot; it relies on _saveBundleMetadata, which the open and create steps
                        // just set.
                        if (game.Description == null || game.Description == string.Empty)
                        {
                            CreateNewSave(openedGame, newlySavedGame =>
                            {
                                SaveGame(CurrentSave, _onGameSavedAction);
                            });
                        }
                        else
                        {
                            SaveGame(CurrentSave, _onGameSavedAction);
                        }
                    });
            }
        }

        /// <summary>
        /// The "undefined" name is used only when no metadata with a non-empty filename is known
        /// yet.
        /// </summary>
        public void SaveGame(SaveDataBundle file, Action<bool> callback)
        {
            CommitSaveToCloud(file, "undefined", callback, _gameManager);
        }

        private static void CommitSaveToCloud(SaveDataBundle file, string fileName, Action<bool> callback, GameManager gameManager)
        {
            ISavedGameClient savedGameClient = PlayGamesPlatform.Instance.SavedGame;
            // Reopens the target file before every commit, keeping the longest playtime on
            // conflict. A failed open reports false to the callback.
            savedGameClient.OpenWithAutomaticConflictResolution(
                (_saveBundleMetadata != null && _saveBundleMetadata.Filename != string.Empty) ? _saveBundleMetadata.Filename : fileName,
                DataSource.ReadCacheOrNetwork,
                ConflictResolutionStrategy.UseLongestPlaytime,
                (reqStatus, openedGame) =>
                {
                    if (reqStatus == SavedGameRequestStatus.Success)
                    {
                        _saveBundleMetadata = openedGame;
                        SavedGameMetadataUpdate.Builder builder = new SavedGameMetadataUpdate.Builder();
                        var player = gameManager.
                            DataManager.
                            MainGameLogic.
                            LevelManager.
                            Player.GlobalPlayer;

                        // Seconds since StartGameTime are added to TotalSecondsPlayed, for example
                        // 300 + 90 = 390, and that sum is added to the slot's recorded time.
                        int elapsedTime = (int)(DateTime.Now.Subtract(player.PlayerStatsController.StartGameTime).TotalSeconds);
                        int playedTime = player.PlayerStatsController.TotalSecondsPlayed + elapsedTime;
                        // Resetting here means the next save counts only time after this point;
                        // the reset happens even if the commit below then fails.
                        player.PlayerStatsController.StartGameTime = DateTime.Now;

                        builder = builder
                            .WithUpdatedPlayedTime(_saveBundleMetadata.TotalTimePlayed.Add(TimeSpan.FromSeconds((double)playedTime)))
                            .WithUpdatedDescription("Saved game at " + DateTime.Now);
                        SavedGameMetadataUpdate updatedMetadata = builder.Build();

                        // On success the returned metadata and the bundle become current. The
                        // callback gets true only when the commit status is Success.
                        savedGameClient.CommitUpdate(_saveBundleMetadata, updatedMetadata, SaveDataBundle.ToByteArray(file), (status, game) =>
                        {
                            if (status == SavedGameRequestStatus.Success)
                            {
                                _saveBundleMetadata = game;
                                _currentSaveBundle = file;
                            }
                            if (callback != null)
                                callback(status == SavedGameRequestStatus.Success);
                        });
                    }
                    else if (callback != null)
                        callback(false);
                });
        }
    }
}
