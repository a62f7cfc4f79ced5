/*
 * Stores the progress of all quests as a list and converts it to and from a JSON array, one
 * element per quest, in list order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Models.SaveModels
{
    public class AllQuestsSaveModel
    {
        public List<QuestsProgressSaveModel> Quests;

        public AllQuestsSaveModel()
        {
            Quests = new List<QuestsProgressSaveModel>();
        }

        public AllQuestsSaveModel(JSONObject jsonObject)
        {
            Quests = new List<QuestsProgressSaveModel>();
            // Expects jsonObject to be an array; a null list would throw here.
            foreach (JSONObject questJsonObj in jsonObject.list)
            {
                Quests.Add(new QuestsProgressSaveModel(questJsonObj));
            }
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject jsonArray = new JSONObject(JSONObject.Type.ARRAY);
            for (int i = 0; i < Quests.Count; i++)
            {
                jsonArray.Add(Quests[i].GetSerializedJson());
            }
            return jsonArray;
        }
    }
}
