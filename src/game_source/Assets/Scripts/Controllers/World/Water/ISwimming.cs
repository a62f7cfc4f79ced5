namespace Controllers.World.Water
{
    /// <summary>
    /// An object that can enter and leave water volumes.
    /// </summary>
    public interface ISwimming
    {
        void OnInWaterState(WaterVolumeController currentVolumeController);

        void OnLeftWaterState();
    }
}
