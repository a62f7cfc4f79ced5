/*
 * Lets a player pick up and put down a ground-placed object. The subclass also lets the object
 * take hits and be removed when its hit points run out. Grab hangs the object under the player's
 * carry point and makes its rigidbody kinematic, and Place restores the saved parent and turns
 * physics back on. The rigidbody is cached by InitMainData on both the template path and the
 * save-model path.
 */
namespace Assets.Scripts.Models.Interactive {
	using Assets.Scripts.Controllers.Characters.PlayerControllers;
	using Assets.Scripts.Models.Interactive.Interfaces;
	using Assets.Scripts.Models.Items;
	using Assets.Scripts.Models.SaveModels.NewSaveSystem;

	using UnityEngine;

	public class SimpleMoveable : GroundPlacedBase, IMoveable {
		/// <summary>
		/// When true, Grab refuses and returns false, so the object stays where it is.
		/// </summary>
		public bool LockMoving;

		private Transform _oldParentTransform;
		private Rigidbody _rigidbody;

		protected override void OnInitialize( TemplateBase template ) {
			base.OnInitialize( template );

			this.InitMainData();
			this._isInitialized = true;
		}

		protected override void SetBaseSaveModel( BaseComponentsSaveModel saveModel ) {
			base.SetBaseSaveModel( saveModel );

			this.InitMainData();
		}

		public bool Grab( PlayerViewController player ) {
			if( this.LockMoving ) {
				return false;
			}

			// The previous parent is kept so that Place can return the object to the same
			// hierarchy.
			this._oldParentTransform = this.transform.parent;
			this.transform.parent = player.WorldInteractionController.CarryObjectPoint.transform;
			this.transform.localPosition = Vector3.zero;
			this.transform.localRotation = Quaternion.identity;
			// Kinematic mode stops physics from pulling the carried object away from the carry
			// point.
			if( this._rigidbody != null ) {
				this._rigidbody.isKinematic = true;
			}
			return true;
		}

		public bool Place() {
			this.transform.parent = this._oldParentTransform;
			if( this._rigidbody != null ) {
				this._rigidbody.isKinematic = false;
			}
			return true;
		}

		private void InitMainData() {
			this._rigidbody = this.GetComponent<Rigidbody>();
		}
	}

	public class SimpleMoveableHitable : SimpleMoveable, Controllers.World.Base.IHitable {
		public Controllers.World.Base.MaterialType MaterialType = Controllers.World.Base.MaterialType.Wood;

		protected override void OnInitialize( TemplateBase template ) {
			base.OnInitialize( template );

			// Current and maximum hit points both start at the item's condition maximum.
			this._currentHp = this._maxHp = this.BaseItem.ConditionProperties.MaxConditionPoints;
		}

		public void Hit( ItemBase item, float damageCoeff, Vector3? hitPos = null ) {
			// Damage is the item's damage points times the coefficient, so 20 points at 0.5 remove
			// 10 hp.
			this._currentHp -= item.BaseProperties.DamagePoints * damageCoeff;
			if( this._currentHp <= 0 ) {
				this.SelfDestroy();
			}
		}

		public Controllers.World.Base.MaterialType GetMaterialType() {
			return this.MaterialType;
		}

		public float GetCurrentHp() {
			return this._currentHp;
		}

		public void SetCurrentHp( float hp ) {
			this._currentHp = hp;
		}

		public void SetMaxHp( float newHp ) {
			this._maxHp = newHp;
		}

		public float GetMaxHp() {
			return this._maxHp;
		}

		public bool NeedShowDamage() {
			return true;
		}

		public TemplateBase GetTemplate() {
			return this.BaseItem;
		}

		private void SelfDestroy() {
			Models.MultiplayerWorld.WorldObjectsPool.RemoveGroundPlacedItem( this.GlobalId );
		}
	}
}
