/*
 * Keypad key that sends its Symbol to the door code dialog when pressed.
 */
using UnityEngine;

namespace Assets.Scripts.UI.GameUi.InteractiveItemDialogs.PasscodeDoor
{
	public class KeypadButton : MonoBehaviour
	{
		public DoorWithCodeDialogView View;
		public char Symbol;

		public void OnButtonPressed()
		{
			View.AddSymbol(Symbol);
		}
	}
}
