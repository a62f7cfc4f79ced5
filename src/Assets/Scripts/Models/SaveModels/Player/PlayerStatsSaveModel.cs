/*
 * Stores the player's health, hunger, thirst, energy and death flag as a flat JSON object with
 * lowercase keys, read and written symmetrically.
 */
using Assets.Scripts.Tools.WorkWithFiles;

namespace Assets.Scripts.Models.SaveModels.Player
{
    public class PlayerStatsSaveModel
    {
        public float Health;
        public float Hunger;
        public float Thirst;
        public float Energy;
        public bool IsDead;

        /// <summary>
        /// Leaves every stat at zero and IsDead false until assigned.
        /// </summary>
        public PlayerStatsSaveModel()
        {
        }

        public PlayerStatsSaveModel(JSONObject jsonObject)
        {
            // A null input is swapped for an empty object, so the field reads below run on an
            // object instead of dereferencing null.
            if (jsonObject == null) jsonObject = new JSONObject();
            Health = jsonObject.GetFloatField("health");
            Hunger = jsonObject.GetFloatField("hunger");
            Thirst = jsonObject.GetFloatField("thirst");
            Energy = jsonObject.GetFloatField("energy");
            IsDead = jsonObject.GetBoolField("is_dead");
        }

        public JSONObject GetSerializedJson()
        {
            JSONObject serializedJson = new JSONObject();
            serializedJson.AddField("health", Health);
            serializedJson.AddField("hunger", Hunger);
            serializedJson.AddField("thirst", Thirst);
            serializedJson.AddField("energy", Energy);
            serializedJson.AddField("is_dead", IsDead);
            return serializedJson;

        }
    }
}
