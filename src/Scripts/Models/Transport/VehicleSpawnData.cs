/*
 * Describes one vehicle spawn: a tag, a template and default init data looked up by name in
 * ModelsManager.ModelsData, and a target scene name and position.
 */
using Controllers.MainManagers;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.Transport
{
    public class VehicleSpawnData
    {
        public string SpawnTag;
        public VehicleTemplate VehicleTemplate;
        public TransportDefaultInitData DefaultInitData;
        public string SceneName;
        public Vector3 Position;

        public VehicleSpawnData(string spawnTag, JSONObject jsonData)
        {
            SpawnTag = spawnTag;
            string transportName = MyJsonHelper.GetStringField(jsonData, "template", string.Empty);
            // Both lookups index tables in ModelsData, so the transport and default init tables
            // must already be filled before this constructor runs.
            VehicleTemplate = ModelsManager.ModelsData.Transports[transportName];
            string defaultInitDataName = MyJsonHelper.GetStringField(jsonData, "default_init_data", string.Empty);
            DefaultInitData = ModelsManager.ModelsData.TransportDefaultInits[defaultInitDataName];
            SceneName = MyJsonHelper.GetStringField(jsonData, "scene_name", string.Empty);
            Position = MyJsonHelper.GetVector3Field(jsonData, "position");
        }
    }
}
