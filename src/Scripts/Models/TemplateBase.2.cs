namespace Assets.Scripts.Models
{
    /// <summary>
    /// Base class of templates in game.
    /// </summary>
    public abstract class TemplateBase
    {
    }
}
