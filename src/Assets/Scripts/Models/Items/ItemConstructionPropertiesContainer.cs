/*
 * Groups an item's construction property sets, building the plan, detail and custom groups from
 * the same item JSON object. ItemBase creates one as its Construction property for every item read
 * from JSON.
 */
using Controllers.World.Base;
using Tools.WorkWithFiles;

namespace Models.Items
{
    public class ItemConstructionPropertiesContainer
    {
        public ItemPropertiesConstructionPlan ConstructionPlanProperties { get; private set; }
        public ItemPropertiesConstructionDetail ConstructionDetailProperties { get; private set; }
        public ItemPropertiesConstructionCustom ConstructionCustomProperties { get; private set; }

        public ItemConstructionPropertiesContainer(JSONObject itemJson)
        {
            ConstructionPlanProperties = new ItemPropertiesConstructionPlan(itemJson);

            ConstructionDetailProperties = new ItemPropertiesConstructionDetail(itemJson);

            ConstructionCustomProperties = new ItemPropertiesConstructionCustom(itemJson);
        }
    }
}
