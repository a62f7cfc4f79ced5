/*
 * Abstract base with a protected empty constructor, extended by VehicleTemplate.
 */
namespace Models
{
    public abstract class TemplateBase
    {
        protected TemplateBase()
        {

        }
    }
}
