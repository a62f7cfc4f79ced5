namespace Models.PlayerItems
{
    // The hands animations that the hands controllers map to animation names.
    public enum HandsAnimationType
    {
        None,
        Idle,
        Normal,
        Show,
        Run,
        Aim,
        Attack,
        AttackShotgun,
        AttackSniper,
        AttackRg,
        AttackRg6,
        AttackRPG,
        Reload,
        ReloadGrunade,
        Custom
    }
}
