// Stand-in for Google Play Games plugin (third-party Unity asset, namespace GooglePlayGames.BasicApi.Multiplayer):
// real-time multiplayer. Nobody is signed in, so no room is ever made or joined: creating or accepting a room
// answers OnRoomConnected(false), there are no participants and nothing is sent.
using System.Collections.Generic;

namespace GooglePlayGames.BasicApi.Multiplayer
{
    public class Participant
    {
        public Participant(string displayName, string participantId)
        {
            DisplayName = displayName;
            ParticipantId = participantId;
        }

        public string DisplayName { get; private set; }

        public string ParticipantId { get; private set; }
    }

    public interface RealTimeMultiplayerListener
    {
        void OnRoomSetupProgress(float percent);

        void OnRoomConnected(bool success);

        void OnLeftRoom();

        void OnParticipantLeft(Participant participant);

        void OnPeersConnected(string[] participantIds);

        void OnPeersDisconnected(string[] participantIds);

        void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data);
    }

    public interface IRealTimeMultiplayerClient
    {
        void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener);

        void AcceptFromInbox(RealTimeMultiplayerListener listener);

        List<Participant> GetConnectedParticipants();

        Participant GetSelf();

        void SendMessageToAll(bool reliable, byte[] data);
    }

    internal class RealTimeMultiplayerClient : IRealTimeMultiplayerClient
    {
        public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, RealTimeMultiplayerListener listener)
        {
            listener.OnRoomConnected(false);
        }

        public void AcceptFromInbox(RealTimeMultiplayerListener listener)
        {
            listener.OnRoomConnected(false);
        }

        public List<Participant> GetConnectedParticipants()
        {
            return new List<Participant>();
        }

        // not in a room
        public Participant GetSelf()
        {
            return null;
        }

        public void SendMessageToAll(bool reliable, byte[] data)
        {
        }
    }
}
