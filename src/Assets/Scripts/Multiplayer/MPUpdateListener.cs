namespace Multiplayer
{
    /// <summary>
    /// Gets what the other players of a multiplayer game send: their moves, animations, actions and host info.
    /// </summary>
    public interface MPUpdateListener
    {
        void SetupMultiplayerGame();

        void UpdateReceived(string senderId, float posX, float posY, float posZ, float rotX, float rotY, float rotZ);

        void AnimationUpdateReceived(string senderId, int animationType);

        void ActionUpdateReceived(string senderId, int actionType, int targetObjectId);

        void HostInfoReceived(string senderId);
    }
}
