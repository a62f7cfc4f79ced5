namespace Controllers.World.Base
{
    // What a hit object is made of: chooses the hit sound and the hit effect.
    public enum MaterialType
    {
        None,
        Wood,
        Stone,
        Meat
    }
}
