namespace Controllers.Multiplayer
{
    /// <summary>
    /// Where this game stands in multiplayer: alone (Default), hosting the game, or connected to a host.
    /// </summary>
    public enum MultiplayerControllerState
    {
        Default,
        Host,
        Connected
    }
}
