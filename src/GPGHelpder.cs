/*
 * Wraps the Google Play Games platform behind Unity's Social API for the menu and in-game scenes.
 * Start configures and activates the platform, and every other call goes through Social, so Start
 * must run first. Each public action checks sign-in and, if signed out, signs in and reruns itself
 * from the login callback. Leaderboard reporting sends five scores at once and opens the
 * leaderboard screen only after all five report success, tracked by shared flags; achievements are
 * unlocked outright by name.
 */
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using GooglePlayGames.BasicApi;

public class GPGHelpder : MonoBehaviour
{
	/// <summary>
	/// One flag per leaderboard report; all five must be true before the leaderboard screen opens,
	/// and any failed report clears them all.
	/// </summary>
	private bool starsScoreAdded = false;
	private bool easyScoreAdded = false;
	private bool midScoreAdded = false;
	private bool hardScoreAdded = false;
	private bool expertScoreAdded = false;

	void Start()
	{



		PlayGamesPlatform.DebugLogEnabled = true; // if you want to see gpg service debugging logs


		// Builds a default configuration with no extra options; InitializeInstance must come
		// before Activate, which makes Play Games the platform behind Social.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder().Build();
		PlayGamesPlatform.InitializeInstance(config);



		try{
			// Exceptions are only logged, so the component keeps running whether or not activation
			// worked.
			PlayGamesPlatform.Activate();
		} catch(System.Exception e){
			Debug.Log ("BUG: \n" + e.Message);
		}
		
		
	}

	/// <summary>
	/// Callback type used to resume an action after a successful sign-in, such as OnShowLeaderBoard
	/// rerunning itself.
	/// </summary>
	public delegate void AfterLogin();


	/// <summary>
	/// Only on success does it tick the menu's auto-login checkbox (when auto-login was off) and
	/// run the callback; on failure the callback never runs. Needs a MenuScript on the same object.
	/// </summary>
	public void LogIn (AfterLogin callback)
	{
		try{
			Social.localUser.Authenticate(success =>	{
				if (success){
					if (!MenuScript.autoLogInActivated){
						GetComponent<MenuScript>().autoLogInCheckBox.isOn = true;
					}
					
					callback();  // Run callback function. For eg. UpdateLeaderBoard
				}
				else{
					Debug.Log("Login failed");
				}
				
			});} catch(System.Exception e){
				Debug.Log ("BUG: \n" + e.Message);
			}
	}

	public void OnlyLogIn (){

		// Silent sign-in that runs only when auto-login is already on; a failed attempt unticks
		// the checkbox so it shows auto-login as off.
		if (MenuScript.autoLogInActivated){
			try{
				Social.localUser.Authenticate(success =>	{
					if (success){


					}else{
						if(MenuScript.autoLogInActivated){
							GetComponent<MenuScript>().autoLogInCheckBox.isOn = false;
						}
						Debug.Log("Login failed");
					}
				
				});} catch(System.Exception e){
					Debug.Log ("BUG: \n" + e.Message);
				}
		}
		
	}


	// UPDATE LEADERBOARD


	public void OnShowLeaderBoard()
	{
		if (!Social.localUser.authenticated)
		{
			Debug.Log("Not authenticated");
			LogIn(OnShowLeaderBoard); // Run LogIn and once that is successful, run Leaderboard again (the else block)
		}
		else
		{
			OnAddScoresToLeaderBoard(); // Update leaderboard and show it
		}
	}

	public void OnAddScoresToLeaderBoard()
	{
		if (Social.localUser.authenticated) {
			
			Debug.Log("Authenticated. Trying to add scores to leaderboard");
			// Reads the star total back from the menu's text label, so it throws if that label is
			// not a plain integer; the difficulty scores come from static MenuScript fields.
			int totalStars = int.Parse((FindObjectOfType(typeof(MenuScript)) as MenuScript).totalStarsText.text);

			// Report Scores to the leaderboard
			Social.ReportScore(totalStars, "YOUR_LEADERBOARD_ID_TOTAL_STARS", success =>
				{
					
					if (success){
						starsScoreAdded = true;
						// Each success sets its own flag and calls scoreAdded, so whichever report
						// finishes last, in any order, opens the leaderboard.
						scoreAdded();
						

					}else{
						Debug.Log("Update Score Fail");
						restartFlags();
					}
				});
			Social.ReportScore(MenuScript.easyRunner, "YOUR_LEADERBOARD_ID_EASY_RUNNER", success =>
				{
					if (success){
						easyScoreAdded = true;
						scoreAdded();
						

					}else{
						Debug.Log("Update Score Fail");
						restartFlags();
					}
				});
			Social.ReportScore(MenuScript.midRunner, "YOUR_LEADERBOARD_ID_MID_RUNNER", success =>
				{
					
					if (success){
						midScoreAdded = true;
						scoreAdded();
						

					}else{
						Debug.Log("Update Score Fail");
						restartFlags();
					}
				});
			Social.ReportScore(MenuScript.hardRunner, "YOUR_LEADERBOARD_ID_HARD_RUNNER", success =>
				{
					
					if (success){
						hardScoreAdded = true;
						scoreAdded();
						

					}else{
						Debug.Log("Update Score Fail");
						restartFlags();
					}
				});
			Social.ReportScore(MenuScript.expertRunner, "YOUR_LEADERBOARD_ID_EXPERT_RUNNER", success =>
				{
					
					if (success){
						expertScoreAdded = true;
						scoreAdded();
						
						
					}else{
						Debug.Log("Update Score Fail");
						restartFlags();
					}
				});



		
		}else {
			Debug.Log("Not authenticated");
			LogIn(OnAddScoresToLeaderBoard);
			// Runs as soon as LogIn starts, not after it finishes, so flags are cleared before the
			// retried report begins.
			restartFlags();
		}
	}

	//////////////  ACHIEVEMENTS  ///////////////////

	public void showAchievements(){
		if (!Social.localUser.authenticated)
		{
			Debug.Log("Not authenticated");
			LogIn(showAchievements); // Run LogIn and once that is successful, show achievements again (the else block)
		}
		else
		{
			Social.ShowAchievementsUI ();
		}
	}

	/// <summary>
	/// Unlocks the achievement matching name by reporting 100 percent, completing it in one call;
	/// report results are ignored. When signed out it signs in first and retries through
	/// inGameScenesLogin.
	/// </summary>
	public void reportProgress (string name){

		if (!Social.localUser.authenticated)
		{
			this.inGameScenesLogin(name);
		}else {
			switch (name) {
			case  "tournament completed" :


					Social.ReportProgress("YOUR_ACHIEVEMENT_ID_TOURNAMENT_COMPLETED", 100.0f, success => {
						if (success) {
							
						}
					});


				break;
			case  "10 easy runner" :
				
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_10_EASY_RUNNER", 100.0f, success => {
					if (success) {
						
					}
				});
				
				
				break;
			case  "10 mid runner" :
				
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_10_MID_RUNNER", 100.0f, success => {
					if (success) {
						
					}
				});
				
				
				break;
			case  "10 hard runner" :
				
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_10_HARD_RUNNER", 100.0f, success => {
					if (success) {
						
					}
				});
				
				
				break;
			case  "10 expert runner" :
				
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_10_EXPERT_RUNNER", 100.0f, success => {
					if (success) {
						
					}
				});
				
				
				break;
			case  "5 easy runner" :
				
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_5_EASY_RUNNER", 100.0f, success => {
					if (success) {
						
					}
				});
				
				
				break;
			case  "5 mid runner" :
				
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_5_MID_RUNNER", 100.0f, success => {
					if (success) {
						
					}
				});
				
				
				break;
			case  "5 hard runner" :
				
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_5_HARD_RUNNER", 100.0f, success => {
					if (success) {
						
					}
				});
				
				
				break;
			case  "5 expert runner" :
				
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_5_EXPERT_RUNNER", 100.0f, success => {
					if (success) {
						
					}
				});
				
				
				break;
			case  "characters" :
				
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_CHARACTERS", 100.0f, success => {
					if (success) {
						
					}
				});
				
				
				break;
			case  "stages" :
				
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_STAGES", 100.0f, success => {
					if (success) {
						
					}
				});
				
				
				break;
			case  "500+" :
				
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_500", 100.0f, success => {
					if (success) {
						
					}
				});
				
				
				break;
			case  "1000+" :
				
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_1000", 100.0f, success => {
					if (success) {
						
					}
				});
				
				
				break;
			case  "5000+" :
				
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_5000", 100.0f, success => {
					if (success) {
						
					}
				});
				
				
				break;
			case  "10000+" :
				
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_10000", 100.0f, success => {
					if (success) {
						
					}
				});
				
				
				break;
			case  "15000+" :
				
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_15000", 100.0f, success => {
					if (success) {
						
					}
				});
				
				break;
			case  "20000+" :
				
				
				Social.ReportProgress("YOUR_ACHIEVEMENT_ID_20000", 100.0f, success => {
					if (success) {
						
					}
				});

				break;
			// Unrecognised names report nothing.
			default:
				break;
			}
		}
	}


	/// <summary>
	/// Signs in without touching the menu checkbox; on success reportProgress reruns and takes the
	/// signed-in branch, on failure the achievement is dropped.
	/// </summary>
	private void inGameScenesLogin(string name){

		try{
			Social.localUser.Authenticate(success =>	{
				if (success){
					this.reportProgress(name);
				}
				else{
					Debug.Log("Login failed");
				}
				
			});} catch(System.Exception e){
				Debug.Log ("BUG: \n" + e.Message);
			}
	}

	/// <summary>
	/// Opens the leaderboard only when all five flags are set, clearing them first so the next
	/// round starts from false.
	/// </summary>
	private void scoreAdded (){
		if (starsScoreAdded && easyScoreAdded && midScoreAdded && hardScoreAdded && expertScoreAdded){
			this.restartFlags();
			Social.ShowLeaderboardUI();
		}
	}

	private void restartFlags (){
		starsScoreAdded = false;
		easyScoreAdded = false;
		midScoreAdded = false;
		hardScoreAdded = false;
		expertScoreAdded = false;
	}

	/// <summary>
	/// The cast holds only once Start's Activate has run; otherwise it throws InvalidCastException.
	/// </summary>
	public void OnLogOut()
	{
		((PlayGamesPlatform) Social.Active).SignOut(); // Logout
	}








}
