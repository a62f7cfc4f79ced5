/*
 * Shows the plant growing in a garden bed. Init stores the bed and fills the icon, the title and a
 * yield description from the item pool. After that, Update calls Refresh every frame to redraw the
 * growth bar and the remaining time while the bed's work status is in progress. Init must run
 * before UpdateInfo, which reads the bed without a null check.
 */
using System;
using Controllers.World.Farming;
using Models;
using UI.UiHelpScripts;
using UnityEngine;

namespace UI.GameUi.Farming {
	public class CurrentPlantView : MonoBehaviour {
		public UISprite PlantIcon;
		public UILabel PlantTitle;
		public UILabel PlantDescription;
		public UILabel TimeProgressLabel;
		public UISprite TimeProgressSprite;
		public UILabel WaterLabel;
		public UISprite WaterProgressSprite;

		private GardenBedController _gardenBed;

		public void Init(GardenBedController gardenBed) {
			_gardenBed = gardenBed;
			UpdateInfo();
		}

		public void UpdateInfo() {
			if (_gardenBed.CurrentPlant != null) {
				var item = FactoryManager.ItemBasePool.GetItem(_gardenBed.CurrentPlant.FinalItemName);
				PlantIcon.spriteName = item.BaseProperties.Icon;
				PlantTitle.text = Localization.Get(item.BaseProperties.LocalizedName);
				PlantDescription.text = string.Format(Localization.Get("ui-you_will_get"), Localization.Get(item.BaseProperties.LocalizedName), _gardenBed.CurrentPlant.FinalItemAmount);
			}
		}

		public void Refresh() {
			if (gameObject.activeInHierarchy && _gardenBed != null && _gardenBed.CurrentPlant != null && _gardenBed.GetWorkStatus().OnProgress) {
				TimeSpan difTime;
				DateTime date=DateTime.Now;
				difTime = TimeSpan.FromSeconds(_gardenBed.GetWorkStatus().CurrentResourceConversionTime);
				// Progress is the elapsed conversion seconds divided by the growth hours in
				// seconds; e.g. 5400 s elapsed for a 3-hour plant gives 5400 / 10800 = 0.5.
				float timeProgress= (float)(difTime.TotalSeconds / (_gardenBed.CurrentPlant.HoursToGrow*3600f));
				if (timeProgress > 1) {
					timeProgress = 1;
				} else {
					TimeProgressSprite.fillAmount = timeProgress;
					TimeProgressLabel.text = GameHelper.GetLocalizedTimeSpan(TimeSpan.FromSeconds(_gardenBed.GetWorkStatus().FullResourceConversionTime).Subtract(difTime));
				}
			}
		}

		private void Update() {
			Refresh();
		}
	}
}
