namespace Ai.DecisionTreeBased
{
    /// <summary>
    /// What happened to an NPC that its reactions decision tree answers to.
    /// </summary>
    public enum AiStimulus
    {
        SeeTarget,
        GotHitWithMeleeWeapon,
        GotHitWithRifle
    }
}
