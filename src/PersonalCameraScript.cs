/*
 * Builds and runs one court match for the camera object it sits on, reading and writing match
 * settings through static MenuScript fields. When a scene loads, OnLevelWasLoadedKG sizes the
 * teams and court, spawns the player, one ball per AI character and the AI agents, then a tip or a
 * 3-2-1 countdown leads to startMatch, which clears the loading flag that gates Update. Update
 * follows the player, hands out balls and detects the end, while reduceTimer ends the match on
 * time-out. Either ending scores the match, saves it to a SQLite file through saveBasicInfoOnDB,
 * then animates the score before the end menus.
 */
using System;
using System.Collections.Generic;
using System.Data;

using System.IO;

using UnityEngine;
using Mono.Data.Sqlite;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.UI;
using UnityEngine.Analytics;
using UnityEngine.EventSystems;


using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

/// <summary>
/// Sits on the main camera: other code reaches it through Camera.main, and its own Camera component
/// is handed to every ball it spawns.
/// </summary>
public class PersonalCameraScript : MonoBehaviour {

	/// <summary>
	/// Created with new in Start and used only by scoreAnim, which shows an ad when the session
	/// match counters reach the configured interval.
	/// </summary>
	private MainUnityAds mainUnityAds;

    
	// Prefabs for each agent
	public GameObject boyAgentPrefab;
	public GameObject girlAgentPrefab;
    public GameObject monsterAgentPrefab;
	public GameObject soldierAgentPrefab;
	public GameObject mummyAgentPrefab;
	public GameObject ninjaAgentPrefab;
	public GameObject alienAgentPrefab;
	public GameObject elfAgentPrefab;
	public GameObject spaceManAgentPrefab;
	/// <summary>
	/// Floors rescaled by team size in OnLevelWasLoadedKG; either may be left unassigned because
	/// both are null-checked there.
	/// </summary>
	public GameObject courtFloor;
	public GameObject desertFloor;
	/// <summary>
	/// count1 beeps on each countdown number and on each of the last ten timer seconds; count2
	/// plays once on GO.
	/// </summary>
	public AudioSource count1;
	public AudioSource count2;

	// Balls prefabs
	public GameObject ballPrefab;

	// Audios
	public AudioSource coins;
	public AudioSource clicks;
	public AudioSource win;
	public AudioSource background;

	//Get the current level for further transitions
	private int lvlTo;

	/// <summary>
	/// Seconds between catch-button appearances and how long each stays on screen;
	/// OnLevelWasLoadedKG overwrites both from the opponents' difficulty before startMatch and
	/// hideButtonHandler read them.
	/// </summary>
	private float buttonHandlerIntervalTime = 10f;
	private float buttonHandlerShowTime = 1.5f;

	/// <summary>
	/// Its ButtonHandler receives the player's Shoot component; only its Image and child Text are
	/// toggled to show or hide it.
	/// </summary>
	public GameObject buttonHandler;

	public Canvas pauseMenu;
	public Canvas endMenu;
	public Canvas scoreMenu;
	public Canvas joystickCanvas;
	public Canvas needMatchsCanvas;
	public Canvas cantStartMatchMenu;
	public Canvas buyedMenu;
	public Canvas youDidntSeeMenu;
	public Canvas failLoadingVideoMenu;
	public Canvas tipsMenu;
	public Text cantStartText;
    public Text ScantStartText;
    public Text availableStarsTextOnNeedMatchesCanvas;
	public Text winOrLoseText;
    public Text winOrLose1Text;
    public Text SwinOrLoseText;
    public Text SwinOrLose1Text;
	public Text scoreOnEndMenuText;
    public Text scoreOnEndMenu1Text;
	public Text timeText;
    public Text time1Text;
	public Text pointsText;
    public Text points1Text;
	public Text playAgainText;
    public Text playAgainTextS;
	public Text mainMenuText;
	public Text mainMenuTextS;
    public Text nextLvlText;
    public Text nextLvlTextS;
    public Text completedText;
    public Text completedText1;
    public Text completedTextS;
    public Text completedText1S;
	public Image poisonIconImage;
	public Image specialIconImage;
	public Image fireIconImage;
	public Image iceIconImage;
	public Image heartIconImage;
	public Image heart2IconImage;
	public Image heart3IconImage;
	public Image joystickImg;
	public Image playAgainBtnImg;
	public Image playAgainBtnIcon;
	public Image mainMenuBtnImg;
	public Image mainMenuBtnIcon;
	public Text scoreText;
	public Text score1Text;
	public Text levelText;
	public Text level1Text;
	public Text matchInfoText;
	public Text matchInfoText1;
	public Text matchLvlText;
	public Text matchLvlText1;
	public Text startTimerText;
	public Text startTimerText1;
	public Text bonusText;
	public Text SbonusText;
	public Text catchText;
	public TextMesh timerTextMesh;
	/// <summary>
	/// Indexed in step with MenuScript.arenaTips: tips holds the English texts and Stips the
	/// Spanish ones, so both need at least as many entries as arenaTips.
	/// </summary>
	public List<Text> tips;
	public List<Text> Stips;
	/// <summary>
	/// Flashed one after another by starsAnim and its chained Invoke calls.
	/// </summary>
	public Image star1Image;
	public Image star2Image;
	public Image star3Image;

    // Materials associated to the agents instead
    public Material boyAgentEnemyMaterial;
    public Material girlAgentEnemyMaterial;
    public Material monsterAgentEnemyMaterial;
	public Material soldierAgentEnemyMaterial;
	public Material mummyAgentEnemyMaterial;
	public Material ninjaAgentEnemyMaterial;
	public Material alienAgentEnemyMaterial;
	public Material elfAgentEnemyMaterial;
	public Material spaceManAgentEnemyMaterial;

	/// <summary>
	/// progressBarImg2 shows the fill of the level being played, while progressBarImg starts at the
	/// previous level and is animated up to it by Update after an arena win.
	/// </summary>
	public Image progressBar;
	public Image progressBarImg;
	public Image progressBarImg2;
	public Text arenaLvlText;
	public Text arenaText;
	public Text arenaText1;
	public Text streak;
	public Text streakS;
	public GameObject catchAdvice;
	/// <summary>
	/// Set by showFillBar; Update then advances timeInterpolateBar by 0.01 per frame until the bar
	/// is full.
	/// </summary>
	private bool barAnimate = false;
	/// <summary>
	/// True while scoreAnim counts the score up; playAgain and mainMenu ignore presses until it
	/// clears.
	/// </summary>
	private bool executingStarsAnimation = false;
	private float timeInterpolateBar = 0f;
	/// <summary>
	/// Bar fractions of the 36 arena levels: arenaLVL is the previous level and arenaLVLF the
	/// current one, e.g. 9/36 and 10/36 on level 10.
	/// </summary>
	public float arenaLVL = 0f;
	public float arenaLVLF = 0f;

	// Player gameo object in the game
	public Transform player;
	/// <summary>
	/// Parented to the player once it spawns; its Signal component gets the player and the shared
	/// ball list.
	/// </summary>
	public GameObject arrow;

	// Balls gameobjects in the game
	public List<GameObject> balls;

	// Boolean control with the launch of the intro dialog
	private bool visible;

	// The camera follows a few meters away behind the player object
	private Vector3 position;

	// Skinned mash renderer agents in the game
	public List<GameObject> agents;

	// Posible characters prefabs
	public List<GameObject> playerPrefabs;

	// Powers prefabs
	public GameObject firePower;
	public GameObject icePower;
	public GameObject poisonPower;
	public GameObject lifePower;
	public GameObject specialPower;

	// Court's walls
	public Transform leftWall;
	public Transform rightWall;
	public Transform frontWall;
	public Transform backWall;
	public Transform topWall;
	public Transform midWall;
	public Transform rightAway;
	public Transform leftAway;
	public Transform rightAway1;
	public Transform leftAway1;

	/// <summary>
	/// Lifetime star totals after and before this match, plus total matches, filled by
	/// saveBasicInfoOnDB and compared by showScoreAndEndMenu to pick a rank screen.
	/// </summary>
	private int totalStars = 0;
	private int totalMatchs = 0;
	private int oldTotalStars = 0;
	// Score action variables
	private int currStars = 0;
	/// <summary>
	/// Matches left after this one, as written to the database; zero or less hides the replay
	/// buttons and opens the buy dialog.
	/// </summary>
	private int curr_matchs = 0;
	/// <summary>
	/// Steps left in the camera glide, counted down by riseCameraEffect.
	/// </summary>
	private int it = 0;

	// Counter of hits from opposite team
	public int playerHits = 0;

	// Flag controlling when the battle finish to stop all command signal from robots
	public bool battleFinished = false;

	// Flag controlling if playCoin sound for score animation
	private bool playCoin = true;

	// Flag controlling when the camera effect is being executed
	private bool makingTransition = false;

	// Flag controlling if you are moving from high to low position for camera effect
	private bool downCamera = false;
	/// <summary>
	/// Camera glide settings: itTimes steps between the high, far spot (yTopPos, zBackPos) and the
	/// low, near one (yBottomPos, zFrontPos).
	/// </summary>
	public int itTimes = 30;
	public float yTopPos = 1.9f;
	public float yBottomPos = 1.4f;
	public float zFrontPos = 2.2f;
	public float zBackPos = 4.2f;


	// Flag controlling if the battle scenario was loaded
	public bool loading = true;

	/// <summary>
	/// Lowest spawn height for balls and the height at which power pickups are placed.
	/// </summary>
	private float floor = 0.3f;

	/// <summary>
	/// Only forwarded to analytics in saveBasicInfoOnDB.
	/// </summary>
	public int lifesTaked = 0;
	/// <summary>
	/// Points added per win for each step of MenuScript.streakCounter.
	/// </summary>
	public int streakMultiplier = 10;
	/// <summary>
	/// Keeps saveBasicInfoOnDB and saveBuyMatchesOnDB from opening the database while the other is
	/// running.
	/// </summary>
	private bool connectingToDB = false;
	/// <summary>
	/// Result of the last save, kept so saveBuyMatchesOnDB can restore the right end-menu buttons.
	/// </summary>
	private bool itsAVictory = false;

	/// <summary>
	/// Subscribing here and removing in OnDisable ties the scene-load callback to this component's
	/// active lifetime, so a disabled or destroyed camera stops receiving it.
	/// </summary>
	void OnEnable() {
		// Add the function OnLevelWasLoaded to the scene manager
		SceneManager.sceneLoaded += OnLevelWasLoadedKG;
	}
	
	void OnDisable() {
		// Remove the function OnLevelWasLoaded from the scne manager
		SceneManager.sceneLoaded -= OnLevelWasLoadedKG;
	}

	// Generic level manager
	void OnLevelWasLoadedKG(Scene scene, LoadSceneMode mode) {
		// To instance the player's character and agents
		loading = true;

		// Build index of the loaded scene; playAgain reloads it, and 0 is the scene mainMenu
		// loads, for which the match setup below is skipped.
		lvlTo = scene.buildIndex;



		// In arena mode with arenaIncrement set, team sizes and difficulty come from
		// currTournamentLvl instead of the menu choices; plain arena mode only redraws the
		// progress bar, and other modes hide it.
		if (MenuScript.gameMode == 3 && MenuScript.arenaIncrement) {
			MenuScript.opponentsCountNum = 1;
			MenuScript.alliesCountNum = MenuScript.opponentsCountNum - 1;

			int mainCounter = 1;
			bool toTarget = true;
			int teamCounter = 0;
			int count = 1;
			int lvlCounter = 0;
			// Walks levels 1 to currTournamentLvl - 1 through a nine-level cycle: opponents grow
			// from 1 to 5 with one fewer ally, then allies drop from 3 to 0 against 5, then the
			// cycle restarts one difficulty higher. Trace: level 5 gives 4 allies vs 5, level 6
			// gives 3 vs 5, level 9 gives 0 vs 5, level 10 restarts at 0 vs 1 with lvlCounter 1,
			// and level 36 gives 0 vs 5 at difficulty 3.
			for (mainCounter = 1; mainCounter < MenuScript.currTournamentLvl; mainCounter++) {
				if (toTarget) {
					if (count == 5) {
						toTarget = false;
						teamCounter--;
					} else {
						teamCounter = count;
						count++;
					}
				} else {
					if (teamCounter == 0) {
						toTarget = true;
						count = 1;
						teamCounter = 0;
						lvlCounter++;
					} else {
						teamCounter--;
					}
				}
			}
			// For levels of 1 or more the loop leaves mainCounter equal to currTournamentLvl, so
			// progressBarImg2 shows the level being played and progressBarImg the previous one,
			// e.g. 10/36 and 9/36.
			progressBarImg2.fillAmount = mainCounter/36f;
			progressBarImg.fillAmount = (mainCounter - 1)/36f;
			arenaLVL = (mainCounter - 1)/36f;
			arenaLVLF = mainCounter/36f;
			arenaLvlText.text = "" + mainCounter + "/36";
			// Allies and opponents share the same difficulty index, so one cycle position sets
			// both teams' AI level.
			MenuScript.currAlliesLvl = lvlCounter;
			MenuScript.alliesCountNum = teamCounter;
			MenuScript.currOponnentsLvl = lvlCounter;
			MenuScript.opponentsCountNum = count;
		} else if (MenuScript.gameMode != 3) {
			progressBar.enabled = false;
			progressBarImg.enabled = false;
			progressBarImg2.enabled = false;
			arenaLvlText.enabled = false;
			arenaText.enabled = false;
			arenaText1.enabled = false;
		} else {
			progressBarImg2.fillAmount = MenuScript.currTournamentLvl/36f;
			progressBarImg.fillAmount = (MenuScript.currTournamentLvl - 1)/36f;
			arenaLVL = (MenuScript.currTournamentLvl - 1)/36f;
			arenaLVLF = MenuScript.currTournamentLvl/36f;
			arenaLvlText.text = "" + MenuScript.currTournamentLvl + "/36";
		}
			


		// The player's side adds one for the player, so 0 AI allies against 3 reads as 1 vs 3.
		matchInfoText1.text = matchInfoText.text = "" + (MenuScript.alliesCountNum + 1) + " vs " + MenuScript.opponentsCountNum;
		// Any difficulty index above 2 gets the Expert label.
		if (MenuScript.currOponnentsLvl == 0) {
			matchLvlText1.text = matchLvlText.text = MenuScript.useEnglish == 0 ? "Facil" : "Easy";
		} else if (MenuScript.currOponnentsLvl == 1) {
			matchLvlText1.text = matchLvlText.text = MenuScript.useEnglish == 0 ? "Medio" : "Medium";
		} else if (MenuScript.currOponnentsLvl == 2) {
			matchLvlText1.text = matchLvlText.text = MenuScript.useEnglish == 0 ? "Dificil" : "Hard";
		} else {
			matchLvlText1.text = matchLvlText.text = MenuScript.useEnglish == 0 ? "Experto" : "Expert";
		}

		// Setup runs only in a match scene, and the player is created only when none exists yet.
		if (lvlTo != 0) {
			if (player == null) {
				// Player initital position
				Vector3 playerPos = new Vector3();
				// Each match scene index from 2 to 5 has its own player spawn point; any other
				// index uses the last one.
				if (lvlTo == 2) {
					playerPos = new Vector3(5.61f, -0.040f, 2.12f);
                }
                else if (lvlTo == 3)
                {
                    playerPos = new Vector3(-9.39f, -0.040f, -27.98f);
                } else if (lvlTo == 4) {
					playerPos = new Vector3(26.7f, -0.004f, 16.6f);
				} else if (lvlTo == 5) {
					playerPos = new Vector3(15.51f, -0.004f, -1.0f);
				}else {
					playerPos = new Vector3(6.51f, 0.3f, 3);
                }

				// Instanciate the prefab chosen by the user in its coordinates
				GameObject playerPref = Instantiate(playerPrefabs[MenuScript.currCharacterName], playerPos, Quaternion.identity);
				playerPref.GetComponent<TouchLogic>().cam = Camera.main;
				playerPref.GetComponent<Powers>().itsPractice = false;
			
				// Update settings in prefab
				playerPref.name = "Player";
				// To be used by camera and arrow
				player = playerPref.transform;
				arrow.GetComponent<Signal>().player = player.gameObject;			
				arrow.transform.parent = player;

				// initial update
				position = player.transform.position;
				// Initial camera spot yTopPos above and zBackPos behind the player; Update's
				// follow adds another 0.4 on y.
				position = new Vector3 (position.x, position.y + yTopPos, position.z - zBackPos);
				this.transform.position = position;

				// The catch button fires through the player's Shoot component and stays hidden
				// until showButtonHandler first runs.
				buttonHandler.GetComponent<ButtonHandler>().shootScript = player.GetComponent<Shoot>();
				buttonHandler.GetComponent<Image>().enabled = false;
				buttonHandler.GetComponentInChildren<Text>().enabled = false;
			}
			// Disable the playing commands until the game start
			player.GetComponent<JoystickPlayerController>().enabled = false;
			player.GetComponent<ThirdPersonUserControl>().enabled = false;

			// Show joystick if this option is selected by the user
			joystickCanvas.enabled = MenuScript.useJoystick == 1;
			joystickImg.enabled = MenuScript.useJoystick == 1;

			catchText.text = MenuScript.useEnglish == 1 ? "Catch" : "Atrapar";

			// Update court's dimensions depending on the number of characters for this match
			Vector3 pos = new Vector3();
			float sight = 2f;
            float backWallCaution = 2f;
            float frontWallCaution = 2f;
            float caution = 2f;
			switch(MenuScript.alliesCountNum + MenuScript.opponentsCountNum) {
				case 1:
				case 2:
                    sight = 2.5f;
                    backWallCaution = 2.553f;
                    frontWallCaution = 3.69f;
                    caution = 2.5f;

					if (courtFloor != null) {
						courtFloor.transform.localScale = new Vector3 (0.5395346f, 0.5395346f, 0.5395346f);
					}

					if (desertFloor != null) {
						desertFloor.transform.localScale = new Vector3 (1.937795f, 2.348491f, 2.382443f);
					}
					break;
				case 3:
				case 4:
					sight = 2.0f;
                    backWallCaution = 1.91f;
                    frontWallCaution = 3.06f;
                    caution = 2.0f;

					if (courtFloor != null) {
						courtFloor.transform.localScale = new Vector3 (0.6209914f, 0.6209914f, 0.6209914f);
					}

					if (desertFloor != null) {
						desertFloor.transform.localScale = new Vector3 (2.23719f, 2.613757f, 2.648346f);
					}
					break;
				case 5:
				case 6:
					sight = 1.6f;
                    backWallCaution = 1.35f;
                    frontWallCaution = 2.47f;
                    caution = 1.6f;

					if (courtFloor != null) {
						courtFloor.transform.localScale = new Vector3 (0.6915585f, 0.6915585f, 0.6915585f);
					}

					if (desertFloor != null) {
						desertFloor.transform.localScale = new Vector3 (2.51073f, 2.765774f, 2.765774f);
					}
					break;
				case 7:
				case 8:
					sight = 1.2f;
                    backWallCaution = 0.89f;
                    frontWallCaution = 2.02f;
                    caution = 1.2f;

					if (courtFloor != null) {
						courtFloor.transform.localScale = new Vector3 (0.7498798f, 0.7498798f, 0.7498798f);
					}

					if (desertFloor != null) {
						desertFloor.transform.localScale = new Vector3 (2.77463f, 2.961966f, 2.961966f);
					}
					break;
				case 9:
				case 10:
				case 11:
				case 12:
					sight = 0.8f;
                    backWallCaution = 0.23f;
                    frontWallCaution = 1.4f;
                    caution = 0.8f;

					if (courtFloor != null) {
						courtFloor.transform.localScale = new Vector3 (0.8247542f, 0.8247542f, 0.8247542f);
					}

					if (desertFloor != null) {
						desertFloor.transform.localScale = new Vector3 (2.983567f, 3.171046f, 3.171046f);
					}
					break;
			}

			// These are the limits of the court
			if (MenuScript.currStageName == 0) {
                pos = rightWall.transform.position;
                rightWall.transform.position = new Vector3(pos.x - sight, pos.y, pos.z);
                pos = leftWall.transform.position;
                leftWall.transform.position = new Vector3(pos.x + sight, pos.y, pos.z);
                pos = frontWall.transform.position;
                frontWall.transform.position = new Vector3(pos.x, pos.y, pos.z - frontWallCaution);
                pos = backWall.transform.position;
                backWall.transform.position = new Vector3(pos.x, pos.y, pos.z + backWallCaution);

                pos = rightAway.transform.position;
                rightAway.transform.position = new Vector3(pos.x - sight, pos.y, pos.z - frontWallCaution);
                pos = leftAway.transform.position;
                leftAway.transform.position = new Vector3(pos.x + sight, pos.y, pos.z - frontWallCaution);
                pos = rightAway1.transform.position;
                rightAway1.transform.position = new Vector3(pos.x - sight, pos.y, pos.z + backWallCaution);
                pos = leftAway1.transform.position;
                leftAway1.transform.position = new Vector3(pos.x + sight, pos.y, pos.z + backWallCaution);
            }
            else {
                pos = rightWall.transform.position;
                rightWall.transform.position = new Vector3(pos.x - caution, pos.y, pos.z);
                pos = leftWall.transform.position;
                leftWall.transform.position = new Vector3(pos.x + caution, pos.y, pos.z);
                pos = frontWall.transform.position;
                frontWall.transform.position = new Vector3(pos.x, pos.y, pos.z - caution);
                pos = backWall.transform.position;
                backWall.transform.position = new Vector3(pos.x, pos.y, pos.z + caution);

                pos = rightAway.transform.position;
                rightAway.transform.position = new Vector3(pos.x - caution, pos.y, pos.z - caution);
                pos = leftAway.transform.position;
                leftAway.transform.position = new Vector3(pos.x + caution, pos.y, pos.z - caution);
                pos = rightAway1.transform.position;
                rightAway1.transform.position = new Vector3(pos.x - caution, pos.y, pos.z + caution);
                pos = leftAway1.transform.position;
                leftAway1.transform.position = new Vector3(pos.x + caution, pos.y, pos.z + caution);
            }

			// The normal speed of the screen
			Time.timeScale = 1;

			// To keep track of last selected positions (X and Z)
			List<Vector3> createdNums = new List<Vector3>();

			// Instance a ball for each character in each court area
			for (int i = 0; i < (MenuScript.alliesCountNum + MenuScript.opponentsCountNum); i++) {
				// thirdWallDist is half the court depth minus 1.5, so allies' balls fall in a
				// strip starting at backWall and opponents' in one starting at midWall; y lies
				// between floor and a quarter of the height up to topWall, and x spans the full
				// width from leftWall. Example: end walls 10 apart give a 3.5-unit strip.
				float thirdWallDist = Mathf.Abs(backWall.transform.position.z - frontWall.transform.position.z)/2 - 1.5f;
				float secondDist = Mathf.Abs((topWall.transform.position.y - floor)/4);
				float firstDist = Mathf.Abs(rightWall.transform.position.x - leftWall.transform.position.x);
				// Ramdom new position for ball
				Vector3 xAndZrandNum = new Vector3 (UnityEngine.Random.value * firstDist + leftWall.transform.position.x, UnityEngine.Random.value * secondDist + floor, UnityEngine.Random.value * thirdWallDist + (i < MenuScript.alliesCountNum ? backWall.transform.position.z: midWall.transform.position.z));
				createdNums.Add (xAndZrandNum);

				// Instate the ball in the instanced position with an small diference in Z axis	
				GameObject ball = Instantiate(ballPrefab, new Vector3(xAndZrandNum.x, xAndZrandNum.y, xAndZrandNum.z + (i < MenuScript.alliesCountNum ? 0.6f: -0.6f)), Quaternion.identity);

				BallScript ballScript = ball.GetComponent<BallScript>();
				ballScript.backWall = backWall;
				ballScript.frontWall = frontWall;
				ballScript.cam = this.gameObject.GetComponent<Camera>();
				// The first alliesCountNum balls belong to the player's half; Update's automatic
				// pickup only considers these.
				ballScript.isOnPlayerSide = i < MenuScript.alliesCountNum;

				// Ball instanced object
				ball.gameObject.name += i;

				// Add to the list of balls
				balls.Add(ball);
			}

			// To be used by the singal
			arrow.GetComponent<Signal>().balls = balls;


			// Instanciate the agents in diferent instanced places (A part of it will be controlled by AI)
			for (int i = 0; i < MenuScript.alliesCountNum; i++) {
				// In arena mode the prefab follows currOponnentsLvl (boy or girl at even odds on
				// 0, then monster, mummy, and soldier for anything higher); otherwise each of the
				// nine prefabs has about a one-in-nine chance through the 0.111 steps.
				float randNum = UnityEngine.Random.value;
				GameObject agent;
                if (MenuScript.gameMode == 3) {
                    if (MenuScript.currOponnentsLvl == 0)
                    {
                        if (randNum < 0.5f)
                        {
                            agent = Instantiate(boyAgentPrefab, new Vector3(createdNums[i].x, 0.04f, createdNums[i].z), Quaternion.identity);
                        }
                        else
                        {
                            agent = Instantiate(girlAgentPrefab, new Vector3(createdNums[i].x, 0.04f, createdNums[i].z), Quaternion.identity);
                        }
                    }
                    else if (MenuScript.currOponnentsLvl == 1)
                    {
                        agent = Instantiate(monsterAgentPrefab, new Vector3(createdNums[i].x, 0.04f, createdNums[i].z), Quaternion.identity);
                    }
                    else if (MenuScript.currOponnentsLvl == 2)
                    {
                        agent = Instantiate(mummyAgentPrefab, new Vector3(createdNums[i].x, 0.04f, createdNums[i].z), Quaternion.identity);
                    }
                    else
                    {
                        agent = Instantiate(soldierAgentPrefab, new Vector3(createdNums[i].x, 0.04f, createdNums[i].z), Quaternion.identity);
                    }
                }
                else if (randNum < 0.111f) {
					agent = Instantiate(boyAgentPrefab, new Vector3(createdNums[i].x, 0.2f, createdNums[i].z), Quaternion.identity);
				} else if (randNum < 0.222f) {
                    agent = Instantiate(girlAgentPrefab, new Vector3(createdNums[i].x, 0.2f, createdNums[i].z), Quaternion.identity);
                } else if (randNum < 0.333f) {
                    agent = Instantiate(monsterAgentPrefab, new Vector3(createdNums[i].x, 0.2f, createdNums[i].z), Quaternion.identity);
                } else if (randNum < 0.444f) {
                    agent = Instantiate(soldierAgentPrefab, new Vector3(createdNums[i].x, 0.2f, createdNums[i].z), Quaternion.identity);
                } else if (randNum < 0.555f) {
                    agent = Instantiate(ninjaAgentPrefab, new Vector3(createdNums[i].x, 0.2f, createdNums[i].z), Quaternion.identity);
                } else if (randNum < 0.666f) {
                    agent = Instantiate(alienAgentPrefab, new Vector3(createdNums[i].x, 0.2f, createdNums[i].z), Quaternion.identity);
                } else if (randNum < 0.777f) {
                    agent = Instantiate(mummyAgentPrefab, new Vector3(createdNums[i].x, 0.2f, createdNums[i].z), Quaternion.identity);
                } else if (randNum < 0.888f) {
                    agent = Instantiate(elfAgentPrefab, new Vector3(createdNums[i].x, 0.2f, createdNums[i].z), Quaternion.identity);
                } else {
                    agent = Instantiate(spaceManAgentPrefab, new Vector3(createdNums[i].x, 0.2f, createdNums[i].z), Quaternion.identity);
                }

				// Get first ball, it will be the centered in the court 
				AIMovement agentScript = agent.gameObject.GetComponent<AIMovement>();
				agentScript.ball = balls[i + 1];

				// When the agent is fixed, it allows to start the AI
				agent.gameObject.GetComponent<InitializationScript>().currAction = graphIA.Action.DirectSearch;

				// Disable the AI behaviour until the match started				
				agentScript.enabled = false;

				// This statements indicates the court diemsions to the AI
				agentScript.frontWall = frontWall;
				agentScript.backWall = backWall;
				agentScript.leftWall = leftWall;
				agentScript.rightWall = rightWall;
				// Player-team agents use the away markers at the backWall end (leftAway1,
				// rightAway1); opponents use those at the frontWall end.
				agentScript.leftAway = leftAway1;
				agentScript.rightAway = rightAway1;

				// teamP marks the player's team; reduceTimer counts surviving agents by it.
				agentScript.teamP = true;

				agentScript.balls = balls;

				// An unmatched level string leaves the prefab's own level in place.
				switch(MenuScript.lvls[MenuScript.currAlliesLvl]) {
				case "Easy":
					agent.GetComponent<InitializationScript> ().lvl = InitializationScript.Level.Easy;
					break;
				case "Medium":
					agent.GetComponent<InitializationScript>().lvl = InitializationScript.Level.Medium;
					break;
				case "Hard":
					agent.GetComponent<InitializationScript>().lvl = InitializationScript.Level.Hard;	
					break;
				case "Expert":
					agent.GetComponent<InitializationScript>().lvl = InitializationScript.Level.Expert;
					break;
				}

				// Every agent of both teams is put on layer 8.
				agent.layer = 8;

				// Add agent to list of agents
				agents.Add(agent);
			}

			// Named from the opposing team's view: opponents holds every ally agent plus the
			// player (player last), and allies starts empty and receives each opponent agent
			// below.
			List<GameObject> opponents = new List<GameObject>(agents);
			opponents.Add(player.gameObject);

			List<GameObject> allies = new List<GameObject>();


			// Instanciate the agents in diferent instanced places (A part of it will be controlled by AI)
			for (int i = 0; i < MenuScript.opponentsCountNum; i++) {
				// Opponent agents use the slots after the allies' in createdNums and balls, are
				// always placed at y 0.04 and get an enemy material to tell the teams apart; the
				// prefab choice follows the same rule as for allies.
				float randNum = UnityEngine.Random.value;
				GameObject agent;

				// Set the materials only to identify the opponents team
				Material[] material = new Material[1];

				if (MenuScript.gameMode == 3) {
                    if (MenuScript.currOponnentsLvl == 0)
                    {
                        if (randNum < 0.5f)
                        {
                            agent = Instantiate(boyAgentPrefab, new Vector3(createdNums[MenuScript.alliesCountNum + i].x, 0.04f, createdNums[MenuScript.alliesCountNum + i].z), Quaternion.identity);
                            material[0] = boyAgentEnemyMaterial;
                        }
                        else
                        {
                            agent = Instantiate(girlAgentPrefab, new Vector3(createdNums[MenuScript.alliesCountNum + i].x, 0.04f, createdNums[MenuScript.alliesCountNum + i].z), Quaternion.identity);
                            material[0] = girlAgentEnemyMaterial;
                        }
                    }
                    else if (MenuScript.currOponnentsLvl == 1)
                    {
                        agent = Instantiate(monsterAgentPrefab, new Vector3(createdNums[MenuScript.alliesCountNum + i].x, 0.04f, createdNums[MenuScript.alliesCountNum + i].z), Quaternion.identity);
                        material[0] = monsterAgentEnemyMaterial;
                    }
                    else if (MenuScript.currOponnentsLvl == 2) {
                        agent = Instantiate(mummyAgentPrefab, new Vector3(createdNums[MenuScript.alliesCountNum + i].x, 0.04f, createdNums[MenuScript.alliesCountNum + i].z), Quaternion.identity);
                        material[0] = mummyAgentEnemyMaterial;
                    } else
                    {
                        agent = Instantiate(soldierAgentPrefab, new Vector3(createdNums[MenuScript.alliesCountNum + i].x, 0.04f, createdNums[MenuScript.alliesCountNum + i].z), Quaternion.identity);
                        material[0] = soldierAgentEnemyMaterial;
                    }
                } else if (randNum < 0.111f) {

					agent = Instantiate(boyAgentPrefab, new Vector3(createdNums[MenuScript.alliesCountNum + i].x, 0.04f, createdNums[MenuScript.alliesCountNum + i].z), Quaternion.identity);
					material[0] = boyAgentEnemyMaterial;

				} else if (randNum < 0.222f) {

					agent = Instantiate(girlAgentPrefab, new Vector3(createdNums[MenuScript.alliesCountNum + i].x, 0.04f, createdNums[MenuScript.alliesCountNum + i].z), Quaternion.identity);					material[0] = girlAgentEnemyMaterial;

				} else if (randNum < 0.333f) {

                    agent = Instantiate(monsterAgentPrefab, new Vector3(createdNums[MenuScript.alliesCountNum + i].x, 0.04f, createdNums[MenuScript.alliesCountNum + i].z), Quaternion.identity);					material[0] = monsterAgentEnemyMaterial;

				} else if (randNum < 0.444f) {

					agent = Instantiate(soldierAgentPrefab, new Vector3(createdNums[MenuScript.alliesCountNum + i].x, 0.04f, createdNums[MenuScript.alliesCountNum + i].z), Quaternion.identity);					material[0] = soldierAgentEnemyMaterial;

				} else if (randNum < 0.555f) {

					agent = Instantiate(ninjaAgentPrefab, new Vector3(createdNums[MenuScript.alliesCountNum + i].x, 0.04f, createdNums[MenuScript.alliesCountNum + i].z), Quaternion.identity);					material[0] = ninjaAgentEnemyMaterial;

				} else if (randNum < 0.666f) {

					agent = Instantiate(alienAgentPrefab, new Vector3(createdNums[MenuScript.alliesCountNum + i].x, 0.04f, createdNums[MenuScript.alliesCountNum + i].z), Quaternion.identity);					material[0] = alienAgentEnemyMaterial;

				} else if (randNum < 0.777f) {

					agent = Instantiate(mummyAgentPrefab, new Vector3(createdNums[MenuScript.alliesCountNum + i].x, 0.04f, createdNums[MenuScript.alliesCountNum + i].z), Quaternion.identity);					material[0] = mummyAgentEnemyMaterial;

				} else if (randNum < 0.888f) {

					agent = Instantiate(elfAgentPrefab, new Vector3(createdNums[MenuScript.alliesCountNum + i].x, 0.04f, createdNums[MenuScript.alliesCountNum + i].z), Quaternion.identity);					material[0] = elfAgentEnemyMaterial;

				} else {

					agent = Instantiate(spaceManAgentPrefab, new Vector3(createdNums[MenuScript.alliesCountNum + i].x, 0.04f, createdNums[MenuScript.alliesCountNum + i].z), Quaternion.identity);
					material[0] = spaceManAgentEnemyMaterial;
				}

				// Set the correct materials
				agent.GetComponentInChildren<SkinnedMeshRenderer>().materials = material;

				// Get first ball, it will be that in the court of AI
				AIMovement agentScript = agent.gameObject.GetComponent<AIMovement>();
				// Index alliesCountNum + i is the ball spawned beside this agent.
				agentScript.ball = balls[i + MenuScript.alliesCountNum];

				// When the agent is fixed, it allows to start the AI
				agent.gameObject.GetComponent<InitializationScript>().currAction = graphIA.Action.DirectSearch;

				// Disable the AI behaviour until the match started				
				agentScript.enabled = false;

				agentScript.frontWall = frontWall;
				agentScript.backWall = backWall;
				agentScript.leftWall = leftWall;
				agentScript.rightWall = rightWall;
				// Targets the first ally agent, or the player when the player has no AI allies.
				agentScript.opponent = agents.Count == 0 ? player.gameObject: agents[0];
				agentScript.leftAway = leftAway;
				agentScript.rightAway = rightAway;
				agentScript.opponentBall = balls[0];
				agentScript.teamP = false;
				agentScript.balls = balls;
				// opponents and allies are shared List objects, so every opponent agent, even one
				// created early in this loop, ends up seeing the complete allies list.
				agentScript.opponents = opponents;
				agentScript.allies = allies;
				// Catch-button timing follows the opponents' difficulty: Expert shows it every 10
				// s for 0.7 s, Easy every 15 s for 2 s. All opponents share one level, so each
				// pass writes the same values.
				switch(MenuScript.lvls[MenuScript.currOponnentsLvl]) {
				case "Easy":
					agent.GetComponent<InitializationScript> ().lvl = InitializationScript.Level.Easy;
					buttonHandlerIntervalTime = 15;
					buttonHandlerShowTime = 2f;
					break;
				case "Medium":
					agent.GetComponent<InitializationScript>().lvl = InitializationScript.Level.Medium;
					buttonHandlerIntervalTime = 12.5f;
					buttonHandlerShowTime = 1.5f;
					break;
				case "Hard":
					agent.GetComponent<InitializationScript>().lvl = InitializationScript.Level.Hard;		
					buttonHandlerIntervalTime = 12.5f;
					buttonHandlerShowTime = 1f;
					break;
				case "Expert":
					agent.GetComponent<InitializationScript>().lvl = InitializationScript.Level.Expert;
					buttonHandlerIntervalTime = 10;
					buttonHandlerShowTime = 0.7f;
					break;
				}

				agent.layer = 8;

				// Add agent to list of agents
				agents.Add(agent);
				allies.Add(agent);
			}


			// To set the opponents for each character
			foreach (GameObject ally in opponents.GetRange(0, MenuScript.alliesCountNum)) {
				AIMovement allyScript = ally.GetComponent<AIMovement>();
				allyScript.opponent = allies[0];
				allyScript.opponentBall = balls[0];
				allyScript.opponents = allies;
				ally.GetComponent<AIMovement>().allies = opponents;
			}
		}

		// The advices calls for matches with any oponnents
		if (!MenuScript.showTipsDialogs) {
			// Both paths end in threeStartTimer: directly here, or through closeTips once the tip
			// overlay is dismissed.
			threeStartTimer();
		} else {
			showTip ();
		}
	    
	}


	// To show texts with information about correct use of the game
	private void showTip() {
		// Shows only the first tip not yet seen and marks it seen; once the last tip is used, or
		// when all were already seen, tips are switched off for later matches.
		tipsMenu.enabled = true;
		for (int i = 0; i < MenuScript.arenaTips.Count; i++) {
			if (!MenuScript.arenaTips [i]) {
				if (MenuScript.useEnglish == 1) {
					tips [i].enabled = true;
				} else {
					Stips [i].enabled = true;
				}
				MenuScript.arenaTips [i] = true;
				if (i == MenuScript.arenaTips.Count - 1) {
					MenuScript.showTipsDialogs = false;
				}
				return;
			}
		}
		MenuScript.showTipsDialogs = false;
	}

	// The user can press on any place to close the text
	public void closeTips() {
		// Closing the overlay is what starts the countdown whenever showTip was used.
		tipsMenu.enabled = false;
		threeStartTimer();
	}


	// Method to start the timer in each battle, show the beggining animation as well
	private void threeStartTimer() {
		// Each 2.5 seconds create some power in the court
		InvokeRepeating("createPower", 3.5f, 2.5f);

		// Both repeating jobs start near GO: reduceTimer's first tick lands with startMatch at 3 s
		// and powers begin at 3.5 s. Invoke and InvokeRepeating run on scaled time, so pausing
		// delays them too.
		InvokeRepeating("reduceTimer", 3f, 1f);
		
		count1.Play();
		startTimerText.text = startTimerText1.text = ("3");
		// Each step shows a number, beeps and schedules the next one second later: 3, 2, 1, then
		// startMatch shows GO at 3 s.
		Invoke("secondStartTimer", 1);
	}

	private void secondStartTimer() {
		count1.Play();
		startTimerText.text = startTimerText1.text = ("2");
		Invoke("firstStartTimer", 1);
	}

	private void firstStartTimer() {
		count1.Play();
		startTimerText.text = startTimerText1.text = ("1");
		Invoke("startMatch", 1);
	}

	private void hideStartTimer() {
		// Called 0.8 s after GO to clear the countdown and match info labels.
		startTimerText1.enabled = startTimerText.enabled = false;
		matchInfoText1.enabled = matchInfoText.enabled = false;
		matchLvlText1.enabled = matchLvlText.enabled = false;
	}

	// Start the match activating all the characters movements
	private void startMatch() {
		// The arena bar is hidden during play; showFillBar brings it back after an arena win.
		progressBar.enabled = false;
		progressBarImg.enabled = false;
		progressBarImg2.enabled = false;

		count2.Play();
		background.Play();
		startTimerText.text = startTimerText1.text = ("GO!");
		Invoke("hideStartTimer", 0.8f);

		// Activate the commands from the camera
		player.GetComponent<JoystickPlayerController>().enabled = MenuScript.useJoystick == 1;
		player.GetComponent<ThirdPersonUserControl>().enabled = MenuScript.useJoystick == 0;
        
        // Help agents to make their moves
        for (int i = 0; i < agents.Count; i++)
        {
            agents[i].GetComponent<AIMovement>().enabled = true;
            agents[i].GetComponent<AIAgent>().enabled = true;
			// agents and balls share the same index order (allies first, then opponents), so each
			// agent's first target position is the ball spawned beside it.
			agents[i].gameObject.GetComponent<AIAgent>().posList.Insert(0, balls[i].transform);
            agents[i].GetComponent<AIMovement>().Planificate();
            agents[i].GetComponent<InitializationScript>().isHere = true;
            agents[i].GetComponent<InitializationScript>().isThere = true;
        }

		// Clearing loading lets Update run; the catch-button show/hide cycle starts after the
		// first interval.
		loading = false;
		Invoke("showButtonHandler", buttonHandlerIntervalTime);
	}

	public void pauseAdvice() {
		// Only freezes time; unlike pauseGame it opens no menu and leaves the audio and player
		// input alone.
		Time.timeScale = 0;
	}

	public void unPauseAdvice() {
		Time.timeScale = 1;
	}



	private void showButtonHandler() {
		// Showing is skipped once the battle ends or the player is gone, but hideButtonHandler is
		// still scheduled, so the show/hide cycle keeps running.
		if (player != null && !battleFinished) {
			
			buttonHandler.GetComponent<Image>().enabled = true;
			buttonHandler.GetComponentInChildren<Text>().enabled = true;
			buttonHandler.GetComponent<Animator>().SetTrigger("catch");
			// The advice appears only while MenuScript.firstCatch is set and time is running; it
			// freezes the game, and since Invoke uses scaled time the scheduled hide waits until
			// unPauseAdvice resumes time.
			if (MenuScript.firstCatch && Time.timeScale != 0) {
				MenuScript.firstCatch = false;
				catchAdvice.SetActive (true);
				pauseAdvice ();
			}
			
		}
		Invoke("hideButtonHandler", buttonHandlerShowTime);
	}

	private void hideButtonHandler() {
		buttonHandler.GetComponent<Image>().enabled = false;
		buttonHandler.GetComponentInChildren<Text>().enabled = false;
		catchAdvice.SetActive (false);
		// Next appearance after the interval plus 0 to 3 random seconds, e.g. 12.5 to 15.5 s on
		// Medium.
		Invoke("showButtonHandler", buttonHandlerIntervalTime + UnityEngine.Random.value * 3f);
	}

	private void Start () {

		if (!MenuScript.soundsActivated) {
            // AudioListener.volume is global, so this mutes every audio source in the scene.
            AudioListener.volume = 0;
		}
        
		mainUnityAds = new MainUnityAds ();

		visible = false;

		pauseMenu.enabled = false;
		endMenu.enabled = false;
		scoreMenu.enabled = false;
		star1Image.enabled = false;
		star2Image.enabled = false;
		star3Image.enabled = false;


		// To set spanish language in additional menus
		if (MenuScript.useEnglish == 0) {
			// Each extra menu switches its own texts to Spanish through its languageController.
			pauseMenu.GetComponent<languageController>().setSpanish();
			endMenu.GetComponent<languageController>().setSpanish();
			scoreMenu.GetComponent<languageController>().setSpanish();
			needMatchsCanvas.GetComponent<languageController>().setSpanish();
			buyedMenu.GetComponent<languageController>().setSpanish();
			cantStartMatchMenu.GetComponent<languageController>().setSpanish();
			failLoadingVideoMenu.GetComponent<languageController>().setSpanish();
			youDidntSeeMenu.GetComponent<languageController>().setSpanish();
		}
	}

	/// <summary>
	/// One glide step: with the default fields y moves by 0.5/30 and z by 2/30, between 1.8 and 2.2
	/// at the near end and 2.3 and 4.2 at the far end. Rising counts itTimes - it up, lowering
	/// counts it down, so the last step (it 0) lands on Update's follow spot for the chosen
	/// downCamera: 0.4 + yTopPos and zBackPos, or 0.4 + yBottomPos and zFrontPos.
	/// </summary>
	private void riseCameraEffect() {
		it--;
		position = player.transform.position;
		position = new Vector3 (position.x, 1.800f + Mathf.Abs(yTopPos - yBottomPos)/itTimes * (downCamera ? it: itTimes - it), position.z - 2.2f - Mathf.Abs(zFrontPos - zBackPos)/itTimes * (downCamera ? it: itTimes - it));
		transform.position = position;
		if (it == 0) {
			makingTransition = false;
			CancelInvoke("riseCameraEffect");
		}
	}

	/// <summary>
	/// Runs riseCameraEffect every 0.02 s for itTimes steps, about 0.6 s with the default 30, and
	/// blocks Update's follow until the glide ends; downCamera stays set afterwards and selects
	/// which follow spot Update keeps.
	/// </summary>
	public void makeRiseCameraEffect(bool downCamera) {
		makingTransition = true;
		it = itTimes;
		this.downCamera = downCamera;
		InvokeRepeating("riseCameraEffect", 0f, 0.02f);
	}


	// Main loop of the logic in the match
	private void Update () {
		// All the game listeners starts when all the instantiation is done
		if (loading) return;


		// t grows 0.01 per frame, so the fill takes about 100 frames; Lerp clamps at t = 1, so the
		// fill reaches arenaLVLF exactly and the flag clears.
		if (barAnimate) {
			timeInterpolateBar += 0.01f;
			progressBarImg.fillAmount = Mathf.Lerp(arenaLVL, arenaLVLF, timeInterpolateBar);
			if (progressBarImg.fillAmount >= arenaLVLF) {
				barAnimate = false;
			}
		}
		if (player != null) {
			// As long the camera is not transition, it still keeps on following player
			if (!makingTransition) {
				position = player.transform.position;
				// Follows at the high, far offset while downCamera is false and the low, near one
				// while it is true.
				position = new Vector3 (position.x, 0.4f + (!downCamera ? yTopPos : yBottomPos), position.z - (!downCamera ? zBackPos : zFrontPos));
				transform.position = position;
			}

			// Update the position of the ball only if the player is not carrying some ball 
			if (player.GetComponent<Shoot>().ball == null) {
				for (int i = 0; i < balls.Count; i++) {
					GameObject ball = balls[i];


					if (ball == null) continue;
					BallScript ballScript = ball.GetComponent<BallScript>();

					// A free ball on the player's half lying low (y under 0.4) and within about
					// 0.84 units (squared distance 0.7) is moved under the player and handed over
					// through doActionsForCollision; the break keeps it to one ball per frame.
					if (ballScript.isOnPlayerSide && !ballScript.onHand && !ballScript.carrying) {
						if (ball.transform.position.y < 0.4f && player != null) {
							if ((ball.transform.position - player.transform.position).sqrMagnitude < 0.7f) {				
								ball.transform.position = new Vector3(player.transform.position.x, ball.transform.position.y, player.transform.position.z);
								ballScript.doActionsForCollision(player.gameObject);
								break;
               				}  
						}
					}


					if (!ballScript.onHand && !ballScript.carrying) {
						if (ball.transform.position.y >= 0.4f && player != null && !ballScript.hitting) {
							if ((ball.transform.position - player.transform.position).sqrMagnitude < 5) {
							}
						}
					}
				}				
			}
		}


		// Set a relation between agents and balls, searching for the closest 
		// agent without carrying other balls to the later COMPETITIVE
		for (int i = 0; i < balls.Count; i++) {

			// Each ball's possibleOwner becomes the nearest character not already holding a ball,
			// agents first and then the player; the strict < keeps the agent on an exact tie, and
			// when nobody qualifies the previous owner stays.
			if (balls [i] == null)
				continue;
			float dist = 0;
			// Distances are squared, so anyone farther than about 1000 units is never picked.
			float small = 999999;

			for (int k = 0; k < agents.Count; k++) {
				if (agents [k] == null)
					continue;
				dist = (agents [k].transform.position - balls [i].transform.position).sqrMagnitude;
				if (agents [k].GetComponent<Shoot> ().ball == null && dist < small) {
					small = dist;
					balls[i].GetComponent<BallScript> ().possibleOwner = agents [k];
				}
			}

			if (player == null)
				continue;
			dist = (player.position - balls [i].transform.position).sqrMagnitude;
			if (player.gameObject.GetComponent<Shoot> ().ball == null && dist < small) {
				small = dist;
				balls[i].GetComponent<BallScript> ().possibleOwner = player.gameObject;
			}
		}

		// Evaluate if all opponent characters (player agents) finished to finish the game
		if (player == null || agents.Count == 0 || player.GetComponent<Shoot>().lifes == 0) {
			// To avoid activating it more than one time
			if (!battleFinished) {
				// To be able to execute only if the game was executed on game's scenery
				if (lvlTo != 0) {
					// Stops all robot command's
					foreach (GameObject agent in agents) {
						// Destroyed agents stay in the list as null entries and are skipped.
						if (agent == null) continue;
						agent.GetComponent<AIAgent>().enabled = false;
					}

					// To stop automatic statements in other sources
					battleFinished = true;
					// A loss is the player gone or out of lives: the streak resets to 1 and the
					// match still earns a flat 10 points. Otherwise the end came from an empty
					// agent list and counts as a win.
					if (player == null || player.GetComponent<Shoot>().lifes == 0) {
						MenuScript.streakCounter = 1;	
						background.Pause();
						winOrLoseText.text = "YOU LOSE";
                        winOrLose1Text.text = "YOU LOSE";
						winOrLoseText.color = new Color32(206, 15, 15, 255);
                        SwinOrLoseText.text = "PERDISTE";
                        SwinOrLose1Text.text = "PERDISTE";
                        SwinOrLoseText.color = new Color32(206, 15, 15, 255);
						pointsText.text = points1Text.text = "" + (int.Parse(pointsText.text) + 10);
						bonusText.text = "+" + 10 + " Bonus!";
						SbonusText.text = "+" + 10 + " Bono!";
						if (MenuScript.useEnglish == 1) {
							bonusText.enabled = true;
						} else {
							SbonusText.enabled = true;
						}
						// The enabled state of the English bonus text picks which of the two texts
						// gets the vanish animation.
						if (bonusText.enabled) {
							vanishText(bonusText.gameObject);
						} else {
							vanishText(SbonusText.gameObject);
						}
						// starsAnim flashes the stars while saveBasicInfoOnDB stores the result
						// and schedules the score count-up and end menus.
						starsAnim();
						saveBasicInfoOnDB(false);
					} else {
						win.Play();
						if (player != null) {
							// Each character type has its own celebration trigger; the ninja also
							// sets GetKatana, and any other type uses CelebrateMonster.
							switch (player.GetComponent<Shoot> ().characterType) {
							case Shoot.CharacterType.Boy:
								player.GetComponent<Animator> ().SetTrigger ("Celebrate");
								break;
							case Shoot.CharacterType.Girl:
								Debug.Log("Celebrate GIRL, PCS");
								player.GetComponent<Animator> ().SetTrigger ("CelebrateGirl");
								break;
							case Shoot.CharacterType.Soldier:
								player.GetComponent<Animator> ().SetTrigger ("CelebrateMilitary");
								break;
							case Shoot.CharacterType.Mummy:
								player.GetComponent<Animator> ().SetTrigger ("CelebrateMummy");
								break;
							case Shoot.CharacterType.Ninja:
								player.GetComponent<Animator> ().SetBool ("GetKatana", true);
								player.GetComponent<Animator> ().SetTrigger ("CelebrateNinja");
								break;
							case Shoot.CharacterType.Alien:
								Debug.Log("Celebrate GIRL ALIEN, AIM");
								Camera.main.GetComponent<PersonalCameraScript>().player.GetComponent<Animator> ().SetTrigger ("CelebrateAlien");
								break;
							case Shoot.CharacterType.Elf:
								player.GetComponent<Animator> ().SetTrigger ("CelebrateElf");
								break;
							default:
                                player.GetComponent<Animator>().SetTrigger("CelebrateMonster");
								break;
							}
						}
						background.Pause();
						if (MenuScript.useEnglish == 1) {
							// The streak shown is the count before this win is added to it.
							streak.text = "<color=blue>x" + MenuScript.streakCounter + "</color> Streak!";
							streak.enabled = true;
							Camera.main.GetComponent<PersonalCameraScript>().vanishText(Camera.main.GetComponent<PersonalCameraScript>().streak.gameObject);
						} else {
							streakS.text = "x" + MenuScript.streakCounter +"Racha!";
							streakS.enabled = true;
							Camera.main.GetComponent<PersonalCameraScript>().vanishText(Camera.main.GetComponent<PersonalCameraScript>().streakS.gameObject);
						}
						winOrLoseText.text = "YOU WIN";
                        winOrLose1Text.text = "YOU WIN";
						winOrLoseText.color = new Color32(255, 185, 0, 255);
                        SwinOrLoseText.text = "GANASTE";
                        SwinOrLose1Text.text = "GANASTE";
                        SwinOrLoseText.color = new Color32(255, 185, 0, 255);
                        int adding = 1;
						// Win reward: 20, 40, 60 or 80 by opponent difficulty, plus 320 for arena
						// Expert played without AI allies, then the streak bonus. Example: Hard
						// with streakCounter 3 gives 60 + 3 × 10 = 90, and the streak becomes 4.
						switch(MenuScript.lvls[MenuScript.currOponnentsLvl]) {
						case "Easy":
                            adding = 20;
							break;
						case "Medium":
                            adding = 40;
							break;
						case "Hard":
                            adding = 60;
							break;
						case "Expert":
                            adding = 80;
							if (MenuScript.gameMode == 3 && MenuScript.currOponnentsLvl == 3 && MenuScript.alliesCountNum == 0) {
								adding = adding + 320;
							}
							break;
						}

						// The bonus uses the count before the increment, so the first win after a
						// loss adds 1 × streakMultiplier.
						adding = adding + MenuScript.streakCounter * streakMultiplier;
						MenuScript.streakCounter++;
						pointsText.text = "" + (int.Parse(pointsText.text) + adding);
						points1Text.text = pointsText.text;
						bonusText.text = "+" + adding + " Bonus!";						
						SbonusText.text = "+" + adding + " Bono!";
						if (MenuScript.useEnglish == 1) {
							bonusText.enabled = true;
						} else {
							SbonusText.enabled = true;
						}
						if (bonusText.enabled) {
							vanishText(bonusText.gameObject);
						} else {
							vanishText(SbonusText.gameObject);
						}
						starsAnim();
						saveBasicInfoOnDB(true);
					}
				} else {
					// Outside a match scene the end condition sends the game back to scene 0.
					SceneManager.LoadScene(0);
				}
				// Skips the HUD update on the frame the match ends; later frames pass this block
				// because battleFinished is set.
				return;
			}
		}



		// Just in case the user was delete (in the future)
		if (player == null) {
			return;
		}
        
        //Show bar advices
        int lifes = player.gameObject.GetComponent<Shoot>().lifes;
        BasePowerScript.PowerType currPowerType = player.gameObject.GetComponent <Shoot> ().power;
        // Hearts 2 and 3 follow the life count; heart 1 is only turned off, at 0 lives, and counts
        // above 3 leave the icons as they are.
        if (lifes == 1) {
			heart2IconImage.enabled = false;
			heart3IconImage.enabled = false;
		} else if (lifes == 2) {
			heart2IconImage.enabled = true;
			heart3IconImage.enabled = false;
		} else if (lifes == 3) {
			heart2IconImage.enabled = true;
			heart3IconImage.enabled = true;
		} else if (lifes == 0) {
			heartIconImage.enabled = false;
			heart2IconImage.enabled = false;
			heart3IconImage.enabled = false;
		}

        // Exactly one icon is shown and animated for Fire, Ice, Poison or Special; any other power
        // type, Life included, hides all four.
        switch (currPowerType) {
		case BasePowerScript.PowerType.Fire:
			fireIconImage.enabled = true;
			iceIconImage.enabled = false;
			poisonIconImage.enabled = false;
			specialIconImage.enabled = false;

			fireIconImage.gameObject.GetComponent<Animator>().SetBool("power", true);
			iceIconImage.gameObject.GetComponent<Animator>().SetBool("power", false);
			poisonIconImage.gameObject.GetComponent<Animator>().SetBool("power", false);
			specialIconImage.gameObject.GetComponent<Animator>().SetBool("power", false);
            break;
        case BasePowerScript.PowerType.Ice:
			fireIconImage.enabled = false;
			iceIconImage.enabled = true;
			poisonIconImage.enabled = false;
			specialIconImage.enabled = false;

			fireIconImage.gameObject.GetComponent<Animator>().SetBool("power", false);
			iceIconImage.gameObject.GetComponent<Animator>().SetBool("power", true);
			poisonIconImage.gameObject.GetComponent<Animator>().SetBool("power", false);
			specialIconImage.gameObject.GetComponent<Animator>().SetBool("power", false);
            break;
        case BasePowerScript.PowerType.Poison:
			fireIconImage.enabled = false;
			iceIconImage.enabled = false;
			poisonIconImage.enabled = true;
			specialIconImage.enabled = false;

			fireIconImage.gameObject.GetComponent<Animator>().SetBool("power", false);
			iceIconImage.gameObject.GetComponent<Animator>().SetBool("power", false);
			poisonIconImage.gameObject.GetComponent<Animator>().SetBool("power", true);
			specialIconImage.gameObject.GetComponent<Animator>().SetBool("power", false);
            break;
        case BasePowerScript.PowerType.Special:
			fireIconImage.enabled = false;
			iceIconImage.enabled = false;
			poisonIconImage.enabled = false;
			specialIconImage.enabled = true;

			fireIconImage.gameObject.GetComponent<Animator>().SetBool("power", false);
			iceIconImage.gameObject.GetComponent<Animator>().SetBool("power", false);
			poisonIconImage.gameObject.GetComponent<Animator>().SetBool("power", false);
			specialIconImage.gameObject.GetComponent<Animator>().SetBool("power", true);
			break;
		default:
			fireIconImage.enabled = false;
			iceIconImage.enabled = false;
			poisonIconImage.enabled = false;
			specialIconImage.enabled = false;

			fireIconImage.gameObject.GetComponent<Animator>().SetBool("power", false);
			iceIconImage.gameObject.GetComponent<Animator>().SetBool("power", false);
			poisonIconImage.gameObject.GetComponent<Animator>().SetBool("power", false);
			specialIconImage.gameObject.GetComponent<Animator>().SetBool("power", false);
			break;
		}
	}

	//Pause the match due to the user asked for it
	public void pauseGame() {
		// Ignored once the match has ended, so the pause menu never covers the end menus.
		if (endMenu.enabled || battleFinished) {
			return;
		}

		clicks.Play();
		background.Pause();
		Time.timeScale = 0;
		pauseMenu.enabled = true;
		if (player != null) {
			// Cleared again by admitPlayerShoot after unpausing.
			player.GetComponent<TouchLogic> ().paused = true;
		}
	}

	private void admitPlayerShoot() {
		player.GetComponent<TouchLogic> ().paused = false;
	}

	// Method to unpause the match 
	public void unPauseGame() {
		Time.timeScale = 1;
		pauseMenu.enabled = false;
		clicks.Play();
		background.Play();
		if (player != null) {
			// Shooting comes back half a second after time resumes; this Invoke runs on scaled
			// time, which is already 1 here.
			Invoke("admitPlayerShoot", 0.5f);
		}
	}

	// Reduce the current timer count. When reached 0, stops the match the evaluate the
	// result of the match regarding which character in each team is still alive
	private void reduceTimer() {
		// timeText holds the remaining seconds as plain digits and is parsed on each tick; the
		// repeating call is never cancelled, so after time-out, an open menu or a finished battle
		// every later tick returns here.
		int time = int.Parse(timeText.text);
		if (time == 0 || endMenu.enabled || scoreMenu.enabled || battleFinished)
			return;
		time--;
		timeText.text = "" + time;
		time1Text.text = timeText.text;
		if (timerTextMesh != null)
			timerTextMesh.text = " " + time;
		
		// Beeps on each of the last nine seconds.
		if (time < 10)
			count1.Play();

        if (time == 0) {
            // Stop all the robots command
            battleFinished = true;

			// The player counts as one on its own team, so that team is 1 plus the live ally
			// agents. Only a strictly smaller team loses, so a tie is a win: 2 live allies plus
			// the player against 3 opponents wins.
			int positiveTeamCount = 1;
			int oponnetsTeamCount = 0;

			foreach (GameObject agent in agents) {
				if (agent == null) continue;
				agent.GetComponent<AIAgent>().enabled = false;
				if (agent.GetComponent<AIMovement>().teamP) {
					positiveTeamCount++;
				} else {
					oponnetsTeamCount++;
				}
			}



			if (positiveTeamCount < oponnetsTeamCount) {

				background.Pause();
				MenuScript.streakCounter = 1;
				winOrLoseText.text = "YOU LOSE";
                winOrLose1Text.text = "YOU LOSE";
				winOrLoseText.color = new Color32(206, 15, 15, 255);
                SwinOrLoseText.text = "PERDISTE";
                SwinOrLose1Text.text = "PERDISTE";
                SwinOrLoseText.color = new Color32(206, 15, 15, 255);
				pointsText.text = points1Text.text = "" + (int.Parse(pointsText.text) + 10);
				bonusText.text = "+" + 10 + " Bonus!";
				SbonusText.text = "+" + 10 + " Bono!";
				if (MenuScript.useEnglish == 1) {
					bonusText.enabled = true;
				} else {
					SbonusText.enabled = true;
				}
				if (bonusText.enabled) {
					vanishText(bonusText.gameObject);
				} else {
					vanishText(SbonusText.gameObject);
				}
				starsAnim();
				saveBasicInfoOnDB(false);
			} else {
				
				background.Pause();
				win.Play();
				if (MenuScript.useEnglish == 1) {
					streak.text = "<color=blue>x" + MenuScript.streakCounter + "</color> Streak!";
					streak.enabled = true;
					Camera.main.GetComponent<PersonalCameraScript>().vanishText(Camera.main.GetComponent<PersonalCameraScript>().streak.gameObject);
				} else {
					streakS.text = "x" + MenuScript.streakCounter +"Racha!";
					streakS.enabled = true;
					Camera.main.GetComponent<PersonalCameraScript>().vanishText(Camera.main.GetComponent<PersonalCameraScript>().streakS.gameObject);
				}
				if (player != null) {
					switch (player.GetComponent<Shoot> ().characterType) {
					case Shoot.CharacterType.Boy:
						player.GetComponent<Animator> ().SetTrigger ("Celebrate");
						break;
					case Shoot.CharacterType.Girl:
						player.GetComponent<Animator> ().SetTrigger ("CelebrateGirl");
						break;
					case Shoot.CharacterType.Soldier:
						player.GetComponent<Animator> ().SetTrigger ("CelebrateMilitary");
						break;
					case Shoot.CharacterType.Mummy:
						player.GetComponent<Animator> ().SetTrigger ("CelebrateMummy");
						break;
					case Shoot.CharacterType.Ninja:
						player.GetComponent<Animator> ().SetBool ("GetKatana", true);
						player.GetComponent<Animator> ().SetTrigger ("CelebrateNinja");
						break;
					case Shoot.CharacterType.Alien:
						Camera.main.GetComponent<PersonalCameraScript>().player.GetComponent<Animator> ().SetTrigger ("CelebrateAlien");
						break;
					case Shoot.CharacterType.Elf:
						player.GetComponent<Animator> ().SetTrigger ("CelebrateElf");
						break;
					default:
						player.GetComponent<Animator> ().SetTrigger ("CelebrateMonster");
						break;
					}
				}
				winOrLoseText.text = "YOU WIN";
                winOrLose1Text.text = "YOU WIN";
				winOrLoseText.color = new Color32(255, 185, 0, 255);
                SwinOrLoseText.text = "GANASTE";
                SwinOrLose1Text.text = "GANASTE";
                SwinOrLoseText.color = new Color32(255, 185, 0, 255);
                int adding = 1;
				switch(MenuScript.lvls[MenuScript.currOponnentsLvl]) {
				case "Easy":
                    adding = 20;
					break;
				case "Medium":
                    adding = 40;
					break;
				case "Hard":
                    adding = 60;
					break;
				case "Expert":
                    adding = 80;
					if (MenuScript.gameMode == 3 && MenuScript.currOponnentsLvl == 3 && MenuScript.alliesCountNum == 0) {
						adding = adding + 320;
					}
					break;
				}
				adding = adding + MenuScript.streakCounter * streakMultiplier;
				MenuScript.streakCounter++;
				pointsText.text = "" + (int.Parse(pointsText.text) + adding);
				points1Text.text = pointsText.text;
				bonusText.text = "+" + adding + " Bonus!";	
				SbonusText.text = "+" + adding + " Bono!";
				if (MenuScript.useEnglish == 1) {
					bonusText.enabled = true;
				} else {
					SbonusText.enabled = true;
				}
				if (bonusText.enabled) {
					vanishText(bonusText.gameObject);
				} else {
					vanishText(SbonusText.gameObject);
				}
				starsAnim();
				saveBasicInfoOnDB(true);
			} 
        }
    }

	// Method to generate the power randomly in the court's area
	private void createPower() {
		// Spawn area is the court inset 1 unit on every side across both halves: x from leftWall +
		// 1 over width - 2, z from backWall + 1 over depth - 2.
		float thirdWallDist = Mathf.Abs(backWall.transform.position.z - frontWall.transform.position.z) - 2;
		float firstDist = Mathf.Abs(rightWall.transform.position.x - leftWall.transform.position.x) - 2;

		// Select a random power
		float temp = UnityEngine.Random.value;

		// Thresholds on one random value give special 30%, fire 20%, ice 20%, poison 15% and life
		// 15%.
		GameObject power;

		// Instantiate each gameobject power
		if (temp < 0.3f) {

			power = Instantiate(specialPower, Vector3.zero, Quaternion.identity);
			power.GetComponent<BasePowerScript>().type = BasePowerScript.PowerType.Special;
			// Only special and poison models get turned here; the other pickups keep the prefab
			// rotation.
			power.transform.Rotate(Vector3.left, 90f);
			power.transform.Rotate(Vector3.up, 180f);

		} else if (temp < 0.5f) {

			power = Instantiate(firePower, Vector3.zero, Quaternion.identity);
			power.GetComponent<BasePowerScript>().type = BasePowerScript.PowerType.Fire;

		} else if (temp < 0.7f) {

			power = Instantiate(icePower, Vector3.zero, Quaternion.identity);
			power.GetComponent<BasePowerScript>().type = BasePowerScript.PowerType.Ice;

		} else if (temp < 0.85f) {

			power = Instantiate(poisonPower, Vector3.zero, Quaternion.identity);
			power.GetComponent<BasePowerScript>().type = BasePowerScript.PowerType.Poison;
			power.transform.Rotate(Vector3.up, 180f);

		} else {

			power = Instantiate(lifePower, Vector3.zero, Quaternion.identity);
			power.GetComponent<BasePowerScript>().type = BasePowerScript.PowerType.Life;
			power.transform.Rotate(Vector3.forward, 0f);
		}

		// Position this power in a randoma place in the court
		power.transform.position = new Vector3 (UnityEngine.Random.value * firstDist + leftWall.transform.position.x + 1f, floor, UnityEngine.Random.value * thirdWallDist + backWall.transform.position.z + 1f);

		// Destroy power gameobject after 6 seconds if nobody takes it from court
		Destroy (power, 6f);

	}

	/// <summary>
	/// Timeline: star 1 at 0 s, star 2 at 0.1 s, a coin sound at 0.2 s, star 3 with a second coin
	/// sound at 0.4 s, all hidden by 0.6 s.
	/// </summary>
	public void starsAnim() {
		star1Image.enabled = true;
		Invoke("disableStar1", 0.1f);
	}

	private void disableStar1() {
		star1Image.enabled = false;
		star2Image.enabled = true;
		Invoke("disableStar2", 0.1f);
	}

	private void disableStar2() {
		star2Image.enabled = false;
		Invoke("enableStar3", 0.2f);
		Invoke("disableStar3", 0.4f);
		coins.Play();
	}

	private void enableStar3() {
		star3Image.enabled = true;
		coins.Play();
	}

	private void disableStar3() {
		star3Image.enabled = false;
	}

	// Load the current scene the user is playing
	public void playAgain() {
		if (executingStarsAnimation) return;
		
		clicks.Play();

		clicks.Play();
		// Reloading the same scene rebuilds the match; after an arena win currTournamentLvl was
		// already advanced, so the reload starts the next level.
		SceneManager.LoadScene(this.lvlTo);
	}

	// Go back to main menu as the user asked for it
	public void mainMenu() {
		if (executingStarsAnimation) return;
		// Reports the mode and the run of matches played before leaving.
		string event_name = "backToMainMenu";
		
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("gameMode", MenuScript.gameMode == 3 ? "Arena": "Custom");
		parameters.Add("matchsInARow", MenuScript.matchsInARow);
		Analytics.CustomEvent(event_name, parameters);
	
		clicks.Play();
		SceneManager.LoadScene(0);
	}


	// Reload the scene to play the next arena match
	public void nextLevel() {
		// Same as playAgain, since the arena level was already advanced when the result was saved.
		playAgain();
	}

	// Use the total of stars to buy more matches
	public void useStars() {
		// currStars is the balance set by saveBasicInfoOnDB (stored stars plus this match's
		// points); a match pack costs 400, and below that the out-of-stars dialog opens instead.
		// The end-menu score drops by 400 here while saveBuyMatchesOnDB subtracts the same 400
		// from the stored balance and grants 20 matches.
		if (currStars < 400) {
			showCantStartMatchNoMatches();
			return;
		}
		string event_name = "matchesBought";
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters.Add("withStars", true);
		Analytics.CustomEvent(event_name, parameters);
	
		scoreOnEndMenuText.text = "" + (int.Parse(scoreOnEndMenuText.text) - 400);
        scoreOnEndMenu1Text.text = scoreOnEndMenuText.text;
        needMatchsCanvas.enabled = false;
		buyedMenu.enabled = true;
		saveBuyMatchesOnDB (false);
	}

	public void hideNeedMatchsCanvas() {
		needMatchsCanvas.enabled = false;
		// With no matches left the replay button stays hidden after the dialog closes.
		if (curr_matchs == 0) {
			playAgainBtnImg.enabled = false;
			playAgainBtnIcon.enabled = false;
		}
	}

	public void hideFailLoadingVideoMenu() {
		failLoadingVideoMenu.enabled = false;
	}

	public void hideBuyedMenu() {
		buyedMenu.enabled = false;
	}

	private void showCantStartMatchNoMatches() {
		// Both language texts are filled and the one not in use is hidden.
		cantStartText.text = "Sorry,\n\nYou have not enough stars.\n\nWatch a video\nand get 20 free matches!";
		ScantStartText.text = "Oh oh,\n\nFaltan estrellas, pero ve\n\nun video y te damos\n\n20 partidas gratis!";
		if (MenuScript.useEnglish == 1) {
			ScantStartText.enabled = false;
		} else {
			cantStartText.enabled = false;
		}
		cantStartMatchMenu.enabled = true;
	}

	public void hideYouDidntSeeMenu() {
		youDidntSeeMenu.enabled = false;
	}

	public void hideCantStartMatch() {
		cantStartMatchMenu.enabled = false;
	}

	public void showVideoForStars() {
		needMatchsCanvas.enabled = false;
		ShowRewardedAd();
	}

	void ShowRewardedAd()
	{
		// Only a ready ad is shown, and its outcome arrives later in HandleShowResult; when none
		// is ready the failure menu opens at once.
		if (Advertisement.IsReady())
		{
			var options = new ShowOptions { resultCallback = HandleShowResult };
			Advertisement.Show(options);
		}
		else
		{
			failLoadingVideoMenu.enabled = true;
			Debug.LogError("The ad failed to be shown.");
		}
	}



	void HandleShowResult(ShowResult result)
	{
		switch (result)
		{
		// Only a fully watched video grants the matches, without spending stars.
		case ShowResult.Finished:
			buyedMenu.enabled = true;
			string event_name = "matchesBought";
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("withStars", false);
			Analytics.CustomEvent(event_name, parameters);
	
			saveBuyMatchesOnDB (true);
			Debug.Log("The ad was successfully shown.");
			break;
		case ShowResult.Skipped:
			youDidntSeeMenu.enabled = true;
			Debug.Log("The ad was skipped before reaching the end.");
			break;
		case ShowResult.Failed:
			failLoadingVideoMenu.enabled = true;
			Debug.LogError("The ad failed to be shown.");
			break;
		}
	}



	//	Insert on the table of basic info the total of stars plus the new ones and increment the total of total_plays
	public void saveBasicInfoOnDB(bool itsAVictory) {
		// The flag blocks a second save while one is running; the result is kept for
		// saveBuyMatchesOnDB.
		if (connectingToDB) return;
		connectingToDB = true;
		this.itsAVictory = itsAVictory;
		// An arena win advances currTournamentLvl before it is written to the utility column
		// below. The final pairing (difficulty 3, 5 opponents, no AI allies) instead resets to
		// level 1, hides Play again and shows the completed text.
		if (MenuScript.gameMode == 3 && itsAVictory) {
			if (MenuScript.currOponnentsLvl == 3 && MenuScript.opponentsCountNum == 5 && MenuScript.alliesCountNum == 0) {
				MenuScript.currTournamentLvl = 1;
				playAgainBtnImg.enabled = false;
				playAgainBtnIcon.enabled = false;
				if (MenuScript.useEnglish == 1) {
					completedText.enabled = completedText1.enabled = true;
				} else {
					completedTextS.enabled = completedText1S.enabled = true;
				}
				MenuScript.mGPGHelper.reportProgress("tournament completed");
			} else {
				MenuScript.currTournamentLvl++;
				if (MenuScript.useEnglish == 1) {
                	nextLvlText.enabled = true;
				} else {
					nextLvlTextS.enabled = true;
				}
			}
            playAgainText.enabled = false;
            playAgainTextS.enabled = false;
		}



		// Points earned this match, already including the win or loss bonus added before this
		// call.
		int points = int.Parse(pointsText.text);



		string filename = "dodgballArenaDB.db";
		Debug.Log ("Call to OpenDB:" + filename);

        // Connection activate
        string path = Application.dataPath + "/StreamingAssets/" + filename;
		// Without isApkVersion the file in StreamingAssets is used; with it the file lives in
		// persistentDataPath and is copied once from the packaged assets through a jar:file URL
		// when missing.
		if (MenuScript.isApkVersion) {
			path = Application.persistentDataPath + "/" + filename;
		}		
        

        if (MenuScript.isApkVersion && !File.Exists(path))
		{
			WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + filename);
			// Blocks the frame until the packaged file is read, so the copy is finished before the
			// connection opens.
			while(!loadDB.isDone){}
			// then save to Application.persistentDataPath
			File.WriteAllBytes(path, loadDB.bytes);


		}

		string conn = "URI=file:" + path;

        IDbConnection dbconn = new SqliteConnection(conn);
		dbconn.Dispose();
		dbconn.Close();
		dbconn.Open();

        // Get all the columns and rows in the table named basic_info
        IDbCommand dbcmd = dbconn.CreateCommand();
		// Only the first row is read, by column position: 1 to 6 feed curr_stars, total_stars,
		// hits, curr_matchs, total_matchs and wins in the UPDATE below, so the column order of
		// basic_info has to stay fixed.
		string sqlQuery = "SELECT * FROM basic_info";
		dbcmd.CommandText = sqlQuery;
		IDataReader reader = dbcmd.ExecuteReader();
        

		int totalStarsPlusCurrStars = 0;
		int newHits = 0;
		int resultT = 0;
		int totalWins = 0;

		// We just need one row
		curr_matchs = 0;
		reader.Read();

        // Retrieve data from this row
        int id = reader.GetInt32(0);
        // This local shadows the field: it keeps the stored balance, used below as the starting
        // value of the end-menu score, while this.currStars receives the new balance.
        int currStars = reader.GetInt32(1);
		this.currStars = currStars + points;
		int totalStars = reader.GetInt32(2);
		totalStarsPlusCurrStars = totalStars + points;
		newHits = reader.GetInt32(3) + playerHits;
		// Playing a match uses up one stored match.
		curr_matchs = reader.GetInt32(4) - 1;
		resultT = reader.GetInt32(5) + 1;
		totalWins = reader.GetInt32(6) + (itsAVictory ? 1: 0);

		// After complete the read to the table, close connection
		reader.Close ();
		reader = null;
        

		// With no matches left the count would reach -1: it is written as 0 and the match is not
		// added to total_matchs. Example: curr_matchs 0 and total 41 write back 0 and 41.
		if (curr_matchs < 0) {
			curr_matchs = 0;
			resultT--;
		}

        // Update the row with the new stars, hits, matches, wins and tournament level
        sqlQuery = "UPDATE basic_info SET curr_stars = " + this.currStars + ", total_stars = " + totalStarsPlusCurrStars + ", hits = " + newHits + ", curr_matchs = " + curr_matchs + ", total_matchs = " + resultT + ", wins = " + totalWins + ", utility = " + MenuScript.currTournamentLvl + " WHERE id = 1";
		dbcmd.CommandText = sqlQuery;
		dbcmd.ExecuteNonQuery();
		Debug.Log ("saved");

		// Close connection
		dbcmd.Dispose();
		dbcmd = null;
		dbconn.Close();
		dbconn = null;

        //User gpgs

		if (totalStarsPlusCurrStars >= 500 && totalStarsPlusCurrStars < 1000) {
			MenuScript.mGPGHelper.reportProgress("500+");
		}

		if (totalStarsPlusCurrStars >= 1000 && totalStarsPlusCurrStars < 5000) {
			MenuScript.mGPGHelper.reportProgress("1000+");
		}

		if (totalStarsPlusCurrStars >= 5000 && totalStarsPlusCurrStars < 10000) {
			MenuScript.mGPGHelper.reportProgress("5000+");
		}

		if (totalStarsPlusCurrStars >= 10000 && totalStarsPlusCurrStars < 15000) {
			MenuScript.mGPGHelper.reportProgress("10000+");
		}

		if (totalStarsPlusCurrStars >= 15000 && totalStarsPlusCurrStars < 20000) {
			MenuScript.mGPGHelper.reportProgress("15000+");
		}

		if (totalStarsPlusCurrStars >= 20000) {
			MenuScript.mGPGHelper.reportProgress("20000+");
		}

		// The labels start at the values before this match, so scoreAnim can count them up point
		// by point while draining pointsText.
		scoreText.text = "" + totalStars;
        score1Text.text = scoreText.text;
		scoreOnEndMenuText.text = "" + currStars;
        scoreOnEndMenu1Text.text = scoreOnEndMenuText.text;

		// oldTotalStars is the lifetime total before this match, used by showScoreAndEndMenu to
		// detect a crossed rank threshold.
		this.totalStars = totalStarsPlusCurrStars;
		totalMatchs = resultT;
		oldTotalStars = this.totalStars - points;
		availableStarsTextOnNeedMatchesCanvas.text = "" + this.currStars;
		// The arena bar fills after 1 s and the score count-up and menus start after 2 s.
		if (itsAVictory && MenuScript.gameMode == 3) {
			Invoke("showFillBar", 1f);

		}
		connectingToDB = false;
		Invoke("showScoreAndEndMenu", 2f);

		// A player's first recorded match sends a shorter event than later ones.
		if (resultT == 1) {
			string event_name = "firstBattleGameOver";
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("gameMode", MenuScript.gameMode == 3 ? "Arena": "Custom");
			parameters.Add("winOrLose", itsAVictory);
			Analytics.CustomEvent(event_name, parameters);
	
		} else {
			string event_name = "battleGameOver";
			Dictionary<string, object> parameters = new Dictionary<string, object>();
			parameters.Add("gameMode", MenuScript.gameMode == 3 ? "Arena": "Custom");
			parameters.Add("character", "ch" + MenuScript.currCharacterName);
			parameters.Add("stage", "stg" + MenuScript.currStageName);
			parameters.Add("stars", points);
			// Total matches fall into buckets of 10 or less, 11 to 40, 41 to 100 and over 100.
			parameters.Add("tenOrLess", resultT <= 10);
			parameters.Add("btwElevenForty", resultT > 10 && !(resultT > 40));
			parameters.Add("btwFortyHundred", resultT > 40 && !(resultT >100));
			parameters.Add("moreHundred", resultT > 100);
			parameters.Add("lifesTaked", lifesTaked);
			Analytics.CustomEvent(event_name, parameters);
		}
}
	/// <summary>
	/// Shares saveBasicInfoOnDB's guard and file location. Writes 20 matches and the star balance
	/// to row 1, subtracting 400 first when paid with stars, while a rewarded video leaves the
	/// balance unchanged; then it restores the end-menu buttons that scoreAnim hid for lack of
	/// matches.
	/// </summary>
	public void saveBuyMatchesOnDB(bool withVideo) {
		if (connectingToDB) return;
		connectingToDB = true;
		// Call to the connection

		string filename = "dodgballArenaDB.db";


		// Connection activate
		string path = Application.dataPath + "/StreamingAssets/" + filename;
		if (MenuScript.isApkVersion) {
			path = Application.persistentDataPath + "/" + filename;
		}		
		

		if (MenuScript.isApkVersion && !File.Exists(path))
		{
			WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + filename);
			while(!loadDB.isDone){}
			// then save to Application.persistentDataPath
			File.WriteAllBytes(path, loadDB.bytes);
		}

		string conn = "URI=file:" + path;

		IDbConnection dbconn = new SqliteConnection(conn);
		dbconn.Dispose();
		dbconn.Close();
		dbconn.Open();

		// Update the available matches and stars in the table named basic_info
		IDbCommand dbcmd = dbconn.CreateCommand();

			if (!withVideo) {
				currStars = currStars - 400;
			}
			string sqlQuery = "UPDATE basic_info SET curr_matchs = " + 20 + ", curr_stars = " + currStars + " WHERE id = 1";
			dbcmd.CommandText = sqlQuery;
			dbcmd.ExecuteNonQuery();
			Debug.Log ("saved");

		// Close connection
		dbcmd.Dispose();
		dbcmd = null;
		dbconn.Close();
		dbconn = null;
		connectingToDB = false;
		// Same button state as after saveBasicInfoOnDB: an arena win shows Next level or, after
		// the final level, the completed text with no replay; any other result brings Play again
		// back.
		if (MenuScript.gameMode == 3 && itsAVictory) {
			if (MenuScript.currOponnentsLvl == 3 && MenuScript.opponentsCountNum == 5 && MenuScript.alliesCountNum == 0) {
				playAgainBtnImg.enabled = false;
				playAgainBtnIcon.enabled = false;
				if (MenuScript.useEnglish == 1) {
					completedText.enabled = completedText1.enabled = true;
				} else {
					completedTextS.enabled = completedText1S.enabled = true;
				}
			} else if (MenuScript.useEnglish == 1) {
				nextLvlText.enabled = true;
			} else {
				nextLvlTextS.enabled = true;
			}
			playAgainText.enabled = false;
			playAgainTextS.enabled = false;
		} else {
			playAgainBtnImg.enabled = true;
			playAgainBtnIcon.enabled = true;
			if (MenuScript.useEnglish == 1) {
				playAgainText.enabled = true;
			} else {
				playAgainTextS.enabled = true;
			}
		}
	}

	private void showScoreAndEndMenu() {
		
		// Session counters read by scoreAnim's ad schedule and by the mainMenu analytics event.
		MenuScript.matchsInARow++;
		MenuScript.matchsInThisSession++;
		MenuScript.matchsWithOutAds++;


		executingStarsAnimation = true;
		scoreAnim();
		// A rank screen appears only when this match crosses a lifetime threshold (200, 800, 2000,
		// 4000, 8000) or is the first ever; e.g. 1950 to 2040 shows Pro. Otherwise the end menu
		// opens directly.
		if ((totalStars < 200 && oldTotalStars == 0) || totalMatchs == 1) {
			levelText.text = level1Text.text = "Newbie!";
			scoreMenu.enabled = true;
		} else if (totalStars >= 200 && totalStars < 800 && oldTotalStars < 200) {
			levelText.text = level1Text.text = "Amateur!";
			scoreMenu.enabled = true;
		} else if (totalStars >= 800 && totalStars < 2000 && oldTotalStars < 800) {
			levelText.text = level1Text.text = "Rookie!";
			scoreMenu.enabled = true;
		} else if (totalStars >= 2000 && totalStars < 4000 && oldTotalStars < 2000) {
			levelText.text = level1Text.text = "Pro!";
			scoreMenu.enabled = true;
		} else if (totalStars >= 4000 && totalStars < 8000 && oldTotalStars < 4000) {
			levelText.text = level1Text.text = "Master!";
			scoreMenu.enabled = true;
		} else if (totalStars >= 8000 && oldTotalStars < 8000) {
			levelText.text = level1Text.text = "God!";
			scoreMenu.enabled = true;
		}
		if (!scoreMenu.enabled) {
			endMenu.enabled = true;
		}
	}

	public void hideScoreMenu() {
		// Leaving the rank screen always leads to the end menu.
		scoreMenu.enabled = false;
		endMenu.enabled = true;
		clicks.Play();
	}

	// Animation for score until reach the result plus the previous score
	private void scoreAnim() {
		// Moves one point every 0.04 s from pointsText into both score labels until scoreText
		// reaches the new lifetime total, so a 90-point match counts for about 3.6 s; the coin
		// sound plays on every second step.
		if (int.Parse(scoreText.text) >= totalStars) {
			if (MenuScript.showRandomAds == 1 && curr_matchs != 0) {
				// Ads show only when random ads are on and matches remain: first at match firstAds
				// of this session, then each showAdsEach matches after firstAds in
				// matchsWithOutAds. Example: firstAds 3 and showAdsEach 4 show ads at 7, 11, 15.
				if (MenuScript.matchsInThisSession == MenuScript.firstAds || (MenuScript.matchsWithOutAds > MenuScript.firstAds && (MenuScript.matchsWithOutAds - MenuScript.firstAds) % MenuScript.showAdsEach == 0)) {
					mainUnityAds.ShowAd();
				}
			}
			playAgainBtnImg.enabled = true;
			playAgainBtnIcon.enabled = true;
			mainMenuBtnIcon.enabled = true;
			mainMenuBtnImg.enabled = true;
			if (MenuScript.useEnglish == 1) {
				if (MenuScript.gameMode == 3) {
					nextLvlText.enabled = true;
				} else {
					playAgainText.enabled = true;
				}
				mainMenuText.enabled = true;
			} else {
				if (MenuScript.gameMode == 3) {
					nextLvlTextS.enabled = true;
				} else {
					playAgainTextS.enabled = true;
				}
				mainMenuTextS.enabled = true;
			}
			// With no matches left, replay and next-level are hidden and the buy-or-watch dialog
			// opens; saveBuyMatchesOnDB brings them back after a purchase.
			if (curr_matchs <= 0) {
				playAgainText.enabled = false;
                playAgainTextS.enabled = false;
				nextLvlText.enabled = false;
                nextLvlTextS.enabled = false;
				needMatchsCanvas.enabled = true;
				playAgainBtnImg.enabled = false;
				playAgainBtnIcon.enabled = false;
			}
			// Lets playAgain and mainMenu respond again.
			executingStarsAnimation = false;
			return;
		}
		scoreText.text = "" + (int.Parse(scoreText.text) + 1);
        score1Text.text = scoreText.text;
		scoreOnEndMenuText.text = "" + (int.Parse(scoreOnEndMenuText.text) + 1);
        scoreOnEndMenu1Text.text = scoreOnEndMenuText.text;
        pointsText.text = "" + (int.Parse(pointsText.text) - 1);
        points1Text.text = pointsText.text;
		Invoke("scoreAnim", 0.04f);
		if (playCoin) {
			coins.Play();
			playCoin = false;
		} else {
			playCoin = true;
		}
	}

    public void vanishText(GameObject text) {
        // The text object needs an Animator with a vanish trigger.
        text.GetComponent<Animator>().SetTrigger("vanish");
    }

	/// <summary>
	/// Shows the bar hidden by startMatch and lets Update animate progressBarImg from arenaLVL to
	/// arenaLVLF, e.g. 9/36 to 10/36 after winning level 10.
	/// </summary>
	public void showFillBar() {
		
		progressBar.enabled = true;
		progressBarImg.enabled = true;
		progressBarImg2.enabled = true;

		barAnimate = true;
	}

}
