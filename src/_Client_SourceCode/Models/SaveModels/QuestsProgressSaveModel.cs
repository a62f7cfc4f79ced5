/*
 * Holds one quest's id, completion flag and per-step completion flags, and converts them to and
 * from JSON under the field names QuestId, IsCompleted and CompletedSteps.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models.SaveModels
{
    public class QuestsProgressSaveModel
    {
        public string QuestId;
        public bool IsCompleted;
        public List<bool> CompletedSteps;

        public QuestsProgressSaveModel()
        {

        }

        public QuestsProgressSaveModel(JSONObject jsonObject)
        {
            // IsCompleted and QuestId are read by indexer, so both fields must be present in the
            // JSON.
            IsCompleted = jsonObject["IsCompleted"].b;
            QuestId = jsonObject["QuestId"].str;
            CompletedSteps = MyJsonHelper.GetListBoolField(jsonObject, "CompletedSteps");
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject questJson = new JSONObject();
            questJson.AddField("QuestId", QuestId);
            questJson.AddField("IsCompleted", IsCompleted);
            JSONObject stepsJson = new JSONObject(JSONObject.Type.ARRAY);
            // CompletedSteps must not be null here; the parameterless constructor leaves it null,
            // so set it before serializing.
            foreach (bool step in CompletedSteps)
            {
                stepsJson.Add(step);
            }
            questJson.AddField("CompletedSteps", stepsJson);
            return questJson;
        }
    }
}
