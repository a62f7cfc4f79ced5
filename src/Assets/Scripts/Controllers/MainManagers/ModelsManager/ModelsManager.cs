// The program's callers reach the game's data as ModelsManager.ModelsData.X with only
// "using Controllers.MainManagers;" in scope; this names the namespace for all of them.
global using ModelsManager = Controllers.MainManagers.ModelsManager;
