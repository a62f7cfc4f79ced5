/*
 * Base for items placed in the world: the constructor runs ItemBase's constructor, then marks the
 * item selectable and adds a template prefab name.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemGroundPlaced : ItemBase
    {
        public string TemplatePrefab;

        public ItemGroundPlaced() : base()
        {
            IsSelectable = true;
        }
    }
}
