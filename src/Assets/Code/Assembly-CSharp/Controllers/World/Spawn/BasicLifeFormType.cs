namespace Controllers.World.Spawn
{
    public enum BasicLifeFormType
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
