using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.BaseBuildingModels
{
    /// <summary>
    /// Base building description: its names, the prefab it is built from and the resources it takes
    /// </summary>
    public class BaseBuildingTemplate : TemplateBase
    {
        public BaseBuildingTemplate(JSONObject json)
        {
            Names = MyJsonHelper.GetListStringField(json, "names");
            BuildingPrefab = MyJsonHelper.GetStringField(json, "building_prefab", string.Empty);
            ResourcesToBuild = MyJsonHelper.GetDictStringInt(json, "resources_to_build");
        }

        public List<string> Names { get; private set; }

        public string BuildingPrefab { get; private set; }

        public Dictionary<string, int> ResourcesToBuild { get; private set; }
    }
}
