using Assets.Scripts.Controllers;
using Assets.Scripts.UI;
using Assets.Scripts.UI.CarUi;
using Assets.Scripts.UI.HUD;
using Assets.Scripts.UI.InventoryControllers;
using Assets.Scripts.UI.Menu;
using UnityEngine;

namespace Assets.Scripts.Models
{
	public class PlayerInterfaceController : MonoBehaviour
	{
		private GameManager _gameManager;
		public InventoryPanel InventoryPanel { get; private set; }
		public CarConditionPanel CarConditionPanel { get; private set; }
		public QuickslotsPanel QuickslotsPanel { get; private set; }
		public PlayerMainHUD MainHud { get; private set; }
		public UiCharacterStatsPanel StatsPanel { get; private set; }

		private PlayerViewController _player;

		public void Init(PlayerViewController player)
		{
			_player = player;
			_gameManager = player.GameManager;

			SetupInterface();
		}

		private void SetupInterface()
		{
			MainHud =
				GameResourcesManager.AddChildFromReference(UIRoot.list[0].gameObject, "MainHud")
					.GetComponent<PlayerMainHUD>();
			MainHud.Init(_gameManager);

			QuickslotsPanel = MainHud.QuickSlotsPanel;
			QuickslotsPanel.Init(_gameManager);
			QuickslotsPanel.SetInventory(_player.Inventory);

			InventoryPanel =
				_gameManager.DisplayManager.ShowView("InventoryPanel", null) as InventoryPanel;
			InventoryPanel.Init(_gameManager);
			InventoryPanel.SetInventory(_player.Inventory);
			InventoryPanel.Hide();

			StatsPanel =
				_gameManager.DisplayManager.ShowView("CharacterStatsPanel", null) as UiCharacterStatsPanel;
			StatsPanel.Init(_gameManager);
			StatsPanel.Hide();

			CarConditionPanel =
				_gameManager.DisplayManager.ShowView("CarConditionPanel", null) as CarConditionPanel;
			CarConditionPanel.Init(_gameManager);
			CarConditionPanel.Hide();
		}

		private void OnDestroy()
		{
			if (InventoryPanel != null)
			{
				Destroy(InventoryPanel.gameObject);
			}
			if (QuickslotsPanel != null)
			{
				Destroy(QuickslotsPanel.gameObject);
			}
			if (MainHud != null)
			{
				Destroy(MainHud.gameObject);
			}
		}
	}
}
