using DG.Tweening;
using UnityEngine;

namespace Controllers.GiveawaySystem
{
    /// <summary>
    /// Panel of one day on the daily bonus screen: shows the day and its gift, the button to get it only for today's bonus
    /// </summary>
    public class DailyBonusController : MonoBehaviour
    {
        public UILabel DayLabel;
        public UILabel GiftLabel;
        public GameObject GetBonusButton;

        public void Init(DailyBonusModel bonus)
        {
            DayLabel.text = bonus.Day.ToString();
            GiftLabel.text = bonus.Gift.ToString();
            GetBonusButton.SetActive(bonus.State == DailyBonusState.Now);
        }

        public void StartGetBonusAnimation()
        {
            GetBonusButton.SetActive(false);
            transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 1f, 5);
        }
    }
}
