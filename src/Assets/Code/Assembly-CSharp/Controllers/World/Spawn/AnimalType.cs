/*
 * Enumerates animal kinds; None is the zero value and default.
 */
namespace Controllers.World.Spawn
{
    public enum AnimalType
    {
        None,
        Bear,
        Boar,
        Deer,
        Rabbit,
        Wolf,
        Fox
    }
}
