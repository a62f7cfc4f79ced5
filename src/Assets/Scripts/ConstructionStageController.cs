/*
 * Tracks one stage of a structure built on a foundation through six placement slots (four walls,
 * ceiling, stairs). Each slot pairs a BoxCollider with the GameObject placed there. A filled slot
 * keeps its collider disabled, so CanPlace refuses it, while an empty slot's collider follows
 * construction mode. Init must run before any placement, since CheckMaxStage calls into
 * ParentFoundation. Filling a slot on the foundation's topmost stage asks the foundation for
 * another stage, and destroying the foundation tears down every placed part and then this stage.
 */
using System;
using Models.MapConstructions;
using UnityEngine;
using Random = UnityEngine.Random;

public class ConstructionStageController : MonoBehaviour
{
	public BoxCollider UWallCollider;
	public BoxCollider DWallCollider;
	public BoxCollider LWallCollider;
	public BoxCollider RWallCollider;
	public BoxCollider CeilingCollider;
	public BoxCollider StairsCollider;
	public GameObject UWall;
	public GameObject DWall;
	public GameObject LWall;
	public GameObject RWall;
	public GameObject Ceiling;
	public GameObject Stairs;
	public int StageId;
	/// <summary>
	/// Set by Init; CheckMaxStage reads its CurrentMaxStage and calls AddStage, so it must be
	/// assigned before any part is placed.
	/// </summary>
	public ConstructionFoundationController ParentFoundation { get; private set; }

	private ConstructionSquare _parentSquare;
	/// <summary>
	/// Last value passed to UpdateConstructionMode; PartWasDestroyed uses it to decide whether a
	/// freed slot's collider becomes selectable again.
	/// </summary>
	private bool _constructionMode;

	public void Init(ConstructionSquare parentSquare, int stageId, ConstructionFoundationController parentFoundation)
	{
		_parentSquare = parentSquare;
		ParentFoundation = parentFoundation;
		StageId = stageId;
	}

	/// <summary>
	/// The part goes into the slot whose collider matches, and that collider is disabled so
	/// CanPlace rejects the slot afterwards. The part's marker is linked to this stage even when no
	/// slot matches.
	/// </summary>
	public void SetConstructionPart(GameObject part, BoxCollider colliderToReplace)
	{
		if (colliderToReplace == UWallCollider)
		{
			UWallCollider.enabled = false;
			UWall = part;
			CheckMaxStage();
		}
		if (colliderToReplace == DWallCollider)
		{
			DWallCollider.enabled = false;
			DWall = part;
			CheckMaxStage();
		}
		if (colliderToReplace == LWallCollider)
		{
			LWallCollider.enabled = false;
			LWall = part;
			CheckMaxStage();
		}
		if (colliderToReplace == RWallCollider)
		{
			RWallCollider.enabled = false;
			RWall = part;
			CheckMaxStage();
		}
		if (colliderToReplace == CeilingCollider)
		{
			CeilingCollider.enabled = false;
			Ceiling = part;
			CheckMaxStage();
		}
		if (colliderToReplace == StairsCollider)
		{
			StairsCollider.enabled = false;
			Stairs = part;
			CheckMaxStage();
		}

		part.GetComponent<ConstructionPartMarker>().Init(this);
	}

	public void CheckMaxStage()
	{
		// With every slot empty the stage holds nothing, so it never grows the foundation.
		if (UWall == null && DWall == null && LWall == null && RWall == null && Ceiling == null && Stairs == null)
		{
			return;
		}
		// Only the topmost stage asks for a new one. With CurrentMaxStage 2, filling a wall on
		// stage 2 calls AddStage, while filling one on stage 1 does nothing.
		if (ParentFoundation.CurrentMaxStage == StageId)
		{
			ParentFoundation.AddStage();
		}
	}

	/// <summary>
	/// Shows or hides the colliders of empty slots for placing. Filled slots are skipped, so their
	/// colliders stay disabled.
	/// </summary>
	public void UpdateConstructionMode(bool enableColliders)
	{
		_constructionMode = enableColliders;
		if (UWall == null)
		{
			UWallCollider.enabled = enableColliders;
		}
		if (DWall == null)
		{
			DWallCollider.enabled = enableColliders;
		}
		if (LWall == null)
		{
			LWallCollider.enabled = enableColliders;
		}
		if (RWall == null)
		{
			RWallCollider.enabled = enableColliders;
		}
		if (Ceiling == null)
		{
			CeilingCollider.enabled = enableColliders;
		}
		if (Stairs == null)
		{
			StairsCollider.enabled = enableColliders;
		}
	}

	/// <summary>
	/// True only when the collider belongs to one of this stage's slots and is currently enabled,
	/// meaning the slot is empty and selectable. A collider from another stage returns false.
	/// </summary>
	public bool CanPlace(BoxCollider colliderToPlace)
	{
		if (colliderToPlace == UWallCollider && UWallCollider.enabled)
		{
			return true;
		}
		if (colliderToPlace == DWallCollider && DWallCollider.enabled)
		{
			return true;
		}
		if (colliderToPlace == LWallCollider && LWallCollider.enabled)
		{
			return true;
		}
		if (colliderToPlace == RWallCollider && RWallCollider.enabled)
		{
			return true;
		}
		if (colliderToPlace == CeilingCollider && CeilingCollider.enabled)
		{
			return true;
		}
		if (colliderToPlace == StairsCollider && StairsCollider.enabled)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Unlike UpdateConstructionMode, this enables every empty slot's collider whatever the stored
	/// construction mode is.
	/// </summary>
	public void UpdateColliders()
	{
		UWallCollider.enabled = UWall == null;
		DWallCollider.enabled = DWall == null;
		LWallCollider.enabled = LWall == null;
		RWallCollider.enabled = RWall == null;
		CeilingCollider.enabled = Ceiling == null;
		StairsCollider.enabled = Stairs == null;
	}

	/// <summary>
	/// Frees the first slot holding the part's GameObject; its collider comes back only in
	/// construction mode. A part found in no slot changes nothing.
	/// </summary>
	public void PartWasDestroyed(ConstructionPartMarker part)
	{
		if (UWall == part.gameObject)
		{
			UWall = null;
			UWallCollider.enabled = _constructionMode;
			return;
		}
		if (DWall == part.gameObject)
		{
			DWall = null;
			DWallCollider.enabled = _constructionMode;
			return;
		}
		if (LWall == part.gameObject)
		{
			LWall = null;
			LWallCollider.enabled = _constructionMode;
			return;
		}
		if (RWall == part.gameObject)
		{
			RWall = null;
			RWallCollider.enabled = _constructionMode;
			return;
		}
		if (Ceiling == part.gameObject)
		{
			Ceiling = null;
			CeilingCollider.enabled = _constructionMode;
			return;
		}
		if (Stairs == part.gameObject)
		{
			Stairs = null;
			StairsCollider.enabled = _constructionMode;
		}
	}

	/// <summary>
	/// Each filled slot is cleared through PartWasDestroyed before its part destroys itself, so the
	/// references are empty before the objects go away. Then the stage's own GameObject is
	/// destroyed.
	/// </summary>
	public void FoundationDestroyed()
	{
		if (UWall != null)
		{
			var uwallPart = UWall.GetComponent<ConstructionPartMarker>();
			PartWasDestroyed(uwallPart);
			uwallPart.SelfDestroy();
		}
		if (DWall != null)
		{
			var dwalPart = DWall.GetComponent<ConstructionPartMarker>();
			PartWasDestroyed(dwalPart);
			dwalPart.SelfDestroy();
		}
		if (LWall != null)
		{
			var lwallPart = LWall.GetComponent<ConstructionPartMarker>();
			PartWasDestroyed(lwallPart);
			lwallPart.SelfDestroy();
		}
		if (RWall != null)
		{
			var rwallPart = RWall.GetComponent<ConstructionPartMarker>();
			PartWasDestroyed(rwallPart);
			rwallPart.SelfDestroy();
		}
		if (Ceiling != null)
		{
			var cealPart = Ceiling.GetComponent<ConstructionPartMarker>();
			PartWasDestroyed(cealPart);
			cealPart.SelfDestroy();
		}
		if (Stairs != null)
		{
			var stairPart = Stairs.GetComponent<ConstructionPartMarker>();
			PartWasDestroyed(stairPart);
			stairPart.SelfDestroy();
		}
		_parentSquare = null;
		Destroy(gameObject);
	}

	private void DestroyChildObject(GameObject go)
	{
		Destroy(go);
	}
}
