/*
 * Market entry whose price moves between the template's Min and Max as PriceCoefficient is stepped
 * up or down.
 */
using UnityEngine;

namespace Assets.Scripts.Models.MarketItems
{
    public class MarketItem
    {
        public string Name;
        public float PriceCoefficient; // [0;1],  0.5
        public MarketItemTemplate ItemTemplate;
        public MarketItemType Type;
        const float CoefficientChangeStep = 0.04f;

        public MarketItem(JSONObject templateJson, MarketItemType type, string name, float priceCoeff = 0.5f)
        {
            Name = name;
            ItemTemplate = new MarketItemTemplate(templateJson);
            Type = type;
            PriceCoefficient = priceCoeff;
        }

        public int GetPrice()
        {
            // The coefficient is squared, so the price rises slowly at first. With Min 100, Max
            // 200 and coefficient 0.5, koeff is 0.25 and the price is 0.75*100 + 0.25*200 = 125,
            // truncated to an int.
            var koeff = PriceCoefficient * PriceCoefficient;
            return (int)((1.0f-koeff) * ItemTemplate.Price.Min + (koeff) * ItemTemplate.Price.Max);
        }

        public void UpdatePriceCoefficient(bool isUp)
        {
            // Each call moves the coefficient by 0.04, clamped to the range [0, 1].
            PriceCoefficient = isUp ? Mathf.Min(1, PriceCoefficient + CoefficientChangeStep) : Mathf.Max(0, PriceCoefficient - CoefficientChangeStep);
        }
    }
}
