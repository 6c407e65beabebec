/*
 * Receives callbacks from the Android plugin's EventHandler and routes them into the game.
 * App-of-the-day readiness enables a frame on Home and forwards the key to an optional button.
 * Sign-in results update Home's Google game center display and, on success, request cloud state
 * key 0, whose data is passed to CloudManager. Purchase success goes to InAppManager, and a refund
 * clears RemoveAdd and refreshes the UI of the loaded scene. Rating-prompt, billing-support,
 * empty-order, failed-purchase and state-conflict callbacks do nothing here.
 */
using UnityEngine;
using AndroidPlugin;

public class MyEventHandler : EventHandler {
	
	public UISprite GameServicesButton;

	/// <summary>
	/// When true, the next successful sign-in is handled like an automatic one, and the flag is
	/// then cleared.
	/// </summary>
	bool fromPause = false;	
	
	public override void Zalrivia_onAsk4RateClickYes() {}
	
	public override void Zalrivia_onAsk4RateClickNeverAgain() {}
	
	public override void Zalrivia_onAsk4RateClickLater() {}
	
	/// <summary>
	/// Home is looked up without a null check, so this handler needs the Home object to be loaded;
	/// the app-of-the-day button is optional and gets the key only if it is found.
	/// </summary>
	public override void Zalrivia_AppOfTheDayReady(string key) {		
		Debug.Log("------ APP READY");
		GameObject.Find("Home").GetComponent<MainHome>().appofdayFrame.enabled=true;
		GameObject appod=GameObject.Find("NGUIButtonAppOfTheDayAndroid");
		if(appod!=null)
		{
			appod.GetComponent<AppOfTheDay>().AppOfTheDayReady(key);
		}
	}

	#region GameServices	
	
	/// <summary>
	/// A cancelled sign-in and a failed sign-in both show the signed-out state by passing false.
	/// </summary>
	public override void GameServices_onSignInCanceled() {		
		GameObject home = GameObject.Find("Home");
		if(home != null)
			home.GetComponent<MainHome>().UpdateGoogleGameCenter(false);
	}
	
	public override void GameServices_onSignInFailed() {		
		GameObject home = GameObject.Find("Home");
		if(home != null)
			home.GetComponent<MainHome>().UpdateGoogleGameCenter(false);
	}
	
	public override void GameServices_onSignInSucceeded() {
		// The Home buttons are updated only where Home is loaded; the state loads in any scene.
		GameObject home = GameObject.Find("Home");
		// An automatic or resume sign-in passes false and clears both flags. For example, with
		// autoConnect true the first success shows false and sets autoConnect to false, so a later
		// manual success shows true.
		if(GlobalVariables.instance.autoConnect.val || fromPause){			
			if(home != null)
				home.GetComponent<MainHome>().UpdateGoogleGameCenter(false);	
			GlobalVariables.instance.autoConnect.val=false;	
			fromPause = false;		
		}else if(home != null){
			home.GetComponent<MainHome>().UpdateGoogleGameCenter(true);	
		}
		
		/* SNAPSHOTS */
		GameServices.AppState.load(0);
		
	}
	
	/// <summary>
	/// Conflicts are ignored, so neither the local data nor the server data is chosen here.
	/// </summary>
	public override void GameServices_onStateConflict(int stateKey, string resolvedVersion, byte[] localData, byte[] serverData) {
	}
	
	/// <summary>
	/// The data is forwarded regardless of statusCode and stateKey.
	/// </summary>
	public override void GameServices_onStateLoaded(int statusCode, int stateKey, byte[] data) {
		CloudManager.Instance.snapshotLoaded(data);
	}
	
	#endregion
  
   public override void Inapp_onBillingSupported(string yesNo) {
   }

   public override void Inapp_onEmptyOrder() {
   }

   public override void Inapp_onItemPurchaseOK(string itemId) {       
		InAppManager.Instance.OnInApp(true,PluginProps.InAppType.InAppBuyed , itemId);	
   }

  public override void Inapp_onItemPurchaseNOK(string itemId) {       
   }
  
  /// <summary>
  /// RemoveAdd is cleared for any refunded itemId. The UI refresh is chosen by scene name, so in
  /// any other scene only the flag changes.
  /// </summary>
  public override void Inapp_onItemPurchaseRefunded(string itemId) {
	 GlobalVariables.instance.RemoveAdd.val=false;
		  if(Application.loadedLevelName=="Home"){
				GameObject.Find("Home").GetComponent<MainHome>().SetRefund();
		  }else if(Application.loadedLevelName=="Game"){
				GameObject.Find("GameRoot").GetComponent<GameOrientationManager>().ReSetUIs(false);
		  }		
   }
}
