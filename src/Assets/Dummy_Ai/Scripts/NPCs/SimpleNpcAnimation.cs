namespace Ai.SimpleNPC
{
    /// <summary>
    /// Animator states of a simple NPC; each one has a trigger of the same name.
    /// </summary>
    public enum SimpleNpcAnimation
    {
        Idle,
        Walk,
        Run,
        MeleeAttack,
        NoWeaponAttack,
        RifleAttack,
        Death,
        Jump,
        StandUp
    }
}
