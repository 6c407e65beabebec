/*
 * Declares the callbacks a game overrides to receive plugin events: rating-prompt choices, billing
 * results, ad lifecycle, game-service sign-in, saved state, achievements, quests, requests,
 * leaderboard scores, alerts and nearby messages. Every method is virtual with an empty body, so a
 * subclass overrides only the events it needs and the rest are dropped. An instance is reached
 * through PrivateHandler's static handler field, which decodes each incoming string into the typed
 * arguments declared here before calling the matching method.
 */
using System;
using System.Collections.Generic;

namespace AndroidPlugin {
	/// <summary>
	/// Abstract only to require a subclass; nothing here is abstract, so an empty subclass is a
	/// valid handler that ignores every event.
	/// </summary>
	public abstract class EventHandler {
		
		public virtual void Zalrivia_onAsk4RateClickYes() {}

		public virtual void Zalrivia_onAsk4RateClickNeverAgain() {}

		public virtual void Zalrivia_onAsk4RateClickLater() {}

		/// <summary>
		/// key is the received string unchanged; no parsing happens before this call.
		/// </summary>
		public virtual void Zalrivia_AppOfTheDayReady(string key) {}
		
		/// <summary>
		/// yesNo is likewise the raw received text, not a parsed boolean.
		/// </summary>
		public virtual void Inapp_onBillingSupported(string yesNo) {}

		public virtual void Inapp_onEmptyOrder() {}

		public virtual void Inapp_onItemPurchaseOK(string itemId) {}
		
		public virtual void Inapp_onItemPurchaseNOK(string itemId) {}
		
		public virtual void Inapp_onItemPurchaseRefunded(string itemId) {}
		
		/// <summary>
		/// Every Adskit index arrives as text and goes through int.Parse first, so a non-numeric
		/// value throws before any override runs.
		/// </summary>
		public virtual void Adskit_onInterstitialAdLoaded(int index) {}
		
		public virtual void Adskit_onInterstitialAdClosed(int index) {}
		
		public virtual void Adskit_onVideoLoaded(int index) {}
		
		public virtual void Adskit_onVideoClosed(int index) {}
		
		public virtual void Adskit_onVideoReward(int index) {}
		
		public virtual void Adskit_onVideoAdFailedToLoad(int index) {}
		
		public virtual void Adskit_onVideoAdLeftApplication(int index) {}
		
		public virtual void Adskit_onVideoAdOpened(int index) {}
		
		public virtual void Adskit_onVideoStarted(int index) {}
		
		public virtual void GameServices_onSignInFailed() {}

		public virtual void GameServices_onSignInSucceeded() {}

		public virtual void GameServices_onSignInCanceled() {}

		/// <summary>
		/// localData and serverData come from length-prefixed fields and are null, not empty
		/// arrays, when their length is zero or less.
		/// </summary>
		public virtual void GameServices_onStateConflict(int stateKey, String resolvedVersion, byte[] localData, byte[] serverData) {}

		public virtual void GameServices_onStateLoaded(int statusCode, int stateKey, byte[] data) {}
		
		public virtual void GameServices_onAchievementsLoaded(int statusCode, List<GameServices.Achievements.Achievement> data) {}
		
		public virtual void GameServices_onQuestCompleted(GameServices.Quests.Quest quest) {}
		
		/// <summary>
		/// statusCode here is always 0, because the decoder reads no status for this event.
		/// </summary>
		public virtual void GameServices_onQuestEventResult(int statusCode, List<GameServices.Events.Event> data) {}
		
		public virtual void GameServices_onQuestsLoaded(int statusCode, List<GameServices.Quests.Quest> data) {}
		
		public virtual void GameServices_onQuestsClicked(GameServices.Quests.Quest quest) {}
		
		public virtual void GameServices_onSnapshotLoaded(byte[] data) {}
		
		public virtual void GameServices_onRequestRemoved(String requestId) {}

		public virtual void GameServices_onRequestReceived(GameServices.Requests.GameRequest request) {}
		
		public virtual void GameServices_onRequestSent(int result) {}
		
		public virtual void GameServices_onRequestUpdated(List<GameServices.Requests.GameRequest> requests) {}
		
		public virtual void GameServices_onLeaderboardsScoresLoaded(int statusCode, List<GameServices.Leaderboards.Score> scores) {}
		
		public virtual void Core_onAlertsLoaded(List<Alerts.Alert> alerts) {}
		
		public virtual void GameServices_onNearbyMessage(byte[] data) {}

		/// <summary>
		/// status is a parsed integer cast to the enum, so a value the enum does not name still
		/// arrives unchanged.
		/// </summary>
		public virtual void GameServices_onNearbyStatusChanged(GameServices.Nearby.Status status) {}
	}
} // namespace
