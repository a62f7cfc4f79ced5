/*
 * Lets the player pick 1 to 12 hours to skip with a scroll bar, shows the hours and the price, and
 * passes the chosen count to SkipTimeAction before closing.
 */
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.GameDialogs
{
	public class UiSleepOnBedView : UiBaseDialogView
	{
		/// <summary>
		/// The price per hour, static and therefore shared by every instance.
		/// </summary>
		public static int SKIP_ONE_HOUR_PRICE = 1;

		public GameObject CloseWindowButton;

		public GameObject SkipTimeButton;

		public UIScrollBar ScrollBar;

		public UILabel HourLabel;

		public UILabel PriceLabel;

		public System.Action<int> SkipTimeAction;

		private EventDelegate _scrollEventDelegate;

		protected override void OnInitialize()
		{
			base.OnInitialize();
			UIEventListener.Get(CloseWindowButton).onClick += CloseWindow;
			UIEventListener.Get(SkipTimeButton).onClick += SkipTime;
			_scrollEventDelegate = new EventDelegate(OnScrollBarChanged);
			ScrollBar.onChange.Add(_scrollEventDelegate);
		}

		public override void OnClose()
		{
			base.OnClose();
			if (_scrollEventDelegate != null && ScrollBar != null)
			{
				// Removes the delegate so the closed dialog no longer reacts to scroll changes.
				ScrollBar.onChange.Remove(_scrollEventDelegate);
			}
		}

		private void CloseWindow(GameObject go)
		{
			Close();
		}

		private void SkipTime(GameObject go)
		{
			if (SkipTimeAction != null)
			{
				// Maps the scroll value 0..1 to 1..12 hours by truncation: 0 gives 1, 0.5 gives
				// 1+5=6, 0.99 gives 11, and only exactly 1 gives 12.
				SkipTimeAction(1 + (int)(ScrollBar.value * 11f));
			}
			Close();
		}

		private void OnScrollBarChanged()
		{
			// Uses the same mapping as SkipTime, so the label matches what is sent; for example, 6
			// hours with a price of 1 shows 6.
			int num = 1 + (int)(ScrollBar.value * 11f);
			HourLabel.text = num + "/12";
			PriceLabel.text = (num * SKIP_ONE_HOUR_PRICE).ToString();
		}
	}
}
