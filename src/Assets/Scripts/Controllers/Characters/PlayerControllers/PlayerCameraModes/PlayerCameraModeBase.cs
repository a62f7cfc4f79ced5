/*
 * Holds one camera setup (clip distances, fog start fraction, fog and background colours, and
 * clear flags) that PlayerCameraFxController applies to its cameras.
 */
using UnityEngine;

namespace Controllers.Characters.PlayerControllers.PlayerCameraModes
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
