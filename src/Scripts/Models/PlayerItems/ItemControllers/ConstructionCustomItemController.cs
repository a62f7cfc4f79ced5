/*
 * Lets the player place custom construction items, including wall-placed ones, onto matching
 * custom placers under the screen centre. Selecting the item turns construction mode on and resets
 * the stored angle. When the item's custom properties are initialized, it also spawns a template
 * in the hands slot. Each ManualUpdate snaps that template onto a matching placer or moves it back
 * to the carry point. AttackStarted runs the same placer search to place the real object and spend
 * one unit, and disabling the controller switches construction mode off again.
 */
using System.Collections.Generic;
using Controllers;
using Controllers.World.Base;
using Models.Items;
using Models.MapConstructions;

namespace Models.PlayerItems.ItemControllers
{
	public class ConstructionCustomItemController : BaseItemController
	{
		/// <summary>
		/// Yaw in degrees for the template, reset to 0 on each selection and raised by 90 per
		/// rotate click, so four clicks reach 360.
		/// </summary>
		private float _constructionAngle;

		private ConstructionManager _constructionManager;

		const float RAYCAST_DISTANCE = 10.0f;

		public ConstructionCustomItemController()
					: base()
			{
	
			}

			protected override void OnItemWasSelected(ItemHolder itemHolder)
		{
			// check controller start mode
			_constructionManager = GameManager.DataManager.MainGameLogic.LevelManager.PlayerConstructionsManager.ConstructionManager;
			_constructionManager.SetConstructionMode(true);
			_constructionAngle = 0;
			// The template is spawned, and the HUD switched, only when the custom properties are
			// initialized.
			if (itemHolder.Item.Construction.ConstructionCustomProperties.Initialized)
			{
				// instantiate template
				HandsController.InstantiatedWeapon = AssetResourcesManager.InstantiateFromReference(itemHolder.Item.PrefabsProperties.TemplatePrefab);
				GameManager.DataManager.MainGameLogic.LevelManager.Player.PlayerUiController.GameScreenView.SetScreenMode("HUD_Simple");
			}
		}

		protected override void OnControllerEnable()
		{
			_attackButtonView.IconSprite.spriteName = "ActionBuild";
		}

		protected override void OnControllerDisable()
		{
			// _constructionManager is assigned in OnItemWasSelected, so this relies on an item
			// having been selected before the controller is disabled.
			_constructionManager.SetConstructionMode(false);
			_attackButtonView.IconSprite.spriteName = string.Empty;
		}

		public override void RotateClicked()
		{
			RotateConstructionItem();
		}

		private void RotateConstructionItem()
		{
			// The angle is written as the template's local Y euler angle. While a placer is found,
			// UpdateCustomConstructionTemplate overwrites the rotation with the placer's own
			// rotation every frame.
			_constructionAngle += 90;
			UpdateConstructionRotation(HandsController.InstantiatedWeapon.transform);
		}

		public override void ManualUpdate(float deltaTime)
		{
			CheckConstructionTemplateUpdate();
		}

		private void CheckConstructionTemplateUpdate()
		{
			UpdateCustomConstructionTemplate();
		}

		
		private void UpdateCustomConstructionTemplate()
		{
			// Called every frame: the template follows a matching placer under the crosshair, or
			// sits at the carry point when there is none.
			if (SelectedItem.Item.Construction.ConstructionCustomProperties.Initialized)
			{
				var templateTransform = HandsController.InstantiatedWeapon.transform;
				var itemProperties = SelectedItem.Item.Construction.ConstructionCustomProperties;
				var screenRay = UnityEngine.Camera.main.ViewportPointToRay(new UnityEngine.Vector3(0.5f, 0.5f, 0f));
				UnityEngine.Vector3? hitPos;
				ConstructionCustomPartPlacer foundCustomTemplatePlacer = RaycastWhileNotFoundConstructionCustomPlacer(screenRay, RAYCAST_DISTANCE, itemProperties.ConstructionTypeName, out hitPos);
				if (null != foundCustomTemplatePlacer)
				{
					// Wall-placed items take the placer's rotation but sit at the point the ray
					// struck. Other types copy both position and rotation from the placer.
					if (itemProperties.ConstructionTypeName == "wallplaced")
					{
						// wall
						templateTransform.rotation = foundCustomTemplatePlacer.transform.rotation;
						templateTransform.position = (null == hitPos) ? foundCustomTemplatePlacer.transform.position : hitPos.Value;

					}
					else
					{
						templateTransform.position = foundCustomTemplatePlacer.transform.position;
						templateTransform.rotation = foundCustomTemplatePlacer.transform.rotation;
					}
				}
				else
				{
					// Only the position is reset here; the rotation last set by a placer or by
					// RotateClicked stays on the template.
					ResetTemplatePositionToCarryPoint();
				}
			}
			else
			{
				ResetTemplatePositionToCarryPoint();
			}
		}

		private void ResetTemplatePositionToCarryPoint()
		{
			HandsController.InstantiatedWeapon.transform.position = Player.WorldInteractionController.CarryObjectPoint.transform.position;
		}

		private void UpdateConstructionRotation(UnityEngine.Transform constructionTransform)
		{
			var rot = constructionTransform.localEulerAngles;
			rot.y = _constructionAngle;
			constructionTransform.localEulerAngles = rot;
		}

		public override void AttackStarted()
		{
			// Placement is refused with a log message whenever the interaction controller reports
			// that building is not allowed.
			if (!Player.WorldInteractionController.CanBuild)
			{
				//player is busy (running, floating, flying, etc..)
				Player.PlayerUiController.ShowLogText(Localization.Get("ui-you_cant_build_here"));
				return;
			}

			PlaceCustomConstructionObject();
		}

		private void PlaceCustomConstructionObject()
		{
			var itemProperties = SelectedItem.Item.Construction.ConstructionCustomProperties;
			if (itemProperties.Initialized)
			{
				var screenRay = UnityEngine.Camera.main.ViewportPointToRay(new UnityEngine.Vector3(0.5f, 0.5f, 0f));
				UnityEngine.Vector3? hitPos;
				ConstructionCustomPartPlacer foundCustomTemplatePlacer
					= RaycastWhileNotFoundConstructionCustomPlacer(screenRay, RAYCAST_DISTANCE, itemProperties.ConstructionTypeName, out hitPos);
				if (null != foundCustomTemplatePlacer)
				{
					if (itemProperties.ConstructionTypeName == "wallplaced")
					{
						//wall
						var template = HandsController.InstantiatedWeapon.GetComponent<ConstructionCustomTemplate>();
						// Wall-placed items also need the template to report CanInstall; if it
						// does not, nothing is placed and no unit is spent.
						if (template.CanInstall)
						{
							foundCustomTemplatePlacer.MainObject.PlaceCustomObject(SelectedItem.Item, foundCustomTemplatePlacer, hitPos);
							ReduceItemAmount(1);
						}
					}
					else
					{
						// Non-wall types always pass a null hit point to PlaceCustomObject,
						// matching the update path where they snap to the placer's position.
						hitPos = null;
						foundCustomTemplatePlacer.MainObject.PlaceCustomObject(SelectedItem.Item, foundCustomTemplatePlacer, hitPos);
						ReduceItemAmount(1);
					}
				}
			}
		}

		/**
     * Raycasts repeatedly until a matching custom construction placer is found
     */
		public ConstructionCustomPartPlacer RaycastWhileNotFoundConstructionCustomPlacer(
			UnityEngine.Ray ray, float dist, string constructionCustomTypeName, out UnityEngine.Vector3? hitPos, int maxIterations = 4)
		{
			// Each rejected collider is disabled and remembered, so the next cast along the same
			// ray reaches whatever lies behind it; every exit re-enables those colliders. Example
			// with the default 4: an ordinary placer, then a custom placer that rejects the type,
			// then a matching custom placer returns the third hit on the third cast.
			int iter = maxIterations;
			UnityEngine.RaycastHit hitData;
			List<UnityEngine.Collider> colliders = new List<UnityEngine.Collider>();
			for (; iter > 0; iter--)
			{
				if (Player.WorldInteractionController.RaycastIgnorePlayer(ray, out hitData, dist))
				{
					// hitPos holds the latest hit point, including hits that are later skipped; a
					// miss or running out of iterations sets it to Vector3.zero instead.
					hitPos = hitData.point;
					// Terrain stops the search: nothing behind it is examined and null is
					// returned.
					if (hitData.collider is UnityEngine.TerrainCollider)
					{
						foreach (var col in colliders)
						{
							col.enabled = true;
						}
						return null;
					}


					var _findConstructionCustomPlacer = hitData.collider.gameObject.GetComponent<ConstructionCustomPartPlacer>();
					if (null != _findConstructionCustomPlacer)
					{
						// Custom part found
						if (_findConstructionCustomPlacer.CanPlaceHere(constructionCustomTypeName))
						{
							foreach (var col in colliders)
							{
								col.enabled = true;
							}
							return _findConstructionCustomPlacer;
						}
						// miss this part cuz can't place here
						colliders.Add(hitData.collider);
						hitData.collider.enabled = false;
						continue;
					}

					// Ordinary placers are skipped because only custom placers are accepted here.
					var _findConstructionPlacer = hitData.collider.gameObject.GetComponent<ConstructionPartPlacer>();
					if (null != _findConstructionPlacer)
					{
						// Common place found!!   miss this part cuz we need custom part!
						colliders.Add(hitData.collider);
						hitData.collider.enabled = false;
						continue;
					}

					// Any other collider blocks the ray and ends the search with null.
					foreach (var col in colliders)
					{
						col.enabled = true;
					}
					return null;
				
				}
				else
				{
					hitPos = UnityEngine.Vector3.zero;
					foreach (var col in colliders)
					{
						col.enabled = true;
					}
					return null;
				}
			}
			// Reached when every iteration hit a skipped placer; with maxIterations 0 the loop
			// never runs and this is the only exit.
			hitPos = UnityEngine.Vector3.zero;
			foreach (var col in colliders)
			{
				col.enabled = true;
			}
			return null;
			
		}
	}
}
