/*
 * Builds and owns the player's HUD and panels. Init must be called before any panel property is
 * read: it takes the game manager from the player view, then SetupInterface runs. SetupInterface
 * creates the main HUD under the first UI root and takes the quick-slots panel from that HUD. It
 * then opens the inventory, stats and car-condition panels through the display manager,
 * initializing each one and then hiding it. The inventory and quick-slots panels are bound to the
 * player's inventory. OnDestroy removes the inventory, quick-slot and HUD objects.
 */
using Controllers;
using UI;
using UI.GameUi.InteractiveItemDialogs;
using UI.HUD;
using UI.InventoryControllers;
using UI.Menu;
using UnityEngine;

namespace Models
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
			// UIRoot.list must hold at least one root, or indexing it throws.
			MainHud =
				AssetResourcesManager.AddChildFromReference(UIRoot.list[0].gameObject, "MainHud")
					.GetComponent<PlayerMainHUD>();
			MainHud.Init(_gameManager, _player);

			QuickslotsPanel = MainHud.QuickSlotsPanel;
			QuickslotsPanel.Init(_gameManager);
			QuickslotsPanel.SetInventory(_player.Inventory);

			// ShowView's result is cast with as, so a view of another type yields null and the
			// next Init call throws.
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
