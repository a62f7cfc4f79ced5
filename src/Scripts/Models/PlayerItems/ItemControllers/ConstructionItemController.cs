/*
 * Places ordinary construction parts: foundations on terrain and other parts on matching placers
 * found under the screen centre. Selecting an item turns construction mode on and zeroes the
 * height offset. When the item's detail properties are initialized, it also spawns a template
 * whose component handles rotation and placer snapping. ManualUpdate moves that template each
 * frame to terrain, a placer or the carry point, and AttackStarted repeats the same raycasts to
 * decide where the real object goes before spending one unit. The plus and minus buttons change a
 * height offset that only the terrain path uses.
 */
using Controllers;
using Controllers.World.Base;
using Models.Items;
using Models.MapConstructions;
using System.Collections.Generic;

namespace Models.PlayerItems.ItemControllers
{
	public class ConstructionItemController : BaseItemController
	{
		
		/// <summary>
		/// Extra height in world units added to terrain placements, kept between -1 and 1 by the
		/// property setter.
		/// </summary>
		private float _constructionHeightMod;

		private ConstructionManager _constructionManager;

		const float RAYCAST_DISTANCE = 10.0f;

		/// <summary>
		/// Component on the spawned template. RotateClicked, placer snapping and the carry-point
		/// reset all act through it, so it must have been set by a selection with initialized
		/// detail properties.
		/// </summary>
		private ConstructionTemplate _constructionTemplate;

		public ConstructionItemController()
			: base()
		{
	
		}


		public float ConstructionHeightMod
		{
			get { return _constructionHeightMod;}
			set
			{
				// Out-of-range values are clamped rather than rejected, so presses past a limit
				// change nothing.
				_constructionHeightMod = UnityEngine.Mathf.Clamp(value, -1, 1);
		}
	}

		protected override void OnItemWasSelected(ItemHolder itemHolder)
		{
			// check controller start mode
			_constructionManager = GameManager.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.ConstructionManager;
			_constructionManager.SetConstructionMode(true);
			ConstructionHeightMod = 0;
			if (itemHolder.Item.Construction.ConstructionDetailProperties.Initialized)
			{
				// instantiate template
				HandsController.InstantiatedWeapon = AssetResourcesManager.InstantiateFromReference(itemHolder.Item.PrefabsProperties.TemplatePrefab);
				_constructionTemplate = HandsController.InstantiatedWeapon.GetComponent<ConstructionTemplate>();
				_constructionTemplate.ResetRotation();
				GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Construction");
			}
		}

		protected override void OnControllerEnable()
		{
			base.OnControllerEnable();
			_attackButtonView.IconSprite.spriteName = "ActionBuild";
		}

		protected override void OnControllerDisable()
		{
			_constructionManager.SetConstructionMode(false);
			_attackButtonView.IconSprite.spriteName = string.Empty;
		}

		public override void PlusClicked()
		{
			// Each press moves the offset by 0.2; five presses up or down from 0 reach the clamp
			// limit.
			ConstructionHeightMod += 0.2f;
		}

		public override void MinusClicked()
		{
			ConstructionHeightMod -= 0.2f;
		}

		public override void RotateClicked()
		{
			RotateConstructionItem();
		}

		private void RotateConstructionItem()
		{
			_constructionTemplate.DoLocalRotate();
		}

		public override void ManualUpdate(float deltaTime)
		{
			CheckConstructionTemplateUpdate();
		}

		private void CheckConstructionTemplateUpdate()
		{
			UpdateMainConstructionTemplate();
		}

		private void UpdateMainConstructionTemplate()
		{
			
			// Priority each frame: terrain under the crosshair first, then a matching placer,
			// otherwise the carry point.
			if (SelectedItem.Item.Construction.ConstructionDetailProperties.Initialized)
			{
				var templateTransform = HandsController.InstantiatedWeapon.transform;
				var itemProperties = SelectedItem.Item.Construction.ConstructionDetailProperties;
				var screenRay = UnityEngine.Camera.main.ViewportPointToRay(new UnityEngine.Vector3(0.5f, 0.5f, 0f));
				UnityEngine.RaycastHit hitInfo;
				if (Player.WorldInteractionController.RaycastIgnorePlayer(screenRay, out hitInfo, RAYCAST_DISTANCE))
				{
					// Only the first hit decides terrain placement. A non-terrain hit falls
					// through to the placer search, which casts the same ray again.
					if (hitInfo.collider is UnityEngine.TerrainCollider)
					{
						//terrain - place template here
						templateTransform.position = hitInfo.point;
						// Rounding uses the local position after the world position is set, so the
						// floor and offsets apply in the parent's space. Example: local y 3.7
						// floors to 3, plus 2 gives 5, and a height offset of 0.4 gives 5.4.
						var templatePosition = templateTransform.localPosition;

						//bring Y to floor
						templatePosition.y = UnityEngine.Mathf.FloorToInt(templatePosition.y);
						//raise Y level by 2 (makes foundation higher as 2 meters)
						templatePosition.y = templatePosition.y + 2f;
						//apply manual height modificator
						templatePosition.y = templatePosition.y + ConstructionHeightMod;
						
						templateTransform.localPosition = templatePosition;
						return;

					}
				}

				var constructionPartPlacer = RaycastWhileNotFoundConstructionPlacer(screenRay, RAYCAST_DISTANCE, itemProperties.ConstructionTypeName);
				// SetCurrentPlacer is also called with null when no placer is found. Only a true
				// result keeps the template where that call left it; anything else falls through
				// to the carry point.
				if (_constructionTemplate.SetCurrentPlacer(constructionPartPlacer))
				{
					//part getted
					return;
				}

				
			}

			ResetTemplatePositionToCarryPoint();
		}

		private void ResetTemplatePositionToCarryPoint()
		{
			HandsController.InstantiatedWeapon.transform.position = Player.WorldInteractionController.CarryObjectPoint.transform.position;
			// Returning to the carry point also calls ResetRotation on the template.
			_constructionTemplate.ResetRotation();
		}

		public override void AttackStarted()
		{
			if (!Player.WorldInteractionController.CanBuild)
			{
				//player is busy (running, floating, flying, etc..)
				Player.PlayerUiController.ShowLogText(Localization.Get("ui-you_cant_build_here"));
				return;
			}

			PlaceMainConstructionObject();
			
		}

		private void PlaceMainConstructionObject()
		{
			var itemProperties = SelectedItem.Item.Construction.ConstructionDetailProperties;
			if (itemProperties.Initialized)
			{
				var screenRay = UnityEngine.Camera.main.ViewportPointToRay(new UnityEngine.Vector3(0.5f, 0.5f, 0f));
				UnityEngine.RaycastHit hit;
				// Terrain placement needs all three conditions: a hit, a terrain collider and the
				// Foundation type. A non-foundation aimed at terrain falls to the placer search,
				// which returns null on that same terrain hit, so nothing is placed and no unit is
				// spent.
				if (Player.WorldInteractionController.RaycastIgnorePlayer(screenRay, out hit, RAYCAST_DISTANCE)
					&& hit.collider is UnityEngine.TerrainCollider
					&& itemProperties.ConstructionType == ConstructionObjectType.Foundation)
				{
					_constructionManager.PlaceConstructionObjectFromTemplate(HandsController.InstantiatedWeapon, SelectedItem.Item);
					ReduceItemAmount(1);
					return;
				}
				var constructionPartPlacer = RaycastWhileNotFoundConstructionPlacer(screenRay, RAYCAST_DISTANCE, itemProperties.ConstructionTypeName);
				if (null != constructionPartPlacer)
				{
					// The template's world Y angle passes the chosen rotation on to the placed
					// object.
					_constructionManager.PlaceConstructionObjectOnSelectedPlacer(
						constructionPartPlacer, SelectedItem.Item, _constructionTemplate.CachedTransform.eulerAngles.y);
					ReduceItemAmount(1);
					return;
			}
				
			}
		}

		/**
		 * Iterative method for detecting common construction placer
		 * This method raycasts and gets first hit collider and checks terrain, common and custom construction placers.
		 * If terrain hitted - return null.
		 * If found common part - checks is it correct for this item. If yes, return it, otherwise goes next iteration (excluding just hitted collider)
		 * If found custom part - goes next iteration (excluding just hitted collider)
		 * If hitted collider isn't custom or common part - return null
		 */
		public ConstructionPartPlacer RaycastWhileNotFoundConstructionPlacer(
			UnityEngine.Ray ray, float dist, string constructionTypeName, int maxIterations = 4)
		{
			
			// Colliders of skipped placers are disabled so the next cast along the same ray passes
			// them, and they are re-enabled on every exit. With the default 4, a rejecting placer,
			// then a custom placer, then a matching placer returns on the third cast; four skipped
			// hits return null.
			int iter = maxIterations;
			UnityEngine.RaycastHit hitData;
			List<UnityEngine.Collider> colliders = new List<UnityEngine.Collider>();
			for (; iter > 0; iter--)
			{
				if (Player.WorldInteractionController.RaycastIgnorePlayer(ray, out hitData, dist))
				{
					if (hitData.collider is UnityEngine.TerrainCollider)
					{
						foreach (var col in colliders)
						{
							col.enabled = true;
						}
						return null;
					}


					var _findConstructionPlacer = hitData.collider.gameObject.GetComponent<ConstructionPartPlacer>();
					if (null != _findConstructionPlacer)
					{
						// Common part found
						if (_findConstructionPlacer.CanPlaceHere(constructionTypeName))
						{
							foreach (var col in colliders)
							{
								col.enabled = true;
							}
							return _findConstructionPlacer;
						}
						// miss this part cuz can't place here
						colliders.Add(hitData.collider);
						hitData.collider.enabled = false;
						continue;
					}


					var _findConstructionCustomPlacer = hitData.collider.gameObject.GetComponent<ConstructionCustomPartPlacer>();
					if (null != _findConstructionCustomPlacer)
					{
						// Common custom part found!!   miss this part cuz ny placer is common!
						colliders.Add(hitData.collider);
						hitData.collider.enabled = false;
						continue;
					}

					foreach(var col in colliders){
						col.enabled = true;
					}
					return null;
				
				}
				else
				{
					// A ray that hits nothing ends the search immediately.
					foreach (var col in colliders)
					{
						col.enabled = true;
					}
					return null;
				}

				
			}
			foreach (var col in colliders)
			{
				col.enabled = true;
			}
			return null;
		}

	}
}
