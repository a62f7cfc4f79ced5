/*
 * Wraps the Play Games real-time multiplayer API: sign-in, creating or accepting a room with one
 * opponent, and exchanging game messages. The instance is passed as the room listener, so the
 * platform calls its room callbacks. Those callbacks report status through ShowMpStatus and, on
 * connection, set LocalMpGameWasStarted and call UpdateListener and OnRoomConnectedAction. Every
 * message begins with a protocol-version byte and a type character, followed by fields written
 * with BitConverter in the platform's byte order. Incoming messages are filtered by sender,
 * decoded by type, and forwarded to UpdateListener, or for 'J', decrypted and handed to the JSON
 * messages manager.
 */
using System.Collections.Generic;
using System.Linq;
using Controllers;
using UI;
using Tools.WorkWithFiles;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System;

namespace Multiplayer
{
	public class GooglePlayGamesMultiplayerController : RealTimeMultiplayerListener
	{
		public MPLobbyListener LobbyListener;
		public MPUpdateListener UpdateListener;
		/// <summary>
		/// Set by SetupMultiplayerGame; incoming messages whose sender equals it are ignored.
		/// </summary>
		public string MyParticipantId;

		public Action<bool> OnRoomConnectedAction;

		/// <summary>
		/// Minimum and maximum are both 1, so every room created here holds exactly two players.
		/// </summary>
		const uint MinimumOpponents = 1;
		const uint MaximumOpponents = 1;
		const uint GameVariation = 0;

		/// <summary>
		/// The send methods other than SendEncryptedJsonMessage do nothing while this is false; a
		/// successful room connection sets it and OnLeftRoom clears it.
		/// </summary>
		public bool LocalMpGameWasStarted;

		/// <summary>
		/// Maps a sender's participant id to the name passed to UpdateListener; messages from ids
		/// not in this map are dropped.
		/// </summary>
		public Dictionary<string, string> GPlayNameToCommon = new Dictionary<string, string>();

		//messages received data

		private const byte ProtocolVersion = 1;

		//world item create message
		private const int WorldItemMessageLength = 30;
		List<byte> _worldItemMessage; 

		//remove world item message
		private const int RemoveWorldItemMessageLength = 1 + 1 + 4;
		List<byte> _removeWorldItemMessage; 

		//animation message
		private const int AnimationMessageLength = 1 + 1 + 4;
		List<byte> _animationMessage;

		//actions message
		private const int ActionMessageLength = 1 + 1 + 4 + 4;
		List<byte> _actionMessage;

		//update message
		private const int UpdateMessageLength = 1 + 1 + 4*6;
		/// <summary>
		/// 26 bytes: the 2-byte header plus six 4-byte floats.
		/// </summary>
		List<byte> _updateMessage;

		//host info message
		private const int HostInfoMessageLength = 1 + 1;
		List<byte> _hostInfoMessage;
	
		//json message
		//не определяем длину, не очень обработано
		List<byte> _jsonMessage; 

		private GameManager _gameManager;

		private static Action<bool> ui;

		/// <summary>
		/// Buffers are pre-sized to their fixed message lengths and reused; the JSON buffer is
		/// allocated on each send because its length varies.
		/// </summary>
		public GooglePlayGamesMultiplayerController(GameManager gameManager)
		{
			_gameManager = gameManager;
			_updateMessage = new List<byte>(UpdateMessageLength);
			_animationMessage = new List<byte>(AnimationMessageLength);
			_actionMessage = new List<byte>(ActionMessageLength);
			_worldItemMessage = new List<byte>(WorldItemMessageLength);
			_removeWorldItemMessage = new List<byte>(RemoveWorldItemMessageLength);
			_hostInfoMessage = new List<byte>(HostInfoMessageLength);
		}

		public void TrySilentSignIn()
		{
			if (!PlayGamesPlatform.Instance.localUser.authenticated)
			{
				// The true argument asks for silent sign-in; the result is only logged.
				PlayGamesPlatform.Instance.Authenticate((success) =>
				{
					if (success)
					{
						Debug.Log("Silently signed in! Welcome " + PlayGamesPlatform.Instance.localUser.userName);
					}
					else
					{
						Debug.Log("Oh... we're not signed in.");
					}
				}, true);
			}
			else
			{
				Debug.Log("We're already signed in");
			}
		}

		public void SignOut()
		{
			PlayGamesPlatform.Instance.SignOut();
		}

		public bool IsAuthenticated()
		{
			return PlayGamesPlatform.Instance.localUser.authenticated;
		}

		public void StartFriendsInvitation()
		{
			PlayGamesPlatform.Instance.RealTime.CreateWithInvitationScreen(
				MinimumOpponents, MaximumOpponents, GameVariation, this);
		}

		public void AcceptFriendInvite()
		{
			PlayGamesPlatform.Instance.RealTime.AcceptFromInbox(this);
		}

		public List<Participant> GetAllPlayers()
		{
			return PlayGamesPlatform.Instance.RealTime.GetConnectedParticipants();
		}

		public string GetMyParticipantId()
		{
			return PlayGamesPlatform.Instance.RealTime.GetSelf().ParticipantId;
		}


		/// <summary>
		/// Sends one status line to the debug log, the in-game console and, when set, the lobby.
		/// </summary>
		void ShowMpStatus(string message)
		{
			Debug.Log(message);
			ConsoleLogger.Instance.ShowLogText(message);

			if (LobbyListener != null)
			{
				LobbyListener.SetLobbyStatusMessage(message);
			}
		}


		public void OnRoomSetupProgress(float percent)
		{
			ShowMpStatus("We are " + percent + "% done with setup");
		}

		/// <summary>
		/// The flag is set before SetupMultiplayerGame runs, so sends made from inside it are not
		/// blocked.
		/// </summary>
		public void OnRoomConnected(bool success)
		{
			if (success)
			{
				ShowMpStatus("We are connected to the room!");
				LocalMpGameWasStarted = true;

				if (UpdateListener != null)
				{
					UpdateListener.SetupMultiplayerGame();
				}
				else
				{
					ShowMpStatus("UpdateListener is null.");
				}

				if (OnRoomConnectedAction != null)
				{
					OnRoomConnectedAction(true);
				}
			}
			else
			{
				ShowMpStatus("Uh-oh. Encountered some error connecting to the room.");
			}
		}

		public void OnLeftRoom()
		{
			ShowMpStatus("We have left the room. We should probably perform some clean-up tasks.");
			LocalMpGameWasStarted = false;
		}

		public void OnParticipantLeft(Participant participant)
		{
			ShowMpStatus("Player " + participant.ParticipantId + " has left.");
		}

		public void OnPeersConnected(string[] participantIds)
		{
			foreach (string participantID in participantIds)
			{
				ShowMpStatus("Player " + participantID + " has joined.");
			}
		}

		public void OnPeersDisconnected(string[] participantIds)
		{
			foreach (string participantID in participantIds)
			{
				ShowMpStatus("Player " + participantID + " has left.");
			}
		}


		public void OnRealTimeMessageReceived(bool isReliable, string senderId, byte[] data)
		{
			if (MyParticipantId == senderId)
			{
				return;
			}

			if (data == null || data.Length < 2)
			{
				return;
			}

			string senderName;
			// senderId is checked for null before TryGetValue, because a Dictionary throws on a
			// null key.
			if (senderId == null || !GPlayNameToCommon.TryGetValue(senderId, out senderName))
			{
				return;
			}

			//обрабатываем сообщение
			char messageType = (char) data[1];

			//обработаем данные о позиции игрока
			if (messageType == 'U')
			{
				// Byte 0 is not read; byte 1 picks the handler, and each fixed type needs its
				// exact length. For 'U', that is 26 bytes with position floats at offsets 2, 6 and
				// 10 and rotation floats at 14, 18 and 22.
				if (data.Length != UpdateMessageLength)
				{
					return;
				}

				float posX = BitConverter.ToSingle(data, 0 + 2);
				float posY = BitConverter.ToSingle(data, 4 + 2);
				float posZ = BitConverter.ToSingle(data, 8 + 2);

				float rotX = BitConverter.ToSingle(data, 12 + 2);
				float rotY = BitConverter.ToSingle(data, 16 + 2);
				float rotZ = BitConverter.ToSingle(data, 20 + 2);

				if (UpdateListener != null)
				{
					UpdateListener.UpdateReceived(senderName, posX, posY, posZ, rotX, rotY, rotZ);
				}
			}
			else if (messageType == 'A')
			{
				if (data.Length != AnimationMessageLength)
				{
					return;
				}

				int animType = BitConverter.ToInt32(data, 0 + 2);
				Debug.Log("Player " + senderName + " using animation:" + animType);

				if (UpdateListener != null)
				{
					UpdateListener.AnimationUpdateReceived(senderName, animType);
				}
			}
			else if (messageType == 'D')
			{
				if (data.Length != ActionMessageLength)
				{
					return;
				}

				int animType = BitConverter.ToInt32(data, 0 + 2);
				int objectId = BitConverter.ToInt32(data, 4 + 2);
				Debug.Log("Player " + senderName + " making action:" + animType + " on object: " + objectId);

				if (UpdateListener != null)
				{
					UpdateListener.ActionUpdateReceived(senderName, animType, objectId);
				}
			}
			else if (messageType == 'H')
			{
				// Host info has no payload, so it must be exactly the 2 header bytes.
				if (data.Length != HostInfoMessageLength)
				{
					return;
				}

				if (UpdateListener != null)
				{
					UpdateListener.HostInfoReceived(senderName);
				}
			}
			else if (messageType == 'J')
			{
				// Needs at least the header and the 4-byte length field.
				if (data.Length < 4 + 2)
				{
					return;
				}

				int messageLength = BitConverter.ToInt32(data, 0 + 2);
				// The length counts chars of 2 bytes each; for example, a 106-byte message has
				// room for (106 − 6) / 2 = 50 chars, so a length of 51 or a negative length is
				// rejected.
				if (messageLength < 0 || messageLength > (data.Length - 4 - 2) / 2)
				{
					return;
				}

				string jsonText = string.Empty;
				
				for (int i = 0; i < messageLength; i++)
				{
					// Char i is rebuilt from the 2 bytes at offset 6 + 2i.
					jsonText += BitConverter.ToChar(data, 4 + 2 + 2*i);
				}
				string decrJsonText = AES.Decrypt(jsonText, "");
				_gameManager.DataManager.JsonMessagesManager.JsonMessageReceived(decrJsonText);
			}
		}

		public void SendMyUpdate(Vector3 position, Vector3 rotation)
		{
			if (!LocalMpGameWasStarted)
			{
				return;
			}

			_updateMessage.Clear();

			//first send start byte
			//the second is a message type - "U" here for "Update"
			_updateMessage.Add(ProtocolVersion);
			_updateMessage.Add((byte) 'U');

			//add position bytes
			_updateMessage.AddRange(BitConverter.GetBytes(position.x));
			_updateMessage.AddRange(BitConverter.GetBytes(position.y));
			_updateMessage.AddRange(BitConverter.GetBytes(position.z));

			//add rotation bytes
			_updateMessage.AddRange(BitConverter.GetBytes(rotation.x));
			_updateMessage.AddRange(BitConverter.GetBytes(rotation.y));
			_updateMessage.AddRange(BitConverter.GetBytes(rotation.z));

			//now get bytes as byte[]
			byte[] msgToSend = _updateMessage.ToArray();

			// The first argument false selects unreliable delivery for position updates.
			PlayGamesPlatform.Instance.RealTime.SendMessageToAll(false, msgToSend);
		}

		public void SendMyAnimationUpdate(int animationType)
		{
			if (!LocalMpGameWasStarted)
			{
				return;
			}

			_animationMessage.Clear();

			//first send protocol version
			//the second is a message type - "A" here for "Animation use"
			_animationMessage.Add(ProtocolVersion);
			_animationMessage.Add((byte)'A');

			//now add animation type parameter
			_animationMessage.AddRange(BitConverter.GetBytes(animationType));

			//now get bytes as byte[]
			byte[] msgToSend = _animationMessage.ToArray();

			PlayGamesPlatform.Instance.RealTime.SendMessageToAll(false, msgToSend);
		}

		public void SendMyActionUpdate(int actionType, int targetObjectId)
		{
			if(!LocalMpGameWasStarted)
			{
				return;
			}

			_actionMessage.Clear();

			//first send protocol version
			//the second is a message type - "D" here for "Do action"
			_actionMessage.Add(ProtocolVersion);
			_actionMessage.Add((byte)'D');

			//now add action type parameter
			_actionMessage.AddRange(BitConverter.GetBytes(actionType));

			//and object id, that we are working with
			_actionMessage.AddRange(BitConverter.GetBytes(targetObjectId));

			//now get bytes as byte[]
			byte[] msgToSend = _actionMessage.ToArray();

			PlayGamesPlatform.Instance.RealTime.SendMessageToAll(false, msgToSend);
		}

		public void SendImHostInfo()
		{
			if (!LocalMpGameWasStarted)
			{
				return;
			}

			_hostInfoMessage.Clear();

			//first send protocol version
			//the second is a message type - "H" here for "Host info"
			_hostInfoMessage.Add(ProtocolVersion);
			_hostInfoMessage.Add((byte)'H');
			
			//now get bytes as byte[]
			byte[] msgToSend = _hostInfoMessage.ToArray();

			// Host info is sent reliably.
			PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msgToSend);
		}

		/// <summary>
		/// Not gated by LocalMpGameWasStarted. The encrypted text goes out as header, a 4-byte char
		/// count, then 2 bytes per char; for example, 40 chars make 2 + 4 + 80 = 86 bytes.
		/// </summary>
		public void SendEncryptedJsonMessage(string jsonText)
		{
			string enrcText = AES.Encrypt(jsonText, "<MULTIPLAYER_ENCRYPTION_KEY>");
			int length = enrcText.Length;
			_jsonMessage = new List<byte>(2 + 4 + 2 * length);

			//первый байт - версия протокола
			_jsonMessage.Add(ProtocolVersion);
			//второй байт - код (J - json message)
			_jsonMessage.Add((byte)'J');
			_jsonMessage.AddRange(BitConverter.GetBytes(length));
			//далее побайтно строчка Json
			for (int i = 0; i < length; i++)
			{
				_jsonMessage.AddRange(BitConverter.GetBytes(enrcText[i]));
			}

			//now get bytes as byte[]
			byte[] msgToSend = _jsonMessage.ToArray();

			PlayGamesPlatform.Instance.RealTime.SendMessageToAll(true, msgToSend);
			ConsoleLogger.Instance.ShowLogText("Message Json send");
		}

		public void SetupMultiplayerGame()
		{
			// The cached id is what OnRealTimeMessageReceived compares against to skip the local
			// player's own messages.
			MyParticipantId = GetMyParticipantId();
			List<Participant> allPlayers = GetAllPlayers();

			for (int i = 0; i < allPlayers.Count - 1; i++)
			{
				string participant = allPlayers[i].ParticipantId;
				if (participant != MyParticipantId)
				{
				}
			}
		}
	}
}
