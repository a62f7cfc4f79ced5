namespace Controllers.World
{
    // The effect a resource producer shows: named in the prefab name "Vfx" + producer type + this value.
    public enum ResourceProducerVfx
    {
        Mine,
        Destroy
    }
}
