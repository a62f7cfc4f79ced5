/*
 * Base for items held in hand: it forwards an optional JSON object, null by default, to ItemBase,
 * then marks the item selectable.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.Items
{
    public class ItemHandy : ItemBase
    {
        public string InHandPrefab;
        public float SelfdestroyPoints = 0f;

        public ItemHandy (JSONObject jsonObj = null) : base(jsonObj)
        {
            IsSelectable = true;
        }
    }
}
