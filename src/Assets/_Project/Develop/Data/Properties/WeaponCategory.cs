/*
 * Weapon classes, from pistols to grenade launchers. None is the default.
 */
namespace Models.Items
{
    public enum WeaponCategory
    {
        None,
        Pistol,
        Rifle,
        RocketLauncher,
        SniperRifle,
        Shotgun,
        GrenadeLauncher
    }
}
