/*
 * A status row for one Pcu part: a colored sprite with a localized status name, plus a progress
 * bar with its own label.
 */
using UnityEngine;

namespace UI.GameUi.Electricity
{
	public class PcuPartStatusWidget : MonoBehaviour 
	{
		[SerializeField]
		private UISprite _statusSprite;
		[SerializeField]
		private UILabel _statusLabel;

		[SerializeField]
		private UISprite _progressBarFilledSprite;
		[SerializeField]
		private UILabel _progressBarLabel;

		public void SetStatusData(Color statusColor, string statusName)
		{
			_statusSprite.color = statusColor;
			// statusName is used as a localization key, not as display text.
			_statusLabel.text = Localization.Get(statusName);
		}

		public void SetProgressData(string progressLabelText, float fillAmount)
		{
			_progressBarLabel.text = progressLabelText;

			// Only the upper end is clamped: 1.4 shows as a full bar, while a negative value is
			// passed on unchanged.
			if(fillAmount > 1f)
				fillAmount = 1f;

			_progressBarFilledSprite.fillAmount = fillAmount;
		}
	}
}
