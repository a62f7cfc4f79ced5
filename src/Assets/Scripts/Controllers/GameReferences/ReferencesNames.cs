/*
 * Names of the reference data sets the game reads, passed to the references manager's
 * GetReference, as GiveawayManager does with DailyBonus for its daily bonus days. The global alias
 * lets every file refer to this namespace as GameReferences.
 */
global using GameReferences = Controllers.MainManagers.GameReferences;

namespace Controllers.MainManagers.GameReferences
{
    public enum ReferencesNames
    {
        Animals,
        BaseBuildings,
        ConstructionLinksData,
        DailyBonus,
        GameColorSchemes,
        GameSettingsPresets,
        GameWorldTimeData,
        ItemStorageTypes,
        Items,
        MoneyShop,
        Paths,
        PetsData,
        PlantsData,
        PlayerCustomPanelData,
        PlayerInitialData,
        PlayerStats,
        PrePlacedBuildings,
        ProducerTemplates,
        Quests,
        Recipes,
        SaveGameTest,
        ScenesData,
        SlotRequirements,
        SocialData,
        SpritesData,
        StartGameConfiguration,
        TestConfiguration,
        TransportData
    }
}
