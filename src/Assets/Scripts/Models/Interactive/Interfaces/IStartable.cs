using Controllers.MainManagers.ModelViewEvent;

namespace Models.Interactive.Interfaces
{
    /// <summary>
    /// A device that processes items (oven, furnace, well, ...): it is started and stopped from its panel
    /// </summary>
    public interface IStartable
    {
        void StartAction();

        void StopAction();

        /// <summary>
        /// Finishes the current processing iteration at once
        /// </summary>
        void SkipIteration();

        ItemProcessStatus GetWorkStatus();

        ModelViewEventLink GetModelViewEventLink();
    }
}
