/*
 * Reads a transport's starting state from JSON: a paint color, a body condition and five item
 * holders, each built from its own sub-object.
 */
using Assets.Scripts.Models.SaveModels;
using Assets.Scripts.Tools.WorkWithFiles;
using UnityEngine;

namespace Assets.Scripts.Models.Transport
{
    public class TransportDefaultInitData
    {
        public Color PaintColor;
        public float BodyCondition;
        public ItemHolderSaveModel GasTankContainerItemHolderSaveModel;
        public ItemHolderSaveModel EngineOilItemHolderSaveModel;
        public ItemHolderSaveModel EngineBeltsItemHolderSaveModel;
        public ItemHolderSaveModel EngineSparkPlugsItemHolderSaveModel;
        public ItemHolderSaveModel WheelItemHolderSaveModel;

        public TransportDefaultInitData(JSONObject json)
        {
            var rgbRestColor = json.GetVector3Field("paint_color");
            // The three components of "paint_color" become red, green and blue, and alpha is fixed
            // at 1, so the JSON cannot make the paint transparent.
            PaintColor = new Color(rgbRestColor.x, rgbRestColor.y, rgbRestColor.z, 1.0f);
            // A missing "body_condition" gives 0.
            BodyCondition = json.GetFloatField("body_condition", 0.0f);
            // Each item holder reads its own key, and these key names must match the transport
            // config.
            GasTankContainerItemHolderSaveModel = new ItemHolderSaveModel(json["gas_tank"]);
            EngineOilItemHolderSaveModel = new ItemHolderSaveModel(json["engine_oil"]);
            EngineBeltsItemHolderSaveModel = new ItemHolderSaveModel(json["engine_belts"]);
            EngineSparkPlugsItemHolderSaveModel = new ItemHolderSaveModel(json["engine_spark_plugs"]);
            WheelItemHolderSaveModel = new ItemHolderSaveModel(json["chassis_wheel"]);
        }
    }
}
