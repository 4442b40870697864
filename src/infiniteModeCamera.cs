/*
 * Runs an endless runner match. On scene load it spawns the chosen player if none exists, puts
 * this camera behind it, and tunes spawn timing by difficulty; a 3-2-1 countdown then enables the
 * player controls. A self-rescheduling createAgent loop keeps spawning enemy agents with balls,
 * collectibles and terrain-specific obstacles ahead of the player, and validateLastPosition pauses
 * spawning while the player stalls. Update follows the player, picks up loose balls and watches
 * for the match to end, while reduceTimer counts down a per-level clock. Any ending sets
 * battleFinished, stores stars, matches, wins and per-difficulty level records in a SQLite
 * basic_info row, then animates the score and shows rank, end menu and ads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Data;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Mono.Data.Sqlite;
using UnityEngine.Analytics;
using UnityEngine.Advertisements;

/// <summary>
/// Much of the flow runs through Invoke and CancelInvoke with method names as strings, so renaming
/// createAgent, showButtonHandler, scoreAnim or the countdown and star steps breaks those chains
/// without a compile error.
/// </summary>
public class infiniteModeCamera : MonoBehaviour
{
    /// <summary>
    /// Created with new in Start and used only by scoreAnim to show an ad between matches.
    /// </summary>
    private MainUnityAds mainUnityAds;
    public GameObject boyAgentPrefab;
    public GameObject girlAgentPrefab;
    public GameObject monsterAgentPrefab;
    public GameObject soldierAgentPrefab;
    public GameObject mummyAgentPrefab;
    public GameObject ninjaAgentPrefab;
    public GameObject alienAgentPrefab;
    public GameObject elfAgentPrefab;
    public GameObject ballPrefab;
    public GameObject starPrefab;
    public GameObject boxPrefab;
    public GameObject lifePrefab;
    public GameObject snakePrefab;
    public GameObject snowBallPrefab;
    public GameObject holePrefab;
    public GameObject holeIcePrefab;
    public GameObject holeDesertPrefab;
    /// <summary>
    /// Indexed by MenuScript.currCharacterName when the scene loads, so its order must match the
    /// character numbering used by the menu.
    /// </summary>
    public List<GameObject> playerPrefabs;
    public AudioSource count1;
    public AudioSource count2;

    /// <summary>
    /// True from scene load until one second after GO!. While it is set, Update only moves the
    /// camera and skips pickups, hearts and end-of-match checks.
    /// </summary>
    public Boolean loading = true;
    public Transform player;
    Vector3 position;
    /// <summary>
    /// Flips on each scoreAnim tick so the coin sound plays on every other tick.
    /// </summary>
    Boolean playCoin = true;
    public Canvas pauseMenu;
    public Canvas endMenu;
    public Canvas scoreMenu;
    public Canvas joystickCanvas;
    public Canvas tipsMenu;

    public Text scoreOnEndMenuText;
    public Text scoreOnEndMenu1Text;
    public Text pointsText;
    public Text points1Text;
    public Text lvlCountText;
    public Text lvlCount1Text;
    public Text timeText;
    public Text time1Text;
    public Image heartIconImage;
    public Image heart2IconImage;
    public Image heart3IconImage;
    public Image joystickImg;
    public Image playAgainBtnImg;
    public Image playAgainBtnIcon;
    public Image mainMenuBtnImg;
    public Image mainMenuBtnIcon;

    public List<Text> tips;
    public List<Text> Stips;
    public Text scoreText;
    public Text score1Text;
    public Text levelText;
    public Text level1Text;
    public Text startTimerText;
    public Text startTimerText1;
    public Text playAgainText;
    public Text playAgainTextS;
    public Text mainMenuText;
    public Text mainMenuTextS;
    public Image star1Image;
    public Image star2Image;
    public Image star3Image;

    public Text catchText;
    public Text winOrLoseText;
    public Text winOrLoseText1;
    public Text SwinOrLoseText;
    public Text SwinOrLoseText1;

    public GameObject buttonHandler;
    public GameObject catchAdvice;

    public int currLvl = 1;
    /// <summary>
    /// Build index of the loaded scene. playAgain reloads it, and Update skips end-of-match
    /// handling when it is 0, the index mainMenu loads.
    /// </summary>
    int lvlTo;
    public int createdStages = 3;
    public int numAgentByLevel = 6;
    /// <summary>
    /// Added to the stored hits column when the match is saved; nothing in this class changes it.
    /// </summary>
    public int playerHits;
    /// <summary>
    /// totalStars, totalMatchs and oldTotalStars are copied in by saveBasicInfoOnDB and read by
    /// showScoreAndEndMenu to pick a rank; totalStars is also scoreAnim's count-up target.
    /// </summary>
    int totalStars;
    int totalMatchs;
    int oldTotalStars;
    int maxLvl;
    /// <summary>
    /// Remaining match count read from the database and lowered by one on each save. Zero or less
    /// hides the play-again button, and exactly zero also suppresses ads.
    /// </summary>
    int curr_matchs;

    public int stageType;
    /// <summary>
    /// Selects the terrain obstacles in createAgent: 0 spawns plain holes, 1 spawns snowballs and
    /// ice holes, 2 spawns snakes and desert holes. Any other value spawns none of them.
    /// </summary>
    public int obstacleType;

    /// <summary>
    /// Cleared by validateLastPosition when the player stalls. While it is false, createAgent only
    /// reschedules itself.
    /// </summary>
    private Boolean activeCreation = true;
    /// <summary>
    /// Per-tick chances compared against UnityEngine.Random.value in [0,1]. For example, 0.6 means
    /// about three ticks in five create an agent once at least one exists.
    /// </summary>
    float agentsCreationProb = 0.6f;
    float starsCreationProb = 0.5f;
    float boxsCreationProb = 0.5f;
    float lifesCreationProb = 0.15f;
    float snakesCreationProb = 0.45f;
    float snowBallsCreationProb = 0.2f;
    float holesCreationProb = 0.25f;

    /// <summary>
    /// Seconds between hiding the catch button and showing it again (plus up to 3 s random), and
    /// how long it stays visible. Both are overwritten by difficulty on scene load.
    /// </summary>
    float buttonHandlerIntervalTime = 10f;
    float buttonHandlerShowTime = 1.5f;
    /// <summary>
    /// Delay between createAgent ticks. It is set per difficulty on load and lowered by 0.01 per
    /// level in lvlUp while above 0.7.
    /// </summary>
    [SerializeField] private float agentsCreationRateTime = 2f;

    /// <summary>
    /// Spawned objects are tracked in these lists. An entry becomes Unity-null when its timed
    /// Destroy runs, and createAgent prunes at most the first null entry of each list per tick.
    /// This class never prunes agents or balls, so loops over them skip nulls.
    /// </summary>
    public List<GameObject> agents;
    public List<GameObject> balls;
    public List<GameObject> levels;
    public List<GameObject> stars;
    public List<GameObject> boxs;
    public List<GameObject> lifes;
    public List<GameObject> snakes;
    public List<GameObject> snowBalls;
    public List<GameObject> holes;
    public List<GameObject> holesIce;
    public List<GameObject> holesDesert;

    public Material boyAgentEnemyMaterial;
    public Material girlAgentEnemyMaterial;
    public Material monsterAgentEnemyMaterial;
    public Material soldierAgentEnemyMaterial;
    public Material mummyAgentEnemyMaterial;
    public Material ninjaAgentEnemyMaterial;
    public Material alienAgentEnemyMaterial;
    public Material elfAgentEnemyMaterial;
    /// <summary>
    /// Set once the match ends by lives, agents or timer. It stops spawning, the catch button,
    /// lvlUp, pausing and further saves.
    /// </summary>
    public System.Boolean battleFinished;
    /// <summary>
    /// Set by starsUp: false for a one-star gain, so the star animation adds no extra coin sounds.
    /// </summary>
    private Boolean playStarsSound;
    /// <summary>
    /// True while scoreAnim counts up; playAgain and mainMenu ignore clicks until it clears.
    /// </summary>
    private Boolean executingStarsAnimation;
    /// <summary>
    /// Player position at the last sample that showed movement; validateLastPosition measures
    /// stalling against it.
    /// </summary>
    private Vector3 twoSecondsLastPos;

    public AudioSource coins;
    public AudioSource clicks;
    public AudioSource background;
    public AudioSource win;
    public AudioSource loseSound;

    /// <summary>
    /// Moved forward by moveBackWall in fixed 38.3-unit steps.
    /// </summary>
    public GameObject backWall;
    private void OnEnable()
    {
        // Subscribed here and removed in OnDisable, so the handler runs on each scene load only
        // while this object is active.
        SceneManager.sceneLoaded += OnLevelWasLoadedKG;
    }

    private void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelWasLoadedKG;
    }

    /// <summary>
    /// Entry point of each match, running on every scene load including playAgain's reload. It
    /// prepares the player, camera, difficulty and spawning before the countdown or the tip dialog.
    /// </summary>
    private void OnLevelWasLoadedKG(Scene scene, LoadSceneMode mode)
    {
        // Restores normal time in case the previous scene was left at timeScale 0.
        Time.timeScale = 1;
		
        lvlTo = scene.buildIndex;
        loading = true;
        // A player is created only if none is assigned. The spawn point and the camera offset of
        // 1.4 up and 2.2 back are fixed, so the camera starts at (-7.25, 2.631, -1.7497).
        if (player == null)
        {
            GameObject newPlayer = Instantiate(playerPrefabs[MenuScript.currCharacterName], new Vector3(-7.25f, 1.231f, 0.4503f), Quaternion.identity);
            // Three lives, matching the three heart icons that Update drives.
            newPlayer.GetComponent<Shoot>().lifes = 3;
            newPlayer.GetComponent<TouchLogic>().cam = Camera.main;
            newPlayer.GetComponent<Powers>().itsPractice = false;
            newPlayer.name = "Player";
            newPlayer.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonCharacter>().m_MoveSpeedMultiplier = 2.5f;
            player = newPlayer.transform;
            position = player.position;
            position = new Vector3(position.x, position.y + 1.4f, position.z - 2.2f);
            this.transform.position = position;
            // The catch button shoots through this player's Shoot and stays hidden until
            // showButtonHandler.
            buttonHandler.GetComponent<UnityStandardAssets.CrossPlatformInput.ButtonHandler>().shootScript = player.GetComponent<Shoot>();
            buttonHandler.GetComponent<Image>().enabled = false;
            buttonHandler.GetComponentInChildren<Text>().enabled = false;
        }
        // Both control schemes stay off until startMatch enables the one chosen by
        // MenuScript.useJoystick.
        player.GetComponent<JoystickPlayerController>().enabled = false;
        player.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl>().enabled = false;
        joystickCanvas.enabled = MenuScript.useJoystick == 1;
        joystickImg.enabled = MenuScript.useJoystick == 1;

        catchText.text = MenuScript.useEnglish == 1 ? "Catch" : "Atrapar";
        // This first tick runs before the difficulty switch, so it schedules its follow-up with
        // whatever agentsCreationRateTime held before the switch.
        createAgent();
        // Difficulty names from MenuScript.lvls set the spawn delay and catch-button timing. An
        // unknown name keeps the current values.
        switch(MenuScript.lvls[MenuScript.currOponnentsLvl])
        {
            case "Easy":
                agentsCreationRateTime = 1.7f;
                buttonHandlerIntervalTime = 10f;
                buttonHandlerShowTime = 2f;
                break;
            case "Medium":
                agentsCreationRateTime = 1.5f;
                buttonHandlerIntervalTime = 11f;
                buttonHandlerShowTime = 1.5f;
                break;
            case "Hard":
                agentsCreationRateTime = 1.2f;
                buttonHandlerIntervalTime = 11f;
                buttonHandlerShowTime = 1.5f;
                break;
            case "Expert":
                agentsCreationRateTime = 1f;
                buttonHandlerIntervalTime = 12f;
                buttonHandlerShowTime = 1f;
                break;
            default:
                break;
        }
        // Seeds the stall check with the spawn position.
        twoSecondsLastPos = player.transform.position;
        // Queues a second createAgent call alongside the one the first tick scheduled. Both keep
        // rescheduling until a stall, whose CancelInvoke drops every pending call and leaves one.
        Invoke("createAgent", 2);
        // Samples movement every 2 s, starting 1 s from now.
        InvokeRepeating("validateLastPosition", 1, 2);
        // When tips are pending, the countdown waits for closeTips instead of starting here.
        if(!MenuScript.showTipsDialogs)
        {
            threeStartTimer();
        }
        else
        {
            showTip();
        }
    }

    /// <summary>
    /// Shows at most one unseen tip per match: the first false entry in MenuScript.arenaTips is
    /// displayed in the current language and marked seen. For example, with flags [true, false,
    /// false] tip 1 shows, and showTipsDialogs stays set because tip 2 is still pending.
    /// </summary>
    void showTip()
    {
        // The menu is enabled even when no tip is left, so the countdown still waits for
        // closeTips.
        tipsMenu.enabled = true;
        for(int i=0; i<MenuScript.arenaTips.Count; i++)
        {
            if(!MenuScript.arenaTips[i])
            {
                if(MenuScript.useEnglish==1)
                {
                    tips[i].enabled = true;                    
                }
                else
                {
                    Stips[i].enabled = true;
                }
                MenuScript.arenaTips[i] = true;
                if(i==MenuScript.arenaTips.Count-1)
                {
                    MenuScript.showTipsDialogs = false;
                }
                return;
            }
        }
        MenuScript.showTipsDialogs = false;
    }

    /// <summary>
    /// Close button of the tip dialog. When a tip was shown, this is the only place the countdown
    /// starts.
    /// </summary>
    public void closeTips()
    {
        tipsMenu.enabled = false;
        threeStartTimer();
    }

    /// <summary>
    /// One spawn tick, rescheduled by Invoke at its end. It drops null list heads, may spawn an
    /// agent with its ball in one of two lanes, then rolls separately for stars, boxes, lives and
    /// terrain obstacles, all placed between x -9 and -5 ahead of the player.
    /// </summary>
    public void createAgent()
    {
        // Returning without Invoke ends the spawn loop for good; the stall sampling is stopped
        // here too.
        if (player == null || battleFinished)
        {
            CancelInvoke("validateLastPosition");
            return;
        }
        // Cancelling first collapses any queued createAgent calls into the single one scheduled
        // next.
        if (!activeCreation)
        {
            CancelInvoke("createAgent");
            Invoke("createAgent", agentsCreationRateTime);
            return;
        }
        // rand in [0,20) splits evenly: below 10 uses the left lane at x -11.63, otherwise the
        // right lane shifted by about 8 units.
        float rand = UnityEngine.Random.value * 20f;
        Boolean p = rand < 10f ? false : true;
        // Only the head of each list is checked, one removal per tick. Nulls behind a live head
        // stay until they reach the front.
        if (stars.Count > 0 && stars[0] == null)
        {
            stars.RemoveAt(0);
        }
		
		if (snowBalls.Count > 0 && snowBalls[0] == null)
        {
            snowBalls.RemoveAt(0);
        }
		if (holes.Count > 0 && holes[0] == null)
        {
            holes.RemoveAt(0);
        }
		if (holesIce.Count > 0 && holesIce[0] == null)
        {
            holesIce.RemoveAt(0);
        }
		if (holesDesert.Count > 0 && holesDesert[0] == null)
        {
            holesDesert.RemoveAt(0);
        }
		if (snakes.Count > 0 && snakes[0] == null)
        {
            snakes.RemoveAt(0);
        }
		if (lifes.Count > 0 && lifes[0] == null)
        {
            lifes.RemoveAt(0);
        }
		if (boxs.Count > 0 && boxs[0] == null)
        {
            boxs.RemoveAt(0);
        }
		
    

        // An empty agents list forces the first spawn; after that the 0.6 roll applies. Ball and
        // agent appear 25 units ahead of this camera, for example the ball at x -3.73 in the right
        // lane.
        if (agents.Count == 0 || UnityEngine.Random.value < agentsCreationProb)
        {
            GameObject newBall = Instantiate(ballPrefab, new Vector3(-11.63f + (p ? 7.9f : 0f), 0.1f, this.transform.position.z + 25), Quaternion.identity);
            BallScript ballScript = newBall.GetComponent<BallScript>();
            ballScript.cam = this.gameObject.GetComponent<Camera>();
            ballScript.gameMode = 1;
            balls.Add(newBall);
            GameObject newAgent;
            Material[] agentMaterial = new Material[1];
            // rand2 picks the character in 0.14-wide bands: boy, girl, monster, soldier, ninja and
            // alien get 14% each, and mummy gets the remaining 16%. For example, 0.5 falls in
            // [0.42,0.56) and spawns a soldier.
            float rand2 = UnityEngine.Random.value;
            if (rand2 < 0.14f)
            {
                
                    newAgent = Instantiate(boyAgentPrefab, new Vector3(-11.63f + (p ? 8.034f : 0f), 0.1f + (p ? 0.03f : 0f), this.transform.position.z + 25), Quaternion.identity);
            
                            
                agentMaterial[0] = boyAgentEnemyMaterial;
            }
            else if (rand2 < 0.28f)
            {
                newAgent = Instantiate(girlAgentPrefab, new Vector3(-11.63f + (p ? 8.034f : 0f), 0.1f + (p ? 0.03f : 0f), this.transform.position.z + 25), Quaternion.identity);
                            
                agentMaterial[0] = girlAgentEnemyMaterial;
            }
            else if (rand2 < 0.42f)
            {
                newAgent = Instantiate(monsterAgentPrefab, new Vector3(-11.63f + (p ? 8.034f : 0f), 0.1f + (p ? 0.03f : 0f), this.transform.position.z + 25), Quaternion.identity);
                agentMaterial[0] = monsterAgentEnemyMaterial;
            }
            else if (rand2 < 0.56f)
            {
                newAgent = Instantiate(soldierAgentPrefab, new Vector3(-11.63f + (p ? 8.034f : 0f), 0.1f + (p ? 0.03f : 0f), this.transform.position.z + 25), Quaternion.identity);
                agentMaterial[0] = soldierAgentEnemyMaterial;
            }
            else if (rand2 < 0.7f)
            {
                newAgent = Instantiate(ninjaAgentPrefab, new Vector3(-11.63f + (p ? 8.034f : 0f), 0.1f + (p ? 0.03f : 0f), this.transform.position.z + 25), Quaternion.identity);
                agentMaterial[0] = ninjaAgentEnemyMaterial;
            }
            else if (rand2 < 0.84f)
            {
                newAgent = Instantiate(alienAgentPrefab, new Vector3(-11.63f + (p ? 8.034f : 0f), 0.1f + (p ? 0.03f : 0f), this.transform.position.z + 25), Quaternion.identity);
                agentMaterial[0] = alienAgentEnemyMaterial;
            }
            else
            {
                newAgent = Instantiate(mummyAgentPrefab, new Vector3(-11.63f + (p ? 8.034f : 0f), 0.1f + (p ? 0.03f : 0f), this.transform.position.z + 25), Quaternion.identity);
                agentMaterial[0] = mummyAgentEnemyMaterial;
            }



            // Replaces the materials array with the single enemy material of the chosen character.
            newAgent.GetComponentInChildren<SkinnedMeshRenderer>().materials = agentMaterial;
            // Agents live 10 s, after which their list entry becomes Unity-null.
            Destroy(newAgent, 10);



            // The agent targets its own ball and has the player as sole opponent, with expert AI
            // and one life.
            AIMovement aiMovement = newAgent.gameObject.GetComponent<AIMovement>();
            aiMovement.ball = newBall;
            newAgent.gameObject.GetComponent<InitializationScript>().currAction = graphIA.Action.DirectSearch;
            aiMovement.gameMode = 1;
            aiMovement.teamP = false;
            aiMovement.opponent = player.gameObject;
            aiMovement.opponents.Add(player.gameObject);
            newAgent.gameObject.GetComponent<AIAgent>().posList.Add(newBall.transform);
            newAgent.GetComponent<InitializationScript>().lvl = InitializationScript.Level.Expert;
            newAgent.GetComponent<Shoot>().lifes = 1;
            newAgent.layer = 8;
            agents.Add(newAgent);
            // From level 10 on, the agent and its ball carry the special power.
            if (currLvl > 9)
            {
                newAgent.GetComponent<Shoot>().power = BasePowerScript.PowerType.Special;
                newBall.GetComponent<BallScript>().power = BasePowerScript.PowerType.Special;
                newAgent.GetComponent<Powers>().setSpecialPowerBall(newBall);
            }
        }
        // Stars, boxes and lives go 20 to 24 units ahead of the player and expire after 15 s.
        if (UnityEngine.Random.value < starsCreationProb)
        {
            GameObject newStar = Instantiate(starPrefab, new Vector3(-9f + UnityEngine.Random.value * 4, 0.5f, player.transform.position.z + (20 + UnityEngine.Random.value * 4)), Quaternion.identity);
            Destroy(newStar, 15f);
            newStar.transform.Rotate(Vector3.forward, 25, Space.Self);
            stars.Add(newStar);
        }
        // Two independent box rolls give 0, 1 or 2 boxes per tick. At 0.5 each, at least one box
        // appears 75% of the time.
        if (UnityEngine.Random.value < boxsCreationProb)
        {
            GameObject newBox = Instantiate(boxPrefab, new Vector3(-9f + UnityEngine.Random.value * 4, 0.8f, player.transform.position.z + (20 + UnityEngine.Random.value * 4)), Quaternion.identity);
            Destroy(newBox, 15f);
            newBox.transform.Rotate(UnityEngine.Random.value * 180, UnityEngine.Random.value * 180, UnityEngine.Random.value * 180, Space.Self);
            boxs.Add(newBox);
        }
        if (UnityEngine.Random.value < boxsCreationProb)
        {
            GameObject newBox = Instantiate(boxPrefab, new Vector3(-9f + UnityEngine.Random.value * 4, 0.8f, player.transform.position.z + (20 + UnityEngine.Random.value * 4)), Quaternion.identity);
            Destroy(newBox, 15f);
            newBox.transform.Rotate(UnityEngine.Random.value * 180, UnityEngine.Random.value * 180, UnityEngine.Random.value * 180, Space.Self);
            boxs.Add(newBox);
        }
        if (UnityEngine.Random.value < lifesCreationProb)
        {
            GameObject newLife = Instantiate(lifePrefab, new Vector3(-9f + UnityEngine.Random.value * 4, 0.4f, player.transform.position.z + (20 + UnityEngine.Random.value * 4)), Quaternion.identity);
            newLife.transform.Rotate(Vector3.forward, 0, Space.Self);
            Destroy(newLife, 15f);
            lifes.Add(newLife);
        }
        // Snakes expire after 7 s.
        if (obstacleType == 2 && UnityEngine.Random.value < snakesCreationProb)
        {
            GameObject newSnake = Instantiate(snakePrefab, new Vector3(-9f + UnityEngine.Random.value * 4, -0.082f, player.transform.position.z + (20 + UnityEngine.Random.value * 4)), Quaternion.identity);
            newSnake.transform.Rotate(Vector3.up, 180, Space.Self);
            Destroy(newSnake, 7f);
            snakes.Add(newSnake);
        }
        if (obstacleType == 1 && UnityEngine.Random.value < snowBallsCreationProb)
        {
            // Snowballs and holes spawn further out, 30 to 34 units ahead.
            GameObject newSnowBall = Instantiate(snowBallPrefab, new Vector3(-9f + UnityEngine.Random.value * 4, 1f, player.transform.position.z + (30 + UnityEngine.Random.value * 4)), Quaternion.identity);
            Destroy(newSnowBall, 7f);
            snowBalls.Add(newSnowBall);
        }
        if (obstacleType == 0 && UnityEngine.Random.value < holesCreationProb)
        {
            // Holes lie flat just above the ground after a 90 degree rotation about X.
            float groundHight = 0.04f;
            GameObject newHole = Instantiate(holePrefab, new Vector3(-9f + UnityEngine.Random.value * 4, groundHight, player.transform.position.z + (30 + UnityEngine.Random.value * 4)), Quaternion.identity);
            newHole.transform.Rotate(90f, 0, 0);
            Destroy(newHole, 15f);
            holes.Add(newHole);
        }
        if (obstacleType == 1 && UnityEngine.Random.value < holesCreationProb)
        {
            float groundHight = 0.04f;
            GameObject newHole = Instantiate(holeIcePrefab, new Vector3(-9f + UnityEngine.Random.value * 4, groundHight, player.transform.position.z + (30 + UnityEngine.Random.value * 4)), Quaternion.identity);
            newHole.transform.Rotate(90f, 0, 0);
            Destroy(newHole, 15f);
            holesIce.Add(newHole);
        }
        if (obstacleType == 2 && UnityEngine.Random.value < holesCreationProb)
        {
            float groundHight = 0.04f;
            GameObject newHole = Instantiate(holeDesertPrefab, new Vector3(-9f + UnityEngine.Random.value * 4, groundHight, player.transform.position.z + (30 + UnityEngine.Random.value * 4)), Quaternion.identity);
            newHole.transform.Rotate(90f, 0, 0);
            Destroy(newHole, 15f);
            holesDesert.Add(newHole);
        }
        
        // The delay is read now, so lvlUp's reductions apply from the following tick.
        Invoke("createAgent", agentsCreationRateTime);
    }

    /// <summary>
    /// Shifts the back wall 38.3 units along z, keeping its x and y.
    /// </summary>
    public void moveBackWall()
    {
        backWall.transform.position = new Vector3(backWall.transform.position.x, backWall.transform.position.y, backWall.transform.position.z + 38.3f);
    }

    /// <summary>
    /// Runs every 2 s. If the player moved less than 2 units from twoSecondsLastPos, spawning
    /// pauses and the reference point is kept, so a slow player must get 2 units from it to resume.
    /// For example, 1.5 units per sample pauses on the first sample and resumes on the second, at 3
    /// units.
    /// </summary>
    public void validateLastPosition()
    {
        if (player == null)
        {
            CancelInvoke("validateLastPosition");
            return;
        }
        if(Vector3.Distance(player.transform.position, twoSecondsLastPos) < 2f)
        {
            activeCreation = false;
            return;
        }
        activeCreation = true;
        twoSecondsLastPos = player.transform.position;
    }

    /// <summary>
    /// Each countdown step plays a beep, writes its digit to both texts and invokes the next step
    /// after 1 s, reaching startMatch 3 s after it begins.
    /// </summary>
    void threeStartTimer()
    {
        count1.Play();
        startTimerText.text = startTimerText1.text = "3";
        Invoke("secondStartTimer", 1f);
    }
    void secondStartTimer()
    {
        count1.Play();
        startTimerText.text = startTimerText1.text = "2";
        Invoke("firstStartTimer", 1f);
    }

    void firstStartTimer()
    {
        count1.Play();
        startTimerText.text = startTimerText1.text = "1";
        Invoke("startMatch", 1f);
    }

    void hideStartTimer()
    {
        startTimerText.enabled = startTimerText1.enabled = false;
    }

    /// <summary>
    /// Starts play: music starts, GO! is hidden after 0.8 s, the chosen controls are enabled, and
    /// the first catch button is scheduled. loading clears 1 s later, so Update then begins its
    /// full work.
    /// </summary>
    void startMatch()
    {        
        count2.Play();
        background.Play();
        startTimerText.text = startTimerText1.text = "GO!";
        Invoke("hideStartTimer", .8f);
        // One controller is enabled when useJoystick is 0 or 1; any other value leaves both off.
        player.GetComponent<JoystickPlayerController>().enabled = MenuScript.useJoystick == 1;
        player.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl>().enabled = MenuScript.useJoystick == 0;
        Invoke("showButtonHandler", buttonHandlerIntervalTime);
        Invoke("setLoadingToFalse", 1);
    }

    void setLoadingToFalse()
    {
        loading = false;
    }

    /// <summary>
    /// Freezes game time for the catch hint.
    /// </summary>
    public void pauseAdvice()
    {
        Time.timeScale = 0;     
    }

    public void unPauseAdvice()
    {
        Time.timeScale = 1;
    }


    /// <summary>
    /// Shows the catch button with its animation while the match runs. While MenuScript.firstCatch
    /// is set and time is not already frozen, it also shows catchAdvice and freezes time. The hide
    /// step is always scheduled, so the show/hide cycle keeps running after the match ends.
    /// </summary>
    void showButtonHandler()
    {
        if(player!= null && !battleFinished)
        {
            buttonHandler.GetComponent<Image>().enabled = true;
            buttonHandler.GetComponentInChildren<Text>().enabled = true;
            buttonHandler.GetComponent<Animator>().SetTrigger("catch");   
            if(MenuScript.firstCatch && Time.timeScale!=0)
            {
                MenuScript.firstCatch = false;
                catchAdvice.SetActive(true);
                this.pauseAdvice();
            }
        }        
        // Invoke uses scaled time, so while the advice freezes time this hide call waits until
        // time resumes.
        Invoke("hideButtonHandler", buttonHandlerShowTime);
    }

    //esconde botón handler y hace invoke para mostrar
    void hideButtonHandler()
    {
        buttonHandler.GetComponent<Image>().enabled = false;
        buttonHandler.GetComponentInChildren<Text>().enabled = false;
        catchAdvice.SetActive(false);
        // The next showing comes after the interval plus 0 to 3 s, for example 11 + 1.2 = 12.2 s
        // on Medium.
        Invoke("showButtonHandler", buttonHandlerIntervalTime + (UnityEngine.Random.value * 3f));
    }

    /// <summary>
    /// Mutes all audio when sounds are off, hides menus and star images, applies Spanish texts when
    /// needed, and starts the per-second clock after 3 s.
    /// </summary>
    void Start()
    {
        if(!MenuScript.soundsActivated)
        {
            // Mutes globally through the AudioListener rather than per source.
            AudioListener.volume = 0;            
        }

        mainUnityAds = new MainUnityAds();

        pauseMenu.enabled = false;
        endMenu.enabled = false;
        scoreMenu.enabled = false;
        star1Image.enabled = false;
        star2Image.enabled = false;
        star3Image.enabled = false;

        if(MenuScript.useEnglish==0)
        {
            pauseMenu.GetComponent<languageController>().setSpanish();
            endMenu.GetComponent<languageController>().setSpanish();
            scoreMenu.GetComponent<languageController>().setSpanish();
        }

        InvokeRepeating("reduceTimer", 3f, 1.0f);
    }
      
    void Update()
    {
        // During loading the camera jumps to its play offset only once GO! is shown, in the 1 s
        // before loading clears.
        if (loading)
        {
            if (startTimerText.text == "GO!")
            {
                position = player.position;
                position = new Vector3(position.x, position.y + 2.4f, position.z - 5.2f);
                this.transform.position = position;

            }
            return;
        }
        if (player != null)
        {
            // Follow offset is 2.4 up and 5.2 behind the player, applied every frame.
            position = player.position;
            position = new Vector3(position.x, position.y + 2.4f, position.z - 5.2f);
            this.transform.position = position;
            // Picks up a ball when the player holds none: the first loose ball on the player's
            // side that lies low (y below 0.4) and is within about 0.84 units (squared distance
            // under 0.7) is moved under the player and handled as a collision. The break limits
            // this to one ball per frame.
            if(player.GetComponent<Shoot>().ball == null)
            {
                for(int j=0; j<balls.Count; j++)
                {
                    GameObject ball = balls[j];
                    if (ball == null) continue;
                    BallScript ballScript1 = ball.GetComponent<BallScript>();
                    if (ballScript1.isOnPlayerSide && !ballScript1.onHand && !ballScript1.carrying)
                    {
                        if (ball.transform.position.y < 0.4f && player != null && (ball.transform.position - player.transform.position).sqrMagnitude < 0.7f)
                        {
                            ball.transform.position = new Vector3(player.transform.position.x, ball.transform.position.y, player.transform.position.z);
                            ballScript1.doActionsForCollision(player.gameObject);
                            break;
                        }
                    }
                }
            }
            
            

            
           

            // Hearts mirror lifes 0 to 3. The first heart is switched off only at 0, and no branch
            // here turns it back on; values above 3 change nothing.
            int lifes = player.gameObject.GetComponent<Shoot>().lifes;
            if (lifes == 1)
            {
                heart2IconImage.enabled = false;
                heart3IconImage.enabled = false;
            }
            else if (lifes == 2)
            {
                heart2IconImage.enabled = true;
                heart3IconImage.enabled = false;
            }
            else if (lifes == 3)
            {
                heart2IconImage.enabled = true;
                heart3IconImage.enabled = true;
            }
            else if (lifes == 0)
            {
                heartIconImage.enabled = false;
                heart2IconImage.enabled = false;
                heart3IconImage.enabled = false;
            }
        }
        // End check: the player is gone, the agents list is empty, or no lives are left. It acts
        // once, because battleFinished is set inside, and never in scene 0.
        if(player == null  || agents.Count == 0 || player.GetComponent<Shoot>().lifes == 0)
        {            
            if (!battleFinished && lvlTo!=0)
            {
                if(battleFinished)
                {
                    return;
                }
                // Freezes every surviving agent.
                foreach (GameObject agent in agents)
                {
                    if(agent == null)
                    {
                        continue;
                    }
                    agent.GetComponent<AIMovement>().endingBattle = true;
                    agent.GetComponent<AIMovement>().enabled = false;
                    agent.GetComponent<AIAgent>().enabled = false;
                    agent.GetComponent<InitializationScript>().enabled = false;
                    agent.GetComponent<Shoot>().enabled = false;
                }
                battleFinished = true;
                // Loss path: the 10 bonus points are added before saving, so they count in the
                // stored stars.
                if (player == null || player.GetComponent<Shoot>().lifes == 0)
                {
                    background.Pause();
                    pointsText.text = points1Text.text = string.Empty + (int.Parse(pointsText.text) + 10);
                    this.saveBasicInfoOnDB(false);
                    return;
                }
                background.Pause();
                // Reached only with lives left and an empty agents list; one point is added and
                // the match is saved as a win.
                int plusStars = 1;
                pointsText.text = string.Empty + (int.Parse(pointsText.text) + plusStars);
                points1Text.text = pointsText.text;
				
                this.saveBasicInfoOnDB(true);
            }
        }
    }

    /// <summary>
    /// Per-second clock started in Start. It reads the seconds back from timeText, so that text is
    /// the only store of remaining time, and lvlUp resets it to 40. A beep plays for each of the
    /// last ten values, 9 down to 0.
    /// </summary>
    void reduceTimer()
    {
        int time = int.Parse(timeText.text);
        // Frozen at 0, while a menu is showing, or after the match ended.
        if (time == 0 || endMenu.enabled || scoreMenu.enabled || battleFinished){
            return;
        }
        time--;
        timeText.text = string.Empty+time;
        time1Text.text = timeText.text;
        if (time < 10)
        {
            count1.Play();
        }
        // Time out: agents and player controls stop, the player ragdolls and is destroyed after
        // 1.5 s, and the match is saved as a loss. battleFinished is set first, so Update's later
        // sight of a null player does not save again.
        if (time == 0)
        {
            foreach (GameObject agent in agents)
            {
                if (agent == null)
                {
                    continue;
                }
                agent.GetComponent<AIMovement>().endingBattle = true;
                agent.GetComponent<AIMovement>().enabled = false;
                agent.GetComponent<AIAgent>().enabled = false;
                agent.GetComponent<InitializationScript>().enabled = false;
                agent.GetComponent<Shoot>().enabled = false;
            }
            player.GetComponent<JoystickPlayerController>().enabled = false;
            player.GetComponent<UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl>().enabled = false;
            battleFinished = true;
            background.Pause();
            player.GetComponent<Body>().ragdoll(null);
            Shoot playerShootScript = player.GetComponent<Shoot>();
            if(playerShootScript.shaddow != null && playerShootScript.shaddow.GetComponent<SpriteRenderer>() != null)
            {
                playerShootScript.shaddow.GetComponent<SpriteRenderer>().enabled = false;
            }  
            Destroy(player.gameObject, 1.5f);
            this.saveBasicInfoOnDB(false);
        }
    }
    /// <summary>
    /// Level-up reward: shows currLvl, refills the clock to 40, awards stars by difficulty, speeds
    /// spawning, and from level 10 grants a power by character type. It is ignored once the match
    /// is over.
    /// </summary>
    public void lvlUp()
    {
        if(battleFinished)
        {
            return;
        }
        lvlCountText.text = lvlCount1Text.text = string.Empty + currLvl;
        timeText.text = time1Text.text = string.Empty + 40;
        // Each doubling here is undone by one halving in reduceLvlCountText 1 s later.
        lvlCountText.gameObject.transform.localScale = lvlCountText.gameObject.transform.localScale*2;
        lvlCount1Text.gameObject.transform.localScale = lvlCount1Text.gameObject.transform.localScale*2;
        switch (MenuScript.lvls[MenuScript.currOponnentsLvl])
        {
            case "Easy":
                starsUp(8);
                break;
            case "Medium":
                starsUp(15);
                break;
            case "Hard":
                starsUp(25);
                break;
            case "Expert":
                starsUp(35);
                break;
            default:
                starsUp(3);
                break;
        }

        // Drops by 0.01 per level while above 0.7; for example, Expert starts at 1.0 and stops
        // after about 30 level-ups.
        if (agentsCreationRateTime > .7)
        {
            agentsCreationRateTime -= 0.01f;
        }
        // Boy and Girl get Fire; Monster, Soldier and Mummy get Special; other character types
        // keep their power.
        if(currLvl > 9)
        {
            Shoot shootScript = player.GetComponent<Shoot>();
            switch (shootScript.characterType)
            {
                case Shoot.CharacterType.Boy:
                case Shoot.CharacterType.Girl:
                    player.GetComponent<Shoot>().power = BasePowerScript.PowerType.Fire;
                    break;
                case Shoot.CharacterType.Monster:
                case Shoot.CharacterType.Soldier:
                case Shoot.CharacterType.Mummy:
                    player.GetComponent<Shoot>().power = BasePowerScript.PowerType.Special;
                    break;
            }
        }
        win.Play();
        Invoke("reduceLvlCountText", 1f);
    }

    void reduceLvlCountText()
    {
        lvlCountText.gameObject.transform.localScale = lvlCountText.gameObject.transform.localScale/2;
        lvlCount1Text.gameObject.transform.localScale = lvlCount1Text.gameObject.transform.localScale/2;
    }

    /// <summary>
    /// Adds amount to the points shown and plays the falling-star animation. playStarsSound is set
    /// before starsAnim, so the animation's extra coin sounds follow this amount.
    /// </summary>
    public void starsUp(int amount)
    {
        pointsText.text = points1Text.text = string.Empty + (int.Parse(pointsText.text) + amount);
        // One star gets a single coin sound; larger rewards get three.
        playStarsSound = amount!=1;
        starsAnim();
        coins.Play();
    }

    /// <summary>
    /// Ignored on the end menu or after the match. Setting timeScale to 0 also holds every pending
    /// Invoke, including the clock and the spawn loop, until unPauseGame.
    /// </summary>
    public void pauseGame()
    {        
        if (endMenu.enabled || battleFinished)
        {
            return;
        }
        clicks.Play();
        background.Pause();
        Time.timeScale = 0;
        pauseMenu.enabled = true;
        if (player != null)
        {
            player.GetComponent<TouchLogic>().paused = true;
        }
    }

    /// <summary>
    /// Re-enables touch shooting. It is invoked 0.5 s after unpausing, so shooting stays blocked
    /// for that half second.
    /// </summary>
    private void admitPlayerShoot()
    {
        player.GetComponent<TouchLogic>().paused = false;
    }

    public void unPauseGame()
    {         
        Time.timeScale = 1;
        pauseMenu.enabled = false;
        clicks.Play();
        background.Play();
        if (player != null)
        {
            Invoke("admitPlayerShoot",0.5f);
        }
    }

    //reproduce animación de estrellas cayendo
    public void starsAnim()
    {
        // Timeline: star 1 at 0 s, star 2 at 0.1 s, all hidden at 0.2 s, star 3 from 0.4 s to 0.6
        // s.
        star1Image.enabled = true;
        Invoke("disableStar1", 0.1f);
    }

    void disableStar1()
    {
        star1Image.enabled = false;
        star2Image.enabled = true;
        Invoke("disableStar2", 0.1f);
    }
    void disableStar2()
    {
        star2Image.enabled = false;
        // Both delays count from here: star 3 shows at +0.2 s and hides at +0.4 s.
        Invoke("enableStar3", 0.2f);
        Invoke("disableStar3", 0.4f);
        if(playStarsSound)
        {
            coins.Play();
        }
        
    }
    void enableStar3()
    {
        star3Image.enabled = true;
        if(playStarsSound)
        {
            coins.Play();
        }
    }
    void disableStar3()
    {
        star3Image.enabled = false;
        
    }

    /// <summary>
    /// Ignored while the score counts up. Reloading lvlTo triggers OnLevelWasLoadedKG for a new
    /// match.
    /// </summary>
    public void playAgain()
    {
        if(executingStarsAnimation)
        {
            return;
        }
        clicks.Play();
        clicks.Play();
        SceneManager.LoadScene(lvlTo);
        clicks.Play();
    }

    //reproduce main menú
    public void mainMenu()
    {
        if(executingStarsAnimation)
        {
            return;
        }

        // Reports how many matches were played in a row before leaving.
        Analytics.CustomEvent("backToMainMenu", new Dictionary<string, object>
        {
          { "gameMode", "runner" },
          { "matchsInARow", MenuScript.matchsInARow }
        });

        clicks.Play();
        // Build index 0; Update's lvlTo check skips end-of-match handling there.
        SceneManager.LoadScene(0);
    }

    /// <summary>
    /// Runs 2 s after the save. It counts the match in MenuScript's run, session and no-ad
    /// counters, which scoreAnim reads, and starts the score count-up. The score menu with a rank
    /// appears only when this match crossed a rank threshold; otherwise the end menu appears at
    /// once. For example, old total 180 and new 230 shows Amateur!, while 230 to 260 shows no rank.
    /// </summary>
    void showScoreAndEndMenu()
    {
        MenuScript.matchsInARow++;
        MenuScript.matchsInThisSession++;
        MenuScript.matchsWithOutAds++;
        executingStarsAnimation = true;
        scoreAnim();
        // The first match ever, or a first total under 200 with no earlier stars, counts as
        // Newbie.
        if ((totalStars < 200 && oldTotalStars == 0) || (totalMatchs == 1))
        {
            levelText.text = "Newbie!";
            level1Text.text = "Newbie!";
            scoreMenu.enabled = true;
        }
        else if (totalStars >= 200 && totalStars < 800 && oldTotalStars < 200)
        {
            levelText.text = "Amateur!";
            level1Text.text = "Amateur!";
            scoreMenu.enabled = true;
        }
        else if (totalStars >= 800 && totalStars < 2000 && oldTotalStars < 800)
        {
            levelText.text = "Rookie!";
            level1Text.text = "Rookie!";
            scoreMenu.enabled = true;
        }
        else if (totalStars >= 2000 && totalStars < 4000 && oldTotalStars < 2000)
        {
            levelText.text = "Pro!";
            level1Text.text = "Pro!";
            scoreMenu.enabled = true;
        }
        else if (totalStars >= 4000 && totalStars < 8000 && oldTotalStars < 4000)
        {
            levelText.text = "Master!";
            level1Text.text = "Master!";
            scoreMenu.enabled = true;
        }
        else if (totalStars >= 8000 && oldTotalStars < 8000)
        {
            levelText.text = "God!";
            level1Text.text = "God!";
            scoreMenu.enabled = true;
        }
        if (!scoreMenu.enabled)
        {
            endMenu.enabled = true;
        }
    }
    /// <summary>
    /// Close button of the score menu; it moves on to the end menu.
    /// </summary>
    public void hideScoreMenu()
    {
        scoreMenu.enabled = false;
        endMenu.enabled = true;
        clicks.Play();
        
    }
    /// <summary>
    /// Counts scoreText up by one every 0.04 s until it reaches totalStars, moving one point per
    /// tick from pointsText to the score texts. The save set scoreText to the old total, so the
    /// number of ticks equals the stars earned; 25 stars take about 1 s. When done it may show an
    /// ad, then reveals the buttons in the current language.
    /// </summary>
    private void scoreAnim()
    {
        if(int.Parse(scoreText.text) >= totalStars)
        {
            // Ads only when enabled and curr_matchs is not 0. The first comes when this session's
            // match count equals firstAds, then each time matchsWithOutAds exceeds firstAds by a
            // multiple of showAdsEach; firstAds 3 and showAdsEach 4 give ads at no-ad counts 7, 11
            // and 15.
            if (MenuScript.showRandomAds == 1 && curr_matchs != 0)
            {
                if (MenuScript.matchsInThisSession == MenuScript.firstAds)
                {
                    mainUnityAds.ShowAd();
                }
                else if (MenuScript.matchsWithOutAds > MenuScript.firstAds && (MenuScript.matchsWithOutAds - MenuScript.firstAds) % MenuScript.showAdsEach == 0)
                {
                    mainUnityAds.ShowAd();
                }                
            }
            playAgainBtnImg.enabled = true;
            playAgainBtnIcon.enabled = true;
            mainMenuBtnIcon.enabled = true;
            mainMenuBtnImg.enabled = true;
            if (MenuScript.useEnglish == 1)
            {
                playAgainText.enabled = true;
                mainMenuText.enabled = true;
            }
            else
            {
                playAgainTextS.enabled = true;
                mainMenuTextS.enabled = true;
            }

            // With no remaining matches, the play-again button and both its labels are hidden
            // again after being shown above.
            if (curr_matchs <= 0)
            {
                playAgainText.enabled = false;
                playAgainTextS.enabled = false;
                playAgainBtnImg.enabled = false;
                playAgainBtnIcon.enabled = false;
            }

            executingStarsAnimation = false;
            return;
        }
        scoreText.text = string.Empty + (int.Parse(scoreText.text) + 1);
        score1Text.text = scoreText.text;
        scoreOnEndMenuText.text = string.Empty + (int.Parse(scoreOnEndMenuText.text) + 1);
        scoreOnEndMenu1Text.text = scoreOnEndMenuText.text;
        pointsText.text = string.Empty + (int.Parse(pointsText.text) - 1);
        points1Text.text = pointsText.text;
        Invoke("scoreAnim",0.04f);
        if(playCoin)
        {
            coins.Play();
            playCoin = false;
        }
        else
        {
            playCoin = true;
        }
    }

    /// <summary>
    /// Stores a new level record for one difficulty. opLvl 0 to 3 selects both the MenuScript field
    /// updated in memory and the matching basic_info column, and the row with id 1 is updated.
    /// </summary>
    public void updateRecordInDB(int opLvl, int newRecord)
    {
        String db_name = "dodgballArenaDB.db";
        // The desktop path is inside StreamingAssets. The APK build uses persistentDataPath,
        // copying the packaged database out on first use by spinning on WWW until it is done,
        // which blocks the frame until the bytes arrive.
        string filepath = Application.dataPath + "/StreamingAssets/" + db_name;
        if(MenuScript.isApkVersion)
        {
            filepath = Application.persistentDataPath + "/" + db_name;
        }

        if (MenuScript.isApkVersion && !System.IO.File.Exists(filepath))
        {
            WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + db_name);
            while (!loadDB.isDone) { }
            System.IO.File.WriteAllBytes(filepath, loadDB.bytes);
        }

        String conn = "URI=file:" + filepath;
        IDbConnection dbconn;
        dbconn = new SqliteConnection(conn);
        dbconn.Dispose();
        dbconn.Close();
        dbconn.Open();
        IDbCommand dbcmd2 = dbconn.CreateCommand();
        string col = string.Empty;
        int newValue = 0;
        switch (opLvl)
        {
            case 0:
                newValue = MenuScript.easyRunner = newRecord;
                col = "easy_runner";
                break;
            case 1:
                newValue = MenuScript.midRunner = newRecord;
                col = "mid_runner";
                break;
            case 2:
                newValue = MenuScript.hardRunner = newRecord;
                col = "hard_runner";
                break;
            case 3:
                newValue = MenuScript.expertRunner = newRecord;
                col = "expert_runner";
                break;
            default:
                break;
        }
        // The int value is concatenated into the SQL text.
        string q2 = "UPDATE basic_info SET "+col+" = " + newValue+ " WHERE id = 1";
        dbcmd2.CommandText = q2;
        dbcmd2.ExecuteNonQuery();
        Debug.Log("saved");
        dbcmd2.Dispose();
        dbcmd2 = null;
        dbconn.Close();
        dbconn = null;

    }

    /// <summary>
    /// Saves the match: reads basic_info, adds the shown points as stars, the player's hits, one
    /// match and possibly one win, lowers curr_matchs, and writes row 1 back. It then reports star
    /// milestones, sets the score texts to pre-match values, schedules the end screens in 2 s, and
    /// checks and stores a level record for the current difficulty.
    /// </summary>
    public void saveBasicInfoOnDB(Boolean itsAVictory)
    {
        // Enlarges the level texts for the end screen; nothing here shrinks them back.
        lvlCountText.gameObject.transform.localScale = lvlCountText.gameObject.transform.localScale * 2;
        lvlCount1Text.gameObject.transform.localScale = lvlCount1Text.gameObject.transform.localScale * 2;
        // Every point shown in the HUD, bonuses included, is added to both star totals.
        int stars = int.Parse(pointsText.text);
        String db_name = "dodgballArenaDB.db";
        string filepath = Application.dataPath + "/StreamingAssets/" + db_name;
        if(MenuScript.isApkVersion)
        {
            filepath = Application.persistentDataPath + "/" + db_name;
        }

        if (MenuScript.isApkVersion && !System.IO.File.Exists(filepath))    
        {
            WWW loadDB = new WWW("jar:file://" + Application.dataPath + "!/assets/" + db_name);
            while (!loadDB.isDone) {}
            System.IO.File.WriteAllBytes(filepath, loadDB.bytes);
        }

        String conn = "URI=file:" + filepath;
        IDbConnection dbconn;
        dbconn = new SqliteConnection(conn);
        dbconn.Dispose();
        dbconn.Close();
        dbconn.Open();
        IDbCommand dbcmd = dbconn.CreateCommand();
        string sqlQuery = "SELECT * FROM basic_info";
        dbcmd.CommandText = sqlQuery;
        // Only the first row is read, and ordinals 1 to 6 are taken as curr_stars, total_stars,
        // hits, curr_matchs, total_matchs and wins. The table's column order must therefore match
        // the UPDATE below.
        IDataReader reader = dbcmd.ExecuteReader();

        int newCurrStars = 0;
        int newTotalStars = 0;
        int newHits = 0;
        curr_matchs = 0;
        int newTotalMatchs = 0;
        int newWins = 0;
        reader.Read();
        int currStarsS = reader.GetInt32(1);
        newCurrStars = currStarsS + stars; 
        int totalStarsS = reader.GetInt32(2);
        newTotalStars = totalStarsS + stars;
        newHits = reader.GetInt32(3) + playerHits;
        // Each match uses up one stored match; for example, 5 becomes 4, which scoreAnim uses to
        // decide the play-again button.
        curr_matchs = reader.GetInt32(4) - 1;
        newTotalMatchs =  reader.GetInt32(5) + 1;
        newWins = reader.GetInt32(6) + (itsAVictory?1:0);
        reader.Close();
        reader = null;

        sqlQuery = "UPDATE basic_info SET curr_stars = " + newCurrStars + ", total_stars = " + newTotalStars + ", hits = " + newHits + ", curr_matchs = " + curr_matchs + ", total_matchs = " + newTotalMatchs + ", wins = " + newWins +" WHERE id = 1";
        dbcmd.CommandText = sqlQuery;
        dbcmd.ExecuteNonQuery();
        Debug.Log("saved");
        dbcmd.Dispose();
        dbcmd = null;
        dbconn.Close();
        dbconn = null;
       
        // Only the band containing the new total is reported; for example, 1200 reports 1000+ and
        // not 500+.
        if (newTotalStars >= 500 && newTotalStars < 1000)
            MenuScript.mGPGHelper.reportProgress("500+");
        if (newTotalStars >= 1000 && newTotalStars < 5000)
            MenuScript.mGPGHelper.reportProgress("1000+");
        if (newTotalStars >= 5000 && newTotalStars < 10000)
            MenuScript.mGPGHelper.reportProgress("5000+");
        if (newTotalStars >= 10000 && newTotalStars < 15000)
            MenuScript.mGPGHelper.reportProgress("10000+");
        if (newTotalStars >= 15000 && newTotalStars < 20000)
            MenuScript.mGPGHelper.reportProgress("15000+");
        if (newTotalStars >= 20000)
            MenuScript.mGPGHelper.reportProgress("20000+");
        // Score texts start at the pre-match totals, so scoreAnim counts up from there to
        // totalStars.
        score1Text.text = scoreText.text = string.Empty + totalStarsS;
        scoreOnEndMenu1Text.text = scoreOnEndMenuText.text = string.Empty + currStarsS;

        totalStars = newTotalStars;
        totalMatchs = newTotalMatchs;
        oldTotalStars = totalStarsS;
        Invoke("showScoreAndEndMenu", 2f);
        Boolean newRecord = false;
        // Compared against the in-memory record before updateRecordInDB overwrites it. An unknown
        // difficulty index never counts as a record.
        switch(MenuScript.currOponnentsLvl)
        {
            case 0:
                newRecord = currLvl > MenuScript.easyRunner;
                break;
            case 1:
                newRecord = currLvl > MenuScript.midRunner;
                break;
            case 2:
                newRecord = currLvl > MenuScript.hardRunner;
                break;
            case 3:
                newRecord = currLvl > MenuScript.expertRunner;
                break;
            default:
                break;
        }

        // Achievement checks use the old record, so each threshold is reported only on the match
        // that first crosses it. For example, an easy record of 4 and level 6 reports 5 easy
        // runner only.
        if (newRecord)
        {
            if (currLvl >= 10)
            {
                if (MenuScript.currOponnentsLvl == 0 && MenuScript.easyRunner < 10)
                    MenuScript.mGPGHelper.reportProgress("10 easy runner");
                if (MenuScript.currOponnentsLvl == 1 && MenuScript.midRunner < 10)
                    MenuScript.mGPGHelper.reportProgress("10 mid runner");
                if (MenuScript.currOponnentsLvl == 2 && MenuScript.hardRunner < 10)
                    MenuScript.mGPGHelper.reportProgress("10 hard runner");
                if (MenuScript.currOponnentsLvl == 3 && MenuScript.expertRunner < 10)
                    MenuScript.mGPGHelper.reportProgress("10 expert runner");
            }
            if (currLvl >= 5)
            {
                if (MenuScript.currOponnentsLvl == 0 && MenuScript.easyRunner < 5)
                    MenuScript.mGPGHelper.reportProgress("5 easy runner");
                if (MenuScript.currOponnentsLvl == 1 && MenuScript.midRunner < 5)
                    MenuScript.mGPGHelper.reportProgress("5 mid runner");
                if (MenuScript.currOponnentsLvl == 2 && MenuScript.hardRunner < 5)
                    MenuScript.mGPGHelper.reportProgress("5 hard runner");
                if (MenuScript.currOponnentsLvl == 3 && MenuScript.expertRunner < 5)
                    MenuScript.mGPGHelper.reportProgress("5 expert runner");
            }
            this.updateRecordInDB(MenuScript.currOponnentsLvl, currLvl);
            winOrLoseText.text = SwinOrLoseText.text = "<color=yellow>RECORD!</color>";
            winOrLoseText1.text = SwinOrLoseText1.text = "RECORD!";
            // Only the first level text gets the yellow tag.
            lvlCountText.text = "<color=yellow>"+lvlCountText.text+"</color>";
            win.Play();
        }
        else
        {
            loseSound.Play();
        }


        // Sent on every game over with character, level, difficulty and stars earned.
        Analytics.CustomEvent("runnerGameOver", new Dictionary<string, object>
        {
          { "GameMode", "Runner"},
          { "Character", "ch"+MenuScript.currCharacterName},
          { "Level", "lvl"+ currLvl },
          { "OpLvl", "oL"+ MenuScript.currOponnentsLvl},
          { "Stars", stars }
        });
        
    }
}
