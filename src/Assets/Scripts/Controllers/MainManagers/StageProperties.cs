/*
 * Holds one stage's duration and minimum, maximum and average frame rates; ToString formats only
 * the three frame-rate values.
 */
namespace Controllers.MainManagers {
    public struct StageProperties {
        public int DurationInSeconds;
        public int MinFps;
        public int MaxFps;
        public int AverageFps;

        public override string ToString() {
            return string.Format("Min = {0}; Max = {1}; Average = {2};",
                MinFps, MaxFps, AverageFps);
        }
    }
}
