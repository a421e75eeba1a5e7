using UnityEngine;

using GooglePlayGames;

/// <summary>
/// Drives the Google Play button sprite from the Triangle button and the user's sign-in state.
/// </summary>
public class AchievementHandlerAndroid : MonoBehaviour {

	//a variable to display our sprites in game
	UISprite icon;

	//Local reference to our controller singleton
	GamepadController pad;

	//Names of the 3 states in which our button can be
	string NameIconOn = "googleplay_on";
	string NameIconOff = "googleplay_off";
	string NameIconPressed = "googleplay_pressed";

	// Use this for initialization
	void Start () {
		icon = GetComponent<UISprite>();
		icon.spriteName = NameIconOff;

		pad = GamepadController.Instance;

		//if there is an available service we activate googleplay
		if (Social.Active != null) {
			Debug.Log ("Activating Social");
			// Play Games has to be registered as the Social platform before Authenticate uses it.
			PlayGamesPlatform.Activate ();
		}

		//If the user is not autheticated we show the globe as off
		if (!Social.localUser.authenticated) {
			// The icon stays off until the authentication callback reports success.
			LogIn ();
		} else {
			icon.spriteName = NameIconOn;
		}
	}
	
	// Update is called once per frame
	void Update () {
		//if we press Y button
		if (pad.IsPressed (Controls.Button.Triangle, ControllerDirector.Instance.CurrentController)) {
			//Show Pressed State
			OnPress(true);
		}

		//if we release Y button
		if (pad.IsReleased (Controls.Button.Triangle, ControllerDirector.Instance.CurrentController)) {
			//Return to the corresponding state
			OnPress (false);
		}
	}

	void OnPress(bool isDown){

		//if we are pressing the icon
		if (isDown) {
			//we show it in a different state
			icon.spriteName = NameIconPressed;
		} else if (Social.localUser.authenticated) {
			//if the current user is authenticated we show the on state and show
			//the achievements menu
			icon.spriteName = NameIconOn;
			// A release only opens the achievements UI when the user is already signed in;
			// otherwise it retries sign-in.
			ShowAchievementsMenu ();
		} else {
			//if the current user is not authenticated we log in
			icon.spriteName = NameIconOff;
			LogIn ();
		}
	}

	/// <summary>
	/// Try to log in by the user into google play services
	/// </summary>
	void LogIn(){
		Debug.Log ("Trying to authenticate the user");
		// The callback may run after this method returns, so the sprite changes only on success.
		Social.localUser.Authenticate ((bool success) => {
			Debug.Log ("authentication success = " + success);
			//if error connecting to googleplay the sprite does not change
			if (success){
				icon.spriteName = NameIconOn;
			}
		});
	}

	/// <summary>
	/// show the achievements menu.
	/// </summary>
	void ShowAchievementsMenu(){
		Debug.Log ("Trying to show achievement menu");
		Social.ShowAchievementsUI ();

	}

	/// <summary>
	/// Try to log out the user of googleplay.
	/// </summary>
	void LogOut(){
		Debug.Log ("Trying to show achievement menu");
		((PlayGamesPlatform)Social.Active).SignOut ();
	}
}
