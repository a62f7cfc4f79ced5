/*
 * Builds a vehicle's starting state from one JSON object. It reads a paint color and a body
 * condition, plus one item holder save model for each of the gas tank, engine oil, belts, spark
 * plugs and wheels.
 */
using Controllers.MainManagers;
using Models.SaveModels;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.Transport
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
            // The color is read as a three-component vector: x, y and z become red, green and
            // blue, and alpha is fixed at 1, so the color is always opaque.
            Vector3 paintColor = MyJsonHelper.GetVector3Field(json, "paint_color");
            PaintColor = new Color(paintColor.x, paintColor.y, paintColor.z, 1);

            BodyCondition = MyJsonHelper.GetFloatField(json, "body_condition", 0.0f);

            // Each holder gets the raw sub-object indexed by key rather than going through the
            // helper, so no default value is applied here.
            GasTankContainerItemHolderSaveModel = new ItemHolderSaveModel(json["gas_tank"]);
            EngineOilItemHolderSaveModel = new ItemHolderSaveModel(json["engine_oil"]);
            EngineBeltsItemHolderSaveModel = new ItemHolderSaveModel(json["engine_belts"]);
            EngineSparkPlugsItemHolderSaveModel = new ItemHolderSaveModel(json["engine_spark_plugs"]);
            WheelItemHolderSaveModel = new ItemHolderSaveModel(json["chassis_wheel"]);
        }
    }
}
