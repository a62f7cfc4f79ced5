namespace Controllers.Characters.PlayerControllers
{
    // The state of the settings of the craft that the player prepares.
    public enum CraftSettingsState
    {
        Ok,
        /// <summary>
        /// Checked first, so it is reported even when resources are also missing.
        /// </summary>
        NeedWorkbench,
        NotEnoughResources
    }
}
