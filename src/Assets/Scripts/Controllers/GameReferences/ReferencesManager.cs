/*
 * Holds the game's reference data as raw text keyed by a reference name, filled either from
 * TextAssets under Resources/References or from a zip in the persistent data folder. Initialize
 * must run first: it builds the enum-to-name table that the development loader iterates and that
 * GetReference uses for lookups, and it sets the zip path. The development loader overwrites
 * entries one key at a time, while the zip loader swaps in a whole new dictionary. GetReference
 * reads whatever was loaded last.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Ionic.Zip;
using UnityEngine;

namespace Controllers.MainManagers.GameReferences
{
    public class ReferencesManager
    {
        private GameManager _gameManager;
        /// <summary>
        /// Starts true and nothing here changes it, so LoadReferencesDevMode loads from Resources
        /// whatever argument it is given.
        /// </summary>
        private bool _developmentMode = true;

        public int BuildVersion = 5;
        /// <summary>
        /// Maps a reference name such as "Quests" to its raw text; keys come from ReferenceName
        /// values in development mode or from zip entry names in local mode.
        /// </summary>
        public Dictionary<string, string> References = new Dictionary<string, string>();

        /// <summary>
        /// Translates each ReferencesNames value into both the Resources asset name and the
        /// References key; only Initialize fills it, and Add throws on a duplicate key, so
        /// Initialize must run once.
        /// </summary>
        public readonly Dictionary<ReferencesNames, string> ReferenceName = new Dictionary<ReferencesNames, string>();

        /// <summary>
        /// Has effect only if set before Initialize, because only then is the SaveGameTest name
        /// registered.
        /// </summary>
        public bool _savedGameDebug;
        public bool HaveSavedGameForDebug { get { return _savedGameDebug; } }
        public string LocalRefsPath { get; set; }
        public int RemoteRefVersion;

        public void Initialize(GameManager gameManager)
        {
            _gameManager = gameManager;
            ReferenceName.Add(ReferencesNames.Quests, "Quests");
            ReferenceName.Add(ReferencesNames.Paths, "Paths");
            ReferenceName.Add(ReferencesNames.MoneyShop, "MoneyShop");
            ReferenceName.Add(ReferencesNames.Items, "Items");
            ReferenceName.Add(ReferencesNames.PlayerInitialData, "PlayerInitialData");
            ReferenceName.Add(ReferencesNames.TestConfiguration, "TestConfiguration");
            ReferenceName.Add(ReferencesNames.ProducerTemplates, "ProducerTemplates");
            ReferenceName.Add(ReferencesNames.PlantsData, "PlantsData");
            ReferenceName.Add(ReferencesNames.GameSettingsPresets, "GameSettingsPresets");
            ReferenceName.Add(ReferencesNames.GameWorldTimeData, "WorldTimeData");
            ReferenceName.Add(ReferencesNames.DailyBonus, "DailyBonus");
            ReferenceName.Add(ReferencesNames.Animals, "Animals");
            ReferenceName.Add(ReferencesNames.Recipes, "Recipes");
            ReferenceName.Add(ReferencesNames.BaseBuildings, "BaseBuildings");
            ReferenceName.Add(ReferencesNames.SocialData, "SocialData");
            ReferenceName.Add(ReferencesNames.ScenesData, "ScenesData");
            ReferenceName.Add(ReferencesNames.TransportData, "TransportData");
            ReferenceName.Add(ReferencesNames.ItemStorageTypes, "ItemStorageTypes");
            ReferenceName.Add(ReferencesNames.ConstructionLinksData, "ConstructionLinksData");
            ReferenceName.Add(ReferencesNames.SlotRequirements, "SlotRequirements");
            ReferenceName.Add(ReferencesNames.PlayerCustomPanelData, "PlayerCustomPanelData");
            ReferenceName.Add(ReferencesNames.PetsData, "PetsData");
            ReferenceName.Add(ReferencesNames.GameColorSchemes, "GameColorSchemes");
            ReferenceName.Add(ReferencesNames.PlayerStats, "PlayerStats");
            ReferenceName.Add(ReferencesNames.PrePlacedBuildings, "PrePlacedBuildings");
            ReferenceName.Add(ReferencesNames.StartGameConfiguration, "StartGameConfiguration");
            ReferenceName.Add(ReferencesNames.SpritesData, "SpritesData");
            
            if (_savedGameDebug)
                ReferenceName.Add(ReferencesNames.SaveGameTest, "SaveGameTest");

            // LocalRefsPath stays null until this line runs, unless it is assigned from outside.
            LocalRefsPath = Application.persistentDataPath + "/refs.zip";
        }

        /// <summary>
        /// Returns true when it loaded from Resources. Returns false when neither the field nor
        /// forceDevelopmentMode asks for that, leaving References untouched so the caller can load
        /// another way.
        /// </summary>
        public bool LoadReferencesDevMode(bool forceDevelopmentMode = false)
        {
            if (_developmentMode || forceDevelopmentMode)
            {
                LoadReferencesDevelopmentMode();
                return true;
            }
            
            return false;
        }
        
        public void LoadLocalReferences()
        {
            // When the zip is missing, the error is only logged and References keeps its previous
            // contents.
            if (File.Exists(LocalRefsPath))
            {
                Debug.Log("local references FOUND - load refs from local zip in  " + LocalRefsPath);
                
                // Entries are gathered into a new dictionary and swapped in only after every entry
                // is read, so an exception partway through leaves the old References in place.
                var refsTemp = new Dictionary<string, string>();
                using (var fs = File.OpenRead(LocalRefsPath))
                {
                    using (var zip = ZipFile.Read(fs))
                    {
                        foreach (var e in zip)
                        {
                            var entryStream = new MemoryStream();
                            // Each entry is decompressed whole into memory using the archive
                            // password, then decoded as UTF-8.
                            e.ExtractWithPassword(entryStream, "1234");

                            // The key is the file name up to its first dot, so "Quests.json"
                            // becomes "Quests" and matches a ReferenceName value; two entries with
                            // the same prefix make Add throw.
                            refsTemp.Add(e.FileName.Split('.')[0], Encoding.UTF8.GetString(entryStream.ToArray()));
                        }
                    }
                }

                References = refsTemp;
            }
            else
                Debug.LogError("When try load - local refs not found. File not exist: " + LocalRefsPath);
        }
        
        private void LoadReferencesDevelopmentMode()
        {
            Debug.Log("Load references in DEV_MODE");
            // Uses the indexer, so a repeated load overwrites earlier text; every registered name
            // needs a TextAsset under Resources/References.
            foreach (var reference in ReferenceName.Values)
            {
                References[reference] = Resources.Load<TextAsset>("References/" + reference).text;
            }
        }

        public string GetReference(ReferencesNames name)
        {
            // This lookup sits outside the try, so a value never registered in Initialize (for
            // example SaveGameTest with the debug flag off) throws KeyNotFoundException to the
            // caller.
            var fileName = ReferenceName[name];
            try
            {
                return References[fileName];
            }
            catch (KeyNotFoundException)
            {
                // A registered name whose text was never loaded gives a logged message and null,
                // so callers must handle null.
                Debug.Log("Справочник не найден");
                return null;
            }
        }
    }
}
