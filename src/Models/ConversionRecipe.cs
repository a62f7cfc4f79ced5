/*
 * Builds one conversion recipe from its JSON entry. The name comes in as an argument, and
 * ingredients and results are read as maps from item name to amount. The list of device kinds the
 * recipe works in is built from the "types" strings.
 */
using System.Collections.Generic;
using Tools.WorkWithFiles;

namespace Models
{
    /// <summary>
    /// Recipe of a device that converts items (oven, campfire, furnace, well, tanning rack):
    /// which ingredients it takes and which items it gives
    /// </summary>
    public class ConversionRecipe
    {
        /// <summary>
        /// RecipeType values are made only by the switch in the constructor, so a new device kind
        /// needs both a value here and a case there.
        /// </summary>
        public enum RecipeType
        {
            Oven,
            Campfire,
            Furnace,
            BrickFurnace,
            Well,
            TanningRack
        }

        public ConversionRecipe(string name, JSONObject json)
        {
            Name = name;
            Ingredients = MyJsonHelper.GetDictStringInt(json, "ingredients");
            ResultItems = MyJsonHelper.GetDictStringInt(json, "result_items");

            Types = new List<RecipeType>();
            foreach (string typeName in MyJsonHelper.GetListStringField(json, "types"))
            {
                // A string with no matching case adds nothing and raises no error. A repeated name
                // adds its kind twice: ["oven","oven"] gives [Oven, Oven].
                switch (typeName)
                {
                    case "oven":
                        Types.Add(RecipeType.Oven);
                        break;
                    case "campfire":
                        Types.Add(RecipeType.Campfire);
                        break;
                    case "furnace":
                        Types.Add(RecipeType.Furnace);
                        break;
                    case "brick_furnace":
                        Types.Add(RecipeType.BrickFurnace);
                        break;
                    case "well":
                        Types.Add(RecipeType.Well);
                        break;
                    case "tanning_rack":
                        Types.Add(RecipeType.TanningRack);
                        break;
                }
            }
        }

        public string Name { get; private set; }

        public List<RecipeType> Types { get; private set; }

        public Dictionary<string, int> Ingredients { get; private set; }

        public Dictionary<string, int> ResultItems { get; private set; }
    }
}
