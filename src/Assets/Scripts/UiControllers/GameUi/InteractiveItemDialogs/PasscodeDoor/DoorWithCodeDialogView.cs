/*
 * Keypad dialog for a door that opens with a code. OnInitialize takes the door from the show
 * parameters and picks the button panel for teleport or plain doors; if the door is already open,
 * it shows the code in green. The keys call AddSymbol and DeleteLastSymbol to edit the entered
 * code and KeypadPressed to check it, and the sprite colour reports the result.
 */
using Controllers;
using Controllers.Mechanics;
using UI.UiBaseControllers;
using UnityEngine;

namespace UI.GameUi.InteractiveItemDialogs.PasscodeDoor
{
	public class DoorWithCodeDialogView : UiBaseDialogView
	{
		public UILabel PasscodeUiLabel;
		public UISprite PasscodeUiSprite;
		public GameObject TeleportButtonsPanel;
		public GameObject EnterButton;
		public GameObject CloseButton;
		public GameObject NotTeleportButtonsPanel;
		public GameObject CloseButton2;

		private DoorWithCode _door;
		private bool _imTeleport = false;
		private Color _standartColor;

		protected override void OnInitialize()
		{
			base.OnInitialize();
			_door = ShowParams["door"] as DoorWithCode;
			// Only the presence of this key matters; its value is never read.
			if (ShowParams.ContainsKey("ImTeleport"))
			{
				_imTeleport = true;
			}
			if (_imTeleport)
			{
				TeleportButtonsPanel.SetActive(true);
				NotTeleportButtonsPanel.SetActive(false);
			}
			else
			{
				TeleportButtonsPanel.SetActive(false);
				NotTeleportButtonsPanel.SetActive(true);
			}
			UIEventListener.Get(CloseButton).onClick += OnCloseButtonClicked;
			UIEventListener.Get(CloseButton2).onClick += OnCloseButtonClicked;
			UIEventListener.Get(EnterButton).onClick += OnEnterButtonClicked;

			// The sprite's initial colour is saved so that an incomplete code can restore it.
			_standartColor = PasscodeUiSprite.color;
			PasscodeUiLabel.text = string.Empty;
			if (_door.IsOpen)
			{
				PasscodeUiLabel.text = _door.Password;
				PasscodeUiSprite.color = _door.IsOpen ? Color.green : Color.red;
			}
		}

		private void OnEnterButtonClicked(GameObject go)
		{
			Close();
			// The dialog closes first; teleporting happens only for an open door in teleport mode.
			if (_door.IsOpen && _imTeleport)
			{
				_door.GetComponent<TeleportToScene>().Teleport();
			}
		}

		private void OnCloseButtonClicked(GameObject go)
		{
			Close();
		}

		public void KeypadPressed()
		{
			if (!_door.IsOpen)
			{
				// The code is checked only once it is full length. With a length of 4, "12"
				// restores the default colour, while a wrong "1234" closes the door and turns the
				// sprite red.
				if (PasscodeUiLabel.text.Length == _door.PasswordLength)
				{
					if (PasscodeUiLabel.text == _door.Password)
					{
						_door.Open();
					}
					else
					{
						_door.Close();
					}
					PasscodeUiSprite.color = _door.IsOpen ? Color.green : Color.red;
				}
				else
				{
					PasscodeUiSprite.color = _standartColor;
				}
			}
		}

		public void AddSymbol(char symbol)
		{
			// Input stops at the password length, so extra key presses are dropped.
			if (PasscodeUiLabel.text.Length < _door.PasswordLength)
			{
				PasscodeUiLabel.text += symbol;
			}
		}

		public void DeleteLastSymbol()
		{
			// Deleting is blocked once the door is open, so the code shown for an open door stays
			// as it is.
			if (!_door.IsOpen && PasscodeUiLabel.text.Length > 0)
			{
				var txt = PasscodeUiLabel.text;
				PasscodeUiLabel.text = txt.Remove(txt.Length - 1);
			}
		}
	}
}
