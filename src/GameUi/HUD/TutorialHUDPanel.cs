/*
 * Shows one GameObject from States at a time as a tutorial page, moved by the Next and Back
 * buttons; Next on the last page closes the dialog and rewinds to the first.
 */
using System;
using System.Collections.Generic;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.HUD {
	public class TutorialHUDPanel : UiBaseDialogView {
		public GameObject NextButton;
		public GameObject BackButton;
		public int CurrentState;
		public List<GameObject> States;

		protected override void OnInitialize() {
			UIEventListener.Get(NextButton).onClick = OnNextClicked;
			UIEventListener.Get(BackButton).onClick = OnBackClicked;
			EnableState();
		}

		/// <summary>
		/// With three states, Next at index 2 hides that page, closes the panel and shows index 0,
		/// so a reopened panel starts at the beginning.
		/// </summary>
		private void OnNextClicked(GameObject go) {
			if (CurrentState == States.Count - 1) {
				AnimatedClose();
				DisableState();
				CurrentState = 0;
				EnableState();
			} else if (CurrentState < States.Count) {
				DisableState();
				CurrentState++;
				EnableState();
			}
		}

		private void OnBackClicked(GameObject go) {
			if (CurrentState > 0) {
				DisableState();
				CurrentState--;
				EnableState();
			}
		}

		private void EnableState() {
			// A null or empty list turns showing and hiding into no-ops.
			if (States != null && States.Count > 0) {
				States[CurrentState].SetActive(true);
			}
		}

		private void DisableState() {
			if (States != null && States.Count > 0) {
				States[CurrentState].SetActive(false);
			}
		}
	}
}
