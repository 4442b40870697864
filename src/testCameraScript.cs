/*
 * Runs a practice scene. It spawns the player if none is assigned, keeps the camera at a fixed
 * offset from the player, and switches canvases and input controllers between the start, playing,
 * thirdPartMenu, complete and fail states. takePractice enables the control scheme chosen by
 * MenuScript.useJoystick. Update pauses time the first time the player holds a ball, and okPress
 * resumes it. Update also hands the player a nearby low ball, and endPractice and skip leave
 * through scene loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;

public class testCameraScript : MonoBehaviour
{

    public Transform player; 
    private Vector3 position;
    public Canvas startMenuCanvas;
    public Canvas completeMenuCanvas;
    public Canvas mainCanvas;
    public Canvas failCanvas;
    public List<GameObject> playerPrefabs;
    public List<GameObject> balls;
    public Canvas joystickCanvas;
    public Canvas secondPartMenu;
    public Canvas thirdPartMenu;
    public Image joystickImg;
    public Image skipOnDialogBtnImg;
    public Image skipBtnImg;
    public Text skipOnDialogText;
    public Text SskipOnDialogText;
    public Text skipText;
    public Text SskipText;
    private bool thirdPartMenuShowed = false;

    void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable keeps a disabled instance from
        // handling sceneLoaded.
        SceneManager.sceneLoaded += OnLevelWasLoadedKG;
    }
    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelWasLoadedKG;
    }

    void OnLevelWasLoadedKG(Scene scene, LoadSceneMode mode)
    {
        // Resets timeScale, because a load can happen while thirdPartMenu has time paused at 0.
        Time.timeScale = 1;
        completeMenuCanvas.enabled = false;
        mainCanvas.enabled = false;
        failCanvas.enabled = false;
        if (player == null)
        {
            // playerPrefabs is indexed by MenuScript.currCharacterName, which must be in range;
            // this spawn point differs from the one used in Start.
            GameObject p = Instantiate(playerPrefabs[MenuScript.currCharacterName], new Vector3(1.152f, -0.011f, -2.17f), Quaternion.identity);
            p.GetComponent<TouchLogic>().cam = Camera.main;
            p.name = "Player";
            player = p.transform;
        }

        // Both controllers stay off until takePractice enables one of them.
        player.GetComponent<JoystickPlayerController>().enabled = false;
        player.GetComponent<ThirdPersonUserControl>().enabled = false;
        joystickCanvas.enabled = false;
        joystickImg.enabled = false;
        secondPartMenu.enabled = false;
        thirdPartMenu.enabled = false;
    }
    // Use this for initialization
    void Start()
    {
        if (!MenuScript.soundsActivated)
        {
            // Setting the global listener volume to 0 mutes all audio at once.
            AudioListener.volume = 0;
        }
        if(player == null)
        {
            // The player is spawned only when none is assigned in the scene.
            GameObject p = Instantiate(playerPrefabs[MenuScript.currCharacterName], new Vector3(3.856f, -0.011f, -7.51f), Quaternion.identity);
            p.GetComponent<TouchLogic>().cam = Camera.main;
            p.name = "Player";
            player = p.transform;
        }
        completeMenuCanvas.enabled = false;
        mainCanvas.enabled = false;
        failCanvas.enabled = false;
        player.GetComponent<JoystickPlayerController>().enabled = false;
        player.GetComponent<ThirdPersonUserControl>().enabled = false;
        joystickCanvas.enabled = false;
        joystickImg.enabled = false;
        secondPartMenu.enabled = false;
        thirdPartMenu.enabled = false; 
        // Any useEnglish value other than 0 leaves the canvases as they are.
        if (MenuScript.useEnglish == 0)
        {
            startMenuCanvas.GetComponent<languageController>().setSpanish();
            completeMenuCanvas.GetComponent<languageController>().setSpanish();
            mainCanvas.GetComponent<languageController>().setSpanish();
            failCanvas.GetComponent<languageController>().setSpanish();
            secondPartMenu.GetComponent<languageController>().setSpanish();
            thirdPartMenu.GetComponent<languageController>().setSpanish();
        }
        
        // With tips on, the skip controls start hidden and showSkipBtn reveals them 16 s later;
        // with tips off, they keep their scene state.
        if (MenuScript.showTipsDialogs)
        {
            skipOnDialogText.enabled = false;
            SskipOnDialogText.enabled = false;
            skipText.enabled = false;
            SskipText.enabled = false;
            skipOnDialogBtnImg.enabled = false;
            skipBtnImg.enabled = false;
            Invoke("showSkipBtn", 16f);
        }
    }

    /// <summary>
    /// Only the text pair for the current language is shown: the S-prefixed pair when useEnglish is
    /// 0.
    /// </summary>
    void showSkipBtn()
    {
        skipOnDialogBtnImg.enabled = true;
        skipBtnImg.enabled = true;
        if (MenuScript.useEnglish == 0)
        {
            SskipText.enabled = true;
            SskipOnDialogText.enabled = true;
        }
        else
        {
            skipText.enabled = true;
            skipOnDialogText.enabled = true;
        }
    }

    public void showCompleteMenu()
    { 
        // The menu appears after 1 s; showFailMenu checks for this pending invoke and ignores a
        // fail reported in that window.
        Invoke("showCompleteMenuLater",1);
        string eventName = "practiveEnded";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("success", true  );
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }

    public void showCompleteMenuLater()
    {
        completeMenuCanvas.enabled = true;
        mainCanvas.enabled = false;
        failCanvas.enabled = false;
        player.GetComponent<JoystickPlayerController>().enabled = false;
        player.GetComponent<ThirdPersonUserControl>().enabled = false;
        joystickCanvas.enabled = false;
        joystickImg.enabled = false;
    }

    public void showFailMenu() { 
        // Once completion is shown or pending, a later fail is ignored.
        if(completeMenuCanvas.enabled || IsInvoking("showCompleteMenuLater"))
        {
            return;
        }
        // The same analytics event is sent again from showFailMenuLater one second later.
        Invoke("showFailMenuLater",1);
        string eventName = "practiveEnded";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("success", false);
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }

    private void showFailMenuLater()
    {
        completeMenuCanvas.enabled = false;
        mainCanvas.enabled = false;
        failCanvas.enabled = true;
        player.GetComponent<JoystickPlayerController>().enabled = false;
        player.GetComponent<ThirdPersonUserControl>().enabled = false;
        joystickCanvas.enabled = false;
        joystickImg.enabled = false;
        string eventName = "practiveEnded";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("success", false); 
        UnityEngine.Analytics.Analytics.CustomEvent(eventName, parameters);
    }

    /// <summary>
    /// Both restart paths load scene index 1 through endPractice(0).
    /// </summary>
    public void restart()
    {
        endPractice(0);
    }
    void restartLater()
    {
        endPractice(0);
    }

    /// <summary>
    /// Resumes time after the pause Update applies when thirdPartMenu opens.
    /// </summary>
    public void okPress()
    {
        secondPartMenu.enabled = false;
        thirdPartMenu.enabled = false;
        Time.timeScale = 1;
    }

    public void skip()
    {
        // The scene index is currStageName offset by 2, the same as endPractice(1).
        SceneManager.LoadScene(2+MenuScript.currStageName, LoadSceneMode.Single);
    }

    public void takePractice()
    {
        startMenuCanvas.enabled = false;
        mainCanvas.enabled = true;
        failCanvas.enabled = false;
        // One controller is enabled when useJoystick is 0 or 1; any other value enables neither.
        player.GetComponent<JoystickPlayerController>().enabled = (MenuScript.useJoystick == 1);
        player.GetComponent<ThirdPersonUserControl>().enabled = (MenuScript.useJoystick == 0);
        joystickCanvas.enabled = (MenuScript.useJoystick == 1);
        joystickImg.enabled = (MenuScript.useJoystick == 1);
    }

    // Update is called once per frame
    void Update()
    {
        if (player != null)
            position = player.position;

        // The camera sits 1.4 up and 2.2 back along -z from the player, with no smoothing or
        // rotation.
        position = new Vector3(position.x, position.y + 1.4f, position.z - 2.2f);

        transform.position = position;
        // This runs once: the first time the player holds a ball, thirdPartMenu opens and time
        // stops until okPress.
        if(!thirdPartMenuShowed && player.GetComponent<Shoot>().ball!=null)
        {
            thirdPartMenuShowed = true;
            thirdPartMenu.enabled = true;
            Time.timeScale = 0;
        }
        
        // When the player's hand is empty, the first listed ball on the player's side qualifies if
        // it is not held, not carried, below 0.4 height, and within about 0.84 units (squared
        // distance under 0.7). That ball is moved under the player horizontally and passed to
        // doActionsForCollision, and the break limits this to one ball per frame.
        if(player!=null && player.GetComponent<Shoot>().ball == null)
        {
            for(int i = 0 ; i<balls.Count;i++)
            {
                GameObject ballObj = balls[i];
                if(ballObj == null)continue;
                BallScript ball = ballObj.GetComponent<BallScript>();
                if(ball.isOnPlayerSide && !ball.onHand && !ball.carrying)
                {
                    if(ballObj.transform.position.y < 0.4f && player != null)
                    {
                        if((ballObj.transform.position - player.transform.position).sqrMagnitude < 0.7f)
                        {
                            ballObj.transform.position = new Vector3(player.transform.position.x,ballObj.transform.position.y,player.transform.position.z);
                            ball.doActionsForCollision(player.gameObject);
                            break;
                        }
                    }
                }
            }
        }
    }

    public void endPractice(int type)
    {
        // 0 loads scene index 1, 1 loads the stage scene at 2 plus currStageName, and 2 or any
        // other value does nothing.
        switch (type)
        {
            case 0: SceneManager.LoadScene(1, LoadSceneMode.Single);
                break;
            case 1: SceneManager.LoadScene(2 + MenuScript.currStageName, LoadSceneMode.Single);
                break;
            case 2:
                break;
        }
    }
}
