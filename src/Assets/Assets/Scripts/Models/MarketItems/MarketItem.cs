/*
 * Holds a market item's name, type, price template and a price coefficient kept between 0 and 1.
 * It turns the coefficient into a price inside the template's range and moves the coefficient in
 * fixed steps.
 */
using System;
using Tools.WorkWithFiles;
using UnityEngine;

namespace Models.MarketItems
{
    public class MarketItem
    {
        public string Name;

        public float PriceCoefficient;
        
        public MarketItemTemplate ItemTemplate;

        public MarketItemType Type;

        private const float CoefficientChangeStep = 0.04f;
        
        public MarketItem(JSONObject templateJson, MarketItemType type, string name, float priceCoeff = 0.5f)
        {
            Name = name;
            ItemTemplate = new MarketItemTemplate(templateJson);
            Type = type;
            PriceCoefficient = priceCoeff;
        }

        public int GetPrice()
        {
            // Squaring the coefficient weights prices toward the minimum. For example, coefficient
            // 0.5 gives weight 0.25, so Min 100 and Max 200 yield 125, truncated to an int.
            float newPriceK = PriceCoefficient * PriceCoefficient;
            return (int) ((1 - newPriceK) * ItemTemplate.Price.Min + newPriceK * ItemTemplate.Price.Max);
        }

        public void UpdatePriceCoefficient(bool isUp)
        {
            // Each call moves the coefficient by 0.04 and clamps it to [0, 1]. For example, 0.98
            // going up becomes 1, not 1.02.
            PriceCoefficient = isUp ? Mathf.Min(1f, PriceCoefficient + CoefficientChangeStep) : Mathf.Max(0f, PriceCoefficient - CoefficientChangeStep);
        }
    }
}
