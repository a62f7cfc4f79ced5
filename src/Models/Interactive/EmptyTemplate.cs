/*
 * Declares a TemplateBase subtype that adds no members of its own.
 */
namespace Models.Interactive
{
    public class EmptyTemplate : TemplateBase
    {
        
    }
}
