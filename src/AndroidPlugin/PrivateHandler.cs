/*
 * Receives plugin events as single strings and turns each into a call on the game's EventHandler.
 * Every public method takes one string, the signature a Unity message sent by name to a GameObject
 * needs, so method names must match the names used by the sender. Simple events forward the string
 * itself or int.Parse of it; structured events treat the string as base64, decode it with
 * RawStreamReader in a fixed field order, and pass the resulting values or lists on. All methods
 * share the static handler field: when it is null the payload is still logged and, for structured
 * events, still decoded, but nothing is delivered.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AndroidPlugin {
	internal class PrivateHandler : MonoBehaviour {

		/// <summary>
		/// Static, so it is shared by every instance of this component; set it before events
		/// arrive, since an event that comes while it is null is lost and not replayed.
		/// </summary>
		public static EventHandler handler = null;

		/// <summary>
		/// The incoming string is only logged; the handler method takes no argument.
		/// </summary>
		public void Zalrivia_onAsk4RateClickYes(string param) {
			if (Core.DEBUG) Debug.Log(">> Zalrivia_onAsk4RateClickYes : " + param);
			if (handler != null)
				handler.Zalrivia_onAsk4RateClickYes();
		}

		public void Zalrivia_onAsk4RateClickNeverAgain(string param) {
			if (Core.DEBUG) Debug.Log(">> Zalrivia_onAsk4RateClickNeverAgain : " + param);
			if (handler != null)
				handler.Zalrivia_onAsk4RateClickNeverAgain();
		}

		public void Zalrivia_onAsk4RateClickLater(string param) {
			if (Core.DEBUG) Debug.Log(">> Zalrivia_onAsk4RateClickLater : " + param);
			if (handler != null)
				handler.Zalrivia_onAsk4RateClickLater();
		}

		/// <summary>
		/// Unlike the rating callbacks, this one forwards the received string as the key.
		/// </summary>
		public void Zalrivia_AppOfTheDayReady(string param) {
			if (Core.DEBUG) Debug.Log(">> Zalrivia_AppOfTheDayReady : " + param);
			if (handler != null) {
				handler.Zalrivia_AppOfTheDayReady(param);
			}
		}
		
		public void GameServices_onSignInFailed(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onSignInFailed : " + param);
			if (handler != null)
				handler.GameServices_onSignInFailed();
		}

		public void GameServices_onSignInSucceeded(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onSignInSucceeded : " + param);
			if (handler != null)
				handler.GameServices_onSignInSucceeded();
		}

		public void GameServices_onSignInCanceled(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onSignInCanceled : " + param);
			if (handler != null)
				handler.GameServices_onSignInCanceled();
		}

		/// <summary>
		/// Payload order is int32 key, length-prefixed UTF-8 string, then two length-prefixed byte
		/// arrays; changing the sender's order breaks every field after the first difference.
		/// </summary>
		public void GameServices_onStateConflict(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onStateConflict : " + param);
			// Decoding happens before the null check on handler, so a string that is not valid
			// base64 throws FormatException even when no handler is set.
			using(RawStreamReader rsr = new RawStreamReader(param)) {
				int stateKey = rsr.ReadInt32();
				String resolvedVersion = rsr.ReadString();
				byte[] localData = rsr.ReadByteArray();
				byte[] serverData = rsr.ReadByteArray();
				// Closing before the call is harmless to the handler, because ReadString and
				// ReadBytes return new objects that do not refer to the stream.
				rsr.Close();
				if (handler != null)
					handler.GameServices_onStateConflict(stateKey, resolvedVersion, localData, serverData);
			}
		}

		public void GameServices_onStateLoaded(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onStateLoaded : " + param);
			using(RawStreamReader rsr = new RawStreamReader(param)) {
				int statusCode = rsr.ReadInt32();
				int stateKey = rsr.ReadInt32();
				byte[] data = rsr.ReadByteArray();
				rsr.Close();
				if (handler != null)
					handler.GameServices_onStateLoaded(statusCode, stateKey, data);
			}
		}

		/// <summary>
		/// Layout is int32 status, int32 count, then that many achievements, each of which carries
		/// two extra int32 step fields only when its type is incremental.
		/// </summary>
		public void GameServices_onAchievementsLoaded(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onAchievementsLoaded : " + param);
			List<GameServices.Achievements.Achievement> list = new List<GameServices.Achievements.Achievement>();
			using(RawStreamReader rsr = new RawStreamReader(param)) {
				int statusCode = rsr.ReadInt32();
				int length = rsr.ReadInt32();
				// The loop stops at the count or at the end of the data, whichever comes first: a
				// count of 5 with 3 complete records yields 3 items, while a record cut short
				// inside a string throws EndOfStreamException.
				for (int i = 0; i < length && rsr.Position < rsr.Length; i++) {
					list.Add(rsr.ReadAchievement());
				}
				rsr.Close();
				if (handler != null)
					handler.GameServices_onAchievementsLoaded(statusCode, list);
			}
		}

		/// <summary>
		/// Billing events pass the raw string through; the item id is not decoded.
		/// </summary>
		public void Inapp_onBillingSupported(string param) {
			if (Core.DEBUG) Debug.Log(">> Inapp_onBillingSupported : " + param);
			if (handler != null)
				handler.Inapp_onBillingSupported(param);
		}

		public void Inapp_onEmptyOrder(string param) {
			if (Core.DEBUG) Debug.Log(">> Inapp_onEmptyOrder : " + param);
			if (handler != null)
				handler.Inapp_onEmptyOrder();
		}

		public void Inapp_onItemPurchaseOK(string param) {
			if (Core.DEBUG) Debug.Log(">> Inapp_onItemPurchaseOK : " + param);
			if (handler != null)
				handler.Inapp_onItemPurchaseOK(param);
		}

		public void Inapp_onItemPurchaseNOK(string param) {
			if (Core.DEBUG) Debug.Log(">> Inapp_onItemPurchaseNOK : " + param);
			if (handler != null)
				handler.Inapp_onItemPurchaseNOK(param);
		}

		public void Inapp_onItemPurchaseRefunded(string param) {
			if (Core.DEBUG) Debug.Log(">> Inapp_onPurchaseRefunded : " + param);
			if (handler != null)
				handler.Inapp_onItemPurchaseRefunded(param);
		}
		
		public void Adskit_onInterstitialAdLoaded(string param) {
			if (Core.DEBUG) Debug.Log(">> Adskit_onInterstitialAdLoaded : " + param);
			// int.Parse sits inside the null check, so a bad number only throws when a handler is
			// set.
			if (handler != null)
				handler.Adskit_onInterstitialAdLoaded(int.Parse(param));
		}

		public void Adskit_onInterstitialAdClosed(string param) {
			if (Core.DEBUG) Debug.Log(">> Adskit_onInterstitialAdClosed : " + param);
			if (handler != null)
				handler.Adskit_onInterstitialAdClosed(int.Parse(param));
		}
		
		public void Adskit_onVideoLoaded(string param) {
			if (Core.DEBUG) Debug.Log(">> Adskit_onVideoLoaded : " + param);
			if (handler != null)
				handler.Adskit_onVideoLoaded(int.Parse(param));
		}

		public void Adskit_onVideoClosed(string param) {
			if (Core.DEBUG) Debug.Log(">> Adskit_onVideoClosed : " + param);
			if (handler != null)
				handler.Adskit_onVideoClosed(int.Parse(param));
		}
		
		public void Adskit_onVideoReward(string param) {
			if (Core.DEBUG) Debug.Log(">> Adskit_onVideoReward : " + param);
			if (handler != null)
				handler.Adskit_onVideoReward(int.Parse(param));
		}
		
		public void Adskit_onVideoAdFailedToLoad(string param) {
			if (Core.DEBUG) Debug.Log(">> Adskit_onVideoAdFailedToLoad : " + param);
			if (handler != null)
				handler.Adskit_onVideoAdFailedToLoad(int.Parse(param));
		}
		
		public void Adskit_onVideoAdLeftApplication(string param) {
			if (Core.DEBUG) Debug.Log(">> Adskit_onVideoAdLeftApplication : " + param);
			if (handler != null)
				handler.Adskit_onVideoAdLeftApplication(int.Parse(param));
		}
		
		public void Adskit_onVideoAdOpened(string param) {
			if (Core.DEBUG) Debug.Log(">> Adskit_onVideoAdOpened : " + param);
			if (handler != null)
				handler.Adskit_onVideoAdOpened(int.Parse(param));
		}
		
		public void Adskit_onVideoStarted(string param) {
			if (Core.DEBUG) Debug.Log(">> Adskit_onVideoStarted : " + param);
			if (handler != null)
				handler.Adskit_onVideoStarted(int.Parse(param));
		}
		
		/// <summary>
		/// Unlike the game-service lists, this payload has no status field: it starts directly with
		/// the int32 count.
		/// </summary>
		public void Core_onAlertsLoaded(string param) {
			if (Core.DEBUG) Debug.Log(">> Core_onAlertsLoaded : " + param);
			List<Alerts.Alert> list = new List<Alerts.Alert>();
			using(RawStreamReader rsr = new RawStreamReader(param)) {
				int length = rsr.ReadInt32();
				for (int i = 0; i < length && rsr.Position < rsr.Length; i++) {
					list.Add(rsr.ReadAlert());
				}
				rsr.Close();
				if (handler != null)
					handler.Core_onAlertsLoaded(list);
			}
		}

		/// <summary>
		/// The payload has no status value; only the count and events are read.
		/// </summary>
		public void GameServices_onQuestEventResult(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onQuestEventResult : " + param);
			List<GameServices.Events.Event> events = new List<GameServices.Events.Event>();
			using(RawStreamReader rsr = new RawStreamReader(param)) {
				// Stays 0 for every call, since nothing in the payload is read into it.
				int statusCode = 0;
				int length = rsr.ReadInt32();
				for (int i = 0; i < length && rsr.Position < rsr.Length; i++) {
					events.Add(rsr.ReadEvent());
				}
				rsr.Close();
				if (handler != null)
					handler.GameServices_onQuestEventResult(statusCode, events);
			}
		}

		/// <summary>
		/// A single quest with no count prefix; ReadQuest also consumes exactly one milestone.
		/// </summary>
		public void GameServices_onQuestCompleted(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onQuestCompleted : " + param);
			using(RawStreamReader rsr = new RawStreamReader(param)) {
				GameServices.Quests.Quest quest = rsr.ReadQuest();
				rsr.Close();
				if (handler != null)
					handler.GameServices_onQuestCompleted(quest);
			}
		}

		public void GameServices_onQuestsClicked(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onQuestsClicked : " + param);
			using(RawStreamReader rsr = new RawStreamReader(param)) {
				GameServices.Quests.Quest quest = rsr.ReadQuest();
				rsr.Close();
				if (handler != null)
					handler.GameServices_onQuestsClicked(quest);
			}
		}

		public void GameServices_onQuestsLoaded(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onQuestsLoaded : " + param);
			List<GameServices.Quests.Quest> quests = new List<GameServices.Quests.Quest>();
			using(RawStreamReader rsr = new RawStreamReader(param)) {
				int statusCode = rsr.ReadInt32();
				int length = rsr.ReadInt32();
				for (int i = 0; i < length && rsr.Position < rsr.Length; i++) {
					quests.Add(rsr.ReadQuest());
				}
				rsr.Close();
				if (handler != null)
					handler.GameServices_onQuestsLoaded(statusCode, quests);
			}
		}

		/// <summary>
		/// The snapshot is one length-prefixed byte array; a length of zero or less reaches the
		/// handler as null.
		/// </summary>
		public void GameServices_onSnapshotLoaded(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onSnapshotLoaded : " + param);
			using(RawStreamReader rsr = new RawStreamReader(param)) {
				byte[] data = rsr.ReadByteArray();
				rsr.Close();
				if (handler != null)
					handler.GameServices_onSnapshotLoaded(data);
			}
		}

		/// <summary>
		/// The request id is the raw string, not base64.
		/// </summary>
		public void GameServices_onRequestRemoved(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onRequestRemoved : " + param);
			if (handler != null)
				handler.GameServices_onRequestRemoved(param);
		}

		public void GameServices_onRequestReceived(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onRequestReceived : " + param);
			using(RawStreamReader rsr = new RawStreamReader(param)) {
				GameServices.Requests.GameRequest data = rsr.ReadGameRequest();
				rsr.Close();
				if (handler != null)
					handler.GameServices_onRequestReceived(data);
			}
		}

		/// <summary>
		/// The result code arrives as decimal text.
		/// </summary>
		public void GameServices_onRequestSent(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onRequestSent : " + param);
			if (handler != null)
				handler.GameServices_onRequestSent(int.Parse(param));
		}
		
		/// <summary>
		/// The count here is a two-byte int16, not the int32 the other lists use; for example bytes
		/// 02 00 give a count of 2, and the sender must write two bytes.
		/// </summary>
		public void GameServices_onRequestUpdated(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onRequestUpdated : " + param);
			List<GameServices.Requests.GameRequest> list = new List<GameServices.Requests.GameRequest>();
			using(RawStreamReader rsr = new RawStreamReader(param)) {
				int length = rsr.ReadInt16();
				for (int i = 0; i < length && rsr.Position < rsr.Length; i++) {
					list.Add(rsr.ReadGameRequest());
				}
			}
			// Called after the using block, so the stream is already disposed; the list holds only
			// decoded copies.
			if (handler != null)
				handler.GameServices_onRequestUpdated(list);
		}
		
		/// <summary>
		/// Status is four bytes but the count is two, so the score records start at offset 6.
		/// </summary>
		public void GameServices_onLeaderboardsScoresLoaded(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onLeaderboardsScoresLoaded : " + param);
			List<GameServices.Leaderboards.Score> list = new List<GameServices.Leaderboards.Score>();
			using(RawStreamReader rsr = new RawStreamReader(param)) {
				int statusCode = rsr.ReadInt32();
				int length = rsr.ReadInt16();
				for (int i = 0; i < length && rsr.Position < rsr.Length; i++) {
					list.Add(rsr.ReadScore());
				}
				if (handler != null)
					handler.GameServices_onLeaderboardsScoresLoaded(statusCode, list);
			}
		}

		/// <summary>
		/// The message is one length-prefixed byte array; an empty message arrives as null.
		/// </summary>
		public void GameServices_onNearbyMessage(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onNearbyMessage : " + param);
			using(RawStreamReader rsr = new RawStreamReader(param)) {
				byte[] data = rsr.ReadByteArray();
				if (handler != null)
					handler.GameServices_onNearbyMessage(data);
			}
		}

		/// <summary>
		/// The status is plain decimal text cast to the enum, not base64.
		/// </summary>
		public void GameServices_onNearbyStatusChanged(string param) {
			if (Core.DEBUG) Debug.Log(">> GameServices_onNearbyStatusChanged : " + param);
			if (handler != null)
				handler.GameServices_onNearbyStatusChanged((GameServices.Nearby.Status)int.Parse(param));
		}
	}
} // namespace
