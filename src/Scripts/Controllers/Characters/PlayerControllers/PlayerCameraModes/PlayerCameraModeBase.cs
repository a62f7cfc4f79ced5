/*
 * A plain bundle of settings for one camera mode, read each time the camera controller refreshes
 * the cameras.
 */
using UnityEngine;

namespace Assets.Scripts.Controllers.Characters.PlayerControllers.PlayerCameraModes
{
	public class PlayerCameraModeBase
	{
		public float MainDrawDistance;
		public float FarDrawDistance;
		public float DistPercentWhenStartFog;

		public bool IsFogColorControlledFromOutside;
		public Color FogColor;
		public Color BackgroundColor;
		
		public CameraClearFlags CamClearFlags;
		public CameraClearFlags LongDistCamClearFlags;
	}
}
