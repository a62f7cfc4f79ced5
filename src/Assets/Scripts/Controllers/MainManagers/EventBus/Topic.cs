/*
 * Event bus topics; each subscription and each publish names exactly one of them.
 */
namespace Controllers.MainManagers.EventBus
{
    public enum Topic
    {
        OnResourceMining,
        CraftFinished,
        KilledByPlayer,
        PlayerLevelUpdate,
        PlayerExperienceUpdate,
        RatingUpdate,
        ItemHolderSelected,
        EnvironmentChanged,
        ConstructionRestoreFinished
    }
}
