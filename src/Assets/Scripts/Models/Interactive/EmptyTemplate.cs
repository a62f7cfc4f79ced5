/*
 * Adds nothing to TemplateBase. It can be passed wherever a template carries no data.
 */
namespace Assets.Scripts.Models.Interactive
{
    public class EmptyTemplate : TemplateBase
    {
    }
}
