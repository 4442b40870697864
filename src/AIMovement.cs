/*
 * Runs one computer-controlled player in a ball-throwing match between two teams, each on its own
 * half of a walled court. Each frame, Update checks which free balls lie on each half and stores
 * the results as isThere and isHere on InitializationScript. It then calls
 * calculateNearestOpponentAndBall to pick a target opponent and ball. When no opponents remain, it
 * schedules battleFinished to show the result and add points. Planificate reads
 * initScript.currAction and either shoots or refills aiAgentScript.posList with waypoints, often
 * temporary auxTgt clones destroyed after 6 s. The planning and evading flags, cleared by Invoke
 * timers, keep new plans from piling up.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityStandardAssets.Characters.ThirdPerson;
using System;
using UnityEngine.UI;

public class AIMovement : MonoBehaviour
{
    /// <summary>
    /// The four walls bound the court for validateTgtPoint. The z midpoint of the front and back
    /// walls splits it into the two teams' halves.
    /// </summary>
    public Transform frontWall, backWall, leftWall, rightWall;
    [Tooltip("Current opponent")]
    public GameObject opponent;
    [Tooltip("Right away object in its court")]
    public Transform rightAway;
    [Tooltip("Left away object in its court")]
    public Transform leftAway;
    [Tooltip("Current ball of this agent")]
    public GameObject ball;
    [Tooltip("Current opponent ball")]
    public GameObject opponentBall;
    /// <summary>
    /// Cloned with Instantiate as a temporary waypoint or shot target; every clone is scheduled for
    /// destruction 6 s later.
    /// </summary>
    [Tooltip("Current ball of this agent")]
    public GameObject auxTgt;
    [Tooltip("Player team?")]
    public bool teamP;
    [SerializeField]
    public InitializationScript initScript;
    AIAgent aiAgentScript;
    Shoot shootScript;
    /// <summary>
    /// Static, so one value is shared by every AIMovement. It is reset in Start and set on the
    /// first win, so points are added only once per battle.
    /// </summary>
    static bool addingPoints = false;
    /// <summary>
    /// Chooses which counter array on AIAgent attackPosUsingKnowledge reads.
    /// </summary>
    enum ListWithKnowledge{useAfterAttackList, useIsThereList};
    [Tooltip("Is evading an attack?")]
    public bool evading;
    [Tooltip("Balls in the court")]
    public List<GameObject> balls;
    [Tooltip("Opponents in the court")]
    public List<GameObject> opponents;
    [Tooltip("Allies in the court")]
    public List<GameObject> allies;
    [Tooltip("Nearest balls to this agent")]
    public GameObject[] nearestBalls;
    [Tooltip("Probability of execute the perfect evasive move")]
    public float perferctEvasiveMoveProb;
    /// <summary>
    /// Set from the level in Start; decideAttackTypeAndDirection compares it against Random.value
    /// to choose the leading shot.
    /// </summary>
    float perferctAttackMoveProb;
    /// <summary>
    /// FindClosestPower drops a found power when Random.value exceeds this, so 1 means a valid
    /// power is always kept.
    /// </summary>
    float takePowerProb;
    /// <summary>
    /// Seconds the planning flag stays set after each accepted Planificate call.
    /// </summary>
    float thinkingTime;
    /// <summary>
    /// endingBattle stops Update once the battle is decided; planning blocks Planificate until
    /// setPlanningEnd runs.
    /// </summary>
    public bool endingBattle, planning;
    /// <summary>
    /// gameMode 1 disables Update, makes validateTgtPoint accept every point and restricts
    /// Planificate to search and attack. Modes 2 and 3 read loading from PersonalCameraScript.
    /// </summary>
    public int gameMode = 2;
    /// <summary>
    /// Per-frame chance that an opponent named "Player" is skipped when
    /// calculateNearestOpponentAndBall picks the nearest opponent.
    /// </summary>
    float notAttackPlayerProb = 0.5f;
    /// <summary>
    /// While true, a ball on this agent's half is ignored if another ball with the same
    /// possibleOwner lies closer to that owner. Update turns it off after one frame and back on 1 s
    /// later.
    /// </summary>
    bool activateCloserBallCalculation = true;

    void Start()
    {
        // Resetting the shared static here lets a new battle award points again.
        addingPoints = false;
        // One slot per opponent; calculateNearestOpponentAndBall writes the ball nearest to the
        // chosen opponent into that opponent's slot.
        nearestBalls = new GameObject[opponents.Count];
        initScript = GetComponent<InitializationScript>();
        shootScript = GetComponent<Shoot>();
        aiAgentScript = GetComponent<AIAgent>();
        initScript.currAction = graphIA.Action.DirectSearch;
        
        if(aiAgentScript == null){
            return;
        }

        if(initScript == null){
            return;
        }

        // Level tables. Harder levels raise the chances of a perfect dodge, a perfect shot and
        // taking a power, shorten the thinking time and lower the chance of passing over the
        // player.
        switch(initScript.lvl){
            case InitializationScript.Level.Easy:
                perferctEvasiveMoveProb = 0.05f;
                break;
            case InitializationScript.Level.Medium:
                perferctEvasiveMoveProb = 0.4f;
                break;
            case InitializationScript.Level.Hard:
                perferctEvasiveMoveProb = 0.7f;
                break;
            case InitializationScript.Level.Expert:
                perferctEvasiveMoveProb = 1f;
                break;
        }

        switch(initScript.lvl){
            case InitializationScript.Level.Easy:
                perferctAttackMoveProb = 0.25f;
                break;
            case InitializationScript.Level.Medium:
                perferctAttackMoveProb = 0.5f;
                break;
            case InitializationScript.Level.Hard:
                perferctAttackMoveProb = 0.75f;
                break;
            case InitializationScript.Level.Expert:
                perferctAttackMoveProb = 1f;
                break;
        }

        switch(initScript.lvl){
            case InitializationScript.Level.Easy:
                takePowerProb = 0.35f;
                break;
            case InitializationScript.Level.Medium:
                takePowerProb = 0.7f;
                break;
            case InitializationScript.Level.Hard:
                takePowerProb = 1f;
                break;
            case InitializationScript.Level.Expert:
                takePowerProb = 1f;
                break;
        }

        switch(initScript.lvl){
            case InitializationScript.Level.Easy:
                thinkingTime = 1.5f;
                break;
            case InitializationScript.Level.Medium:
                thinkingTime = 1f;
                break;
            case InitializationScript.Level.Hard:
                thinkingTime = 0.5f;
                break;
            case InitializationScript.Level.Expert:
                thinkingTime = 0.5f;
                break;
        }

        switch(initScript.lvl){
            case InitializationScript.Level.Easy:
                notAttackPlayerProb = 0.45f;
                break;
            case InitializationScript.Level.Medium:
                notAttackPlayerProb = 0.35f;
                break;
            case InitializationScript.Level.Hard:
                notAttackPlayerProb = 0.2f;
                break;
            case InitializationScript.Level.Expert:
                notAttackPlayerProb = 0.1f;
                break;
        }

        // The closer-ball check starts off and is first switched on after the random delay below.
        activateCloserBallCalculation = false;

        if(gameMode == 1){return;}

        // A random delay in [0, 4) s means agents started together do not all run the closer-ball
        // check on the same frame.
        Invoke("changeCloserBallCalculation", UnityEngine.Random.value * 4f);
    }

    private void changeCloserBallCalculation()
    {
        activateCloserBallCalculation = true;
    }

    void Update()
    {
        // Once the battle is ending, or in mode 1, no ball scan or target selection happens.
        if (endingBattle || gameMode == 1) { return; }

        bool isThere = false;
        bool isHere = false;

        // One pass over balls sets isThere when any free ball lies on the other team's half. It
        // sets isHere when a free ball assigned to this agent lies on its own half.
        for(int i = 0; i < balls.Count; i++){
            if(balls[i] == null || balls[i].GetComponent<BallScript>().onHand || balls[i].GetComponent<BallScript>().carrying){continue;} //No sirve de nada si alguien lo tiene en la mano!
            // True when the ball is on the other team's half. For a player-team agent that means
            // not on the player side; for the other team it means on the player side.
            bool isOnSide = teamP ? !balls[i].GetComponent<BallScript>().isOnPlayerSide : balls[i].GetComponent<BallScript>().isOnPlayerSide;

            // Example: the owner is at the origin, ball i is 3 units away (squared 9) and ball j
            // is 2 units away (squared 4). Since 9 > 4, ball i is skipped and only the nearer ball
            // can count for isHere.
            if(activateCloserBallCalculation && !isOnSide && balls[i].GetComponent<BallScript>().possibleOwner == gameObject)
            {
                bool skipBall = false;
                for (int j = 0; j < balls.Count; j++)
                {
                    if (balls[j] == null)
                    {
                        continue;
                    }

                    if(i != j && (balls[i].GetComponent<BallScript>().possibleOwner == balls[j].GetComponent<BallScript>().possibleOwner)) 
                    {
                        if((balls[i].GetComponent<BallScript>().possibleOwner.transform.position - balls[i].transform.position).sqrMagnitude > (balls[i].GetComponent<BallScript>().possibleOwner.transform.position - balls[j].transform.position).sqrMagnitude)
                        {
                            skipBall = true;
                            break;
                        }
                    }
                }

                if (skipBall) { continue; }
            }

            // Once true, the flag is not re-evaluated for later balls, so any single qualifying
            // ball is enough.
            if(!isThere)
                isThere = isOnSide && !balls[i].GetComponent<BallScript>().onHand;

            // Only balls whose possibleOwner is this agent can make isHere true.
            if (!isHere && balls[i].GetComponent<BallScript>().possibleOwner == gameObject)
                isHere = !isOnSide && !balls[i].GetComponent<BallScript>().onHand;

        }

        // calculateNearestOpponentAndBall reads opponents[0], so it is only called with at least
        // one opponent. An empty list means this agent's side has won.
        if(opponents.Count > 0)
            calculateNearestOpponentAndBall(isHere, isThere);
        else
        {
            // endingBattle set here keeps later frames from scheduling battleFinished again during
            // the 2 s delay.
            Invoke("battleFinished", 2f);
            endingBattle = true;
            return;
        }

        initScript.isThere = isThere;
        // isHere is forced false whenever no ball was chosen, even if the scan found one.
        if(ball != null)
            initScript.isHere = isHere;
        else
            initScript.isHere = false;

        // The check runs for this one frame only and is re-armed 1 s later, so it repeats about
        // once per second.
        if (activateCloserBallCalculation)
        {
            activateCloserBallCalculation = false;
            Invoke("changeCloserBallCalculation", 1f);
        }
    }

    private void battleFinished()
    {
        // The camera's battleFinished flag is set at the end of this method, so any later call
        // from another agent returns here.
        if (Camera.main.GetComponent<PersonalCameraScript>().battleFinished) { return; }
        // All AIAgent components listed on the camera are disabled, stopping every agent's
        // navigation whichever side won.
        foreach (GameObject agent in Camera.main.GetComponent<PersonalCameraScript>().agents)
        {
            if(agent == null) { continue; }
            agent.GetComponent<AIAgent>().enabled = false;
        }

        // battleFinished is only scheduled by an agent whose opponents list is empty. A
        // player-team agent reaching it means the player's team won; any other agent means it
        // lost.
        if (teamP) // Gana este equipo
        {
            if (!addingPoints)
            {
                addingPoints = true;
                Camera.main.GetComponent<PersonalCameraScript>().background.Pause();
                Camera.main.GetComponent<PersonalCameraScript>().win.Play();

                // The player may already be destroyed, so its celebration is skipped when the
                // camera holds no player.
                if (Camera.main.GetComponent<PersonalCameraScript>().player != null)
                {
                    // Each character type has its own celebration trigger; Ninja also sets
                    // GetKatana first, and any unlisted type uses the Monster trigger.
                    switch (Camera.main.GetComponent<PersonalCameraScript>().player.GetComponent<Shoot>().characterType)
                    {
                        case Shoot.CharacterType.Boy:
                            Camera.main.GetComponent<PersonalCameraScript>().player.GetComponent<Animator>().SetTrigger("Celebrate");
                            break;
                        case Shoot.CharacterType.Girl:
                            Camera.main.GetComponent<PersonalCameraScript>().player.GetComponent<Animator>().SetTrigger("CelebrateGirl");
                            break;
                        case Shoot.CharacterType.Soldier:
                            Camera.main.GetComponent<PersonalCameraScript>().player.GetComponent<Animator>().SetTrigger("CelebrateMilitary");
                            break;
                        case Shoot.CharacterType.Mummy:
                            Camera.main.GetComponent<PersonalCameraScript>().player.GetComponent<Animator>().SetTrigger("CelebrateMummy");
                            break;
                        case Shoot.CharacterType.Ninja:
                            Camera.main.GetComponent<PersonalCameraScript>().player.GetComponent<Animator>().SetBool("GetKatana", true);
                            Camera.main.GetComponent<PersonalCameraScript>().player.GetComponent<Animator>().SetTrigger("CelebrateNinja");
                            break;
                        case Shoot.CharacterType.Alien:
                            Camera.main.GetComponent<PersonalCameraScript>().player.GetComponent<Animator>().SetTrigger("CelebrateAlien");
                            break;
                        case Shoot.CharacterType.Elf:
                            Camera.main.GetComponent<PersonalCameraScript>().player.GetComponent<Animator>().SetTrigger("CelebrateElf");
                            break;
                        default:
                            Camera.main.GetComponent<PersonalCameraScript>().player.GetComponent<Animator>().SetTrigger("CelebrateMonster");
                            break;
                    }
                }

                // Same trigger table applied to this agent's own Animator.
                switch (GetComponent<Shoot>().characterType)
                {
                    case Shoot.CharacterType.Boy:
                        GetComponent<Animator>().SetTrigger("Celebrate");
                        break;
                    case Shoot.CharacterType.Girl:
                        GetComponent<Animator>().SetTrigger("CelebrateGirl");
                        break;
                    case Shoot.CharacterType.Soldier:
                        GetComponent<Animator>().SetTrigger("CelebrateMilitary");
                        break;
                    case Shoot.CharacterType.Mummy:
                        GetComponent<Animator>().SetTrigger("CelebrateMummy");
                        break;
                    case Shoot.CharacterType.Ninja:
                        GetComponent<Animator>().SetBool("GetKatana", true);
                        GetComponent<Animator>().SetTrigger("CelebrateNinja");
                        break;
                    case Shoot.CharacterType.Alien:
                        GetComponent<Animator>().SetTrigger("CelebrateAlien");
                        break;
                    case Shoot.CharacterType.Elf:
                        GetComponent<Animator>().SetTrigger("CelebrateElf");
                        break;
                    default:
                        GetComponent<Animator>().SetTrigger("CelebrateMonster");
                        break;
                }

                //streak
                if(MenuScript.useEnglish == 1)
                {
                    // The English label carries a blue colour tag and the Spanish one does not.
                    // Only the label for the chosen language is enabled and then passed to
                    // vanishText.
                    Camera.main.GetComponent<PersonalCameraScript>().streak.text = "<color=blue>x" + MenuScript.streakCounter + "</color> Streak!";
                    Camera.main.GetComponent<PersonalCameraScript>().streak.enabled = true;
                    Camera.main.GetComponent<PersonalCameraScript>().vanishText(Camera.main.GetComponent<PersonalCameraScript>().streak.gameObject);
                }
                else
                {
                    Camera.main.GetComponent<PersonalCameraScript>().streakS.text = "x" + MenuScript.streakCounter.ToString() + "Racha!";
                    Camera.main.GetComponent<PersonalCameraScript>().streakS.enabled = true;
                    Camera.main.GetComponent<PersonalCameraScript>().vanishText(Camera.main.GetComponent<PersonalCameraScript>().streakS.gameObject);
                }

                // Both English and Spanish result labels are filled, so switching language shows a
                // consistent result.
                Camera.main.GetComponent<PersonalCameraScript>().winOrLoseText.text = "YOU WIN";
                Camera.main.GetComponent<PersonalCameraScript>().winOrLose1Text.text = "YOU WIN";
                Camera.main.GetComponent<PersonalCameraScript>().winOrLoseText.color = new Color32(255, 185, 0, 255);

                Camera.main.GetComponent<PersonalCameraScript>().SwinOrLoseText.text = "GANASTE";
                Camera.main.GetComponent<PersonalCameraScript>().SwinOrLose1Text.text = "GANASTE";
                Camera.main.GetComponent<PersonalCameraScript>().SwinOrLoseText.color = new Color32(255, 185, 0, 255);

                //agregar puntos
                int bonus = 1;
                // The bonus depends on the level name stored at MenuScript.lvls[currOponnentsLvl].
                // A name outside the four cases leaves bonus at 1. Expert in game mode 3 at level
                // index 3 with no allies totals 80 + 320 = 400 before the streak part.
                switch(MenuScript.lvls[MenuScript.currOponnentsLvl])
                {
                    case "Easy":
                        bonus = 20;
                    break;
                    case "Medium":
                        bonus = 40;
                    break;
                    case "Hard":
                        bonus = 60;
                    break;
                    case "Expert":
                        bonus = 80;
                        if(MenuScript.gameMode == 3 && MenuScript.currOponnentsLvl == 3 && MenuScript.alliesCountNum == 0)
                        {
                            bonus += 320;
                        }
                        break;
                }

                //streak bonus
                bonus += MenuScript.streakCounter * Camera.main.GetComponent<PersonalCameraScript>().streakMultiplier;
                // The streak part uses the count from before this increment. For example, Medium
                // (40) with streakCounter 3 and a streakMultiplier of 10 gives 40 + 30 = 70, and
                // the counter then becomes 4.
                MenuScript.streakCounter++;

                // The running total lives only in the displayed text. It is parsed back with
                // int.Parse, which throws if the text is not an integer.
                Camera.main.GetComponent<PersonalCameraScript>().pointsText.text = "" + (int.Parse(Camera.main.GetComponent<PersonalCameraScript>().pointsText.text) + bonus);
                Camera.main.GetComponent<PersonalCameraScript>().points1Text.text = Camera.main.GetComponent<PersonalCameraScript>().pointsText.text;
                
                // Both bonus labels get the amount; the language check below decides which one is
                // enabled.
                Camera.main.GetComponent<PersonalCameraScript>().bonusText.text = "+" + bonus + " Bonus!";
                Camera.main.GetComponent<PersonalCameraScript>().SbonusText.text = "+" + bonus + " Bono!";

                if(MenuScript.useEnglish == 1)
                {
                    Camera.main.GetComponent<PersonalCameraScript>().bonusText.enabled = true;
                }
                else
                {
                    Camera.main.GetComponent<PersonalCameraScript>().SbonusText.enabled = true;
                }

                // The enabled label is the one passed to vanishText; if bonusText is not enabled,
                // the Spanish label is used.
                if(Camera.main.GetComponent<PersonalCameraScript>().bonusText.enabled)
                {
                    Camera.main.GetComponent<PersonalCameraScript>().vanishText(Camera.main.GetComponent<PersonalCameraScript>().bonusText.gameObject);
                }
                else
                {
                    Camera.main.GetComponent<PersonalCameraScript>().vanishText(Camera.main.GetComponent<PersonalCameraScript>().SbonusText.gameObject);
                }

                Camera.main.GetComponent<PersonalCameraScript>().starsAnim();

                // The argument tells saveBasicInfoOnDB whether this battle was won.
                Camera.main.GetComponent<PersonalCameraScript>().saveBasicInfoOnDB(true);
            }

        }
        else                    // Pierde
        {
            // A loss resets the streak to 1, so the next win's streak part starts at one
            // multiplier.
            MenuScript.streakCounter = 1;
            Camera.main.GetComponent<PersonalCameraScript>().background.Pause();
            Camera.main.GetComponent<PersonalCameraScript>().winOrLoseText.text = "YOU LOSE";
            Camera.main.GetComponent<PersonalCameraScript>().winOrLose1Text.text = "YOU LOSE";
            Camera.main.GetComponent<PersonalCameraScript>().winOrLoseText.color = new Color32(206, 15, 15, 255);

            Camera.main.GetComponent<PersonalCameraScript>().SwinOrLoseText.text = "PERDISTE";
            Camera.main.GetComponent<PersonalCameraScript>().SwinOrLose1Text.text = "PERDISTE";
            Camera.main.GetComponent<PersonalCameraScript>().SwinOrLoseText.color = new Color32(206, 15, 15, 255);

            //agregar puntos
            Camera.main.GetComponent<PersonalCameraScript>().pointsText.text = "" + (int.Parse(Camera.main.GetComponent<PersonalCameraScript>().pointsText.text) + 10);
            // A loss always adds a flat 10 points, shown through the same bonus labels and vanish
            // logic as a win.
            Camera.main.GetComponent<PersonalCameraScript>().points1Text.text = Camera.main.GetComponent<PersonalCameraScript>().pointsText.text;
            Camera.main.GetComponent<PersonalCameraScript>().bonusText.text = "+" + 10 + " Bonus!";
            Camera.main.GetComponent<PersonalCameraScript>().SbonusText.text = "+" + 10 + " Bono!";

            if(MenuScript.useEnglish == 1)
            {
                    Camera.main.GetComponent<PersonalCameraScript>().bonusText.enabled = true;
            }
            else
            {
                Camera.main.GetComponent<PersonalCameraScript>().SbonusText.enabled = true;
            }

            if(Camera.main.GetComponent<PersonalCameraScript>().bonusText.enabled)
            {
                Camera.main.GetComponent<PersonalCameraScript>().vanishText(Camera.main.GetComponent<PersonalCameraScript>().bonusText.gameObject);
            }
            else
            {
                Camera.main.GetComponent<PersonalCameraScript>().vanishText(Camera.main.GetComponent<PersonalCameraScript>().SbonusText.gameObject);
            }

            Camera.main.GetComponent<PersonalCameraScript>().starsAnim();

            Camera.main.GetComponent<PersonalCameraScript>().saveBasicInfoOnDB(false);
        }

        // Setting this after all updates makes the guard at the top block every later call.
        Camera.main.GetComponent<PersonalCameraScript>().battleFinished = true;

        if (Camera.main.GetComponent<PersonalCameraScript>().player != null)
        {
            // Turns off the player's input component so the player can no longer move after the
            // result.
            Camera.main.GetComponent<PersonalCameraScript>().player.GetComponent<ThirdPersonUserControl>().enabled = false;
        }
    }
    
    /// <summary>
    /// Scheduled by Planificate after thinkingTime; until then Planificate returns at its guard.
    /// </summary>
    void setPlanningEnd(){
        planning = false;
    }

	public void Planificate()
    {
        // Starting from true means a gameMode outside 1 to 3 never plans.
        bool isLoading = true;
        if(gameMode == 2 || gameMode == 3)
        {
            isLoading = Camera.main.GetComponent<PersonalCameraScript>().loading;
        }
        else if(gameMode == 1)
        {
            isLoading = Camera.main.GetComponent<infiniteModeCamera>().loading;
        }

        if (isLoading)
        {
            return;
        }

        // No new plan while one is cooling down, a dodge is in progress, the battle is ending or a
        // throw is under way.
        if (planning || evading || endingBattle || shootScript == null || shootScript.throwing) { return; }
        planning = true;
        Invoke("setPlanningEnd", thinkingTime);

        // Works on a local copy, so switching EvasiveSearch to DirectSearch below does not change
        // the stored action.
        graphIA.Action currAction = initScript.currAction;

        // In mode 1 only DirectSearch and Attack lead to any movement or shot.
        if (gameMode == 1 && currAction != graphIA.Action.DirectSearch && currAction != graphIA.Action.Attack){return;}

        if(currAction == graphIA.Action.EvasiveSearch && ball != null){
            // A squared distance below 2 means the ball is within about 1.41 units, close enough
            // to go straight for it.
            if((ball.transform.position - transform.position).sqrMagnitude < 2f){
                currAction = graphIA.Action.DirectSearch;
            }
        } 

		// Prefers a reachable power. Otherwise it goes to whichever away point is farther from
		// opponentBall; for example, squared distances of 25 to the left and 9 to the right pick
		// leftAway.
		if(currAction == graphIA.Action.AwayFromTheBall){
            GameObject power = FindClosestPower();
            if(power != null){
                // The route is replaced only when its first entry differs, so repeated calls do
                // not restart a route already heading to the same target.
                if(aiAgentScript.posList.Count == 0 || (aiAgentScript.posList.Count != 0 && aiAgentScript.posList[0] != power.transform)){
                    aiAgentScript.posList = new List<Transform>();
                    aiAgentScript.posList.Insert(aiAgentScript.posList.Count, power.transform);
                }   
                return;
            }

            float coordsLeft = (opponentBall.transform.position - leftAway.position).sqrMagnitude;
            float coordsRight = (opponentBall.transform.position - rightAway.position).sqrMagnitude;

            if(coordsLeft > coordsRight){
                if(aiAgentScript.posList.Count == 0 || (aiAgentScript.posList.Count != 0 && aiAgentScript.posList[0] != leftAway)){
                    aiAgentScript.posList = new List<Transform>();
                    aiAgentScript.posList.Insert(aiAgentScript.posList.Count, leftAway);
                }   
            }else{
                if(aiAgentScript.posList.Count == 0 || (aiAgentScript.posList.Count != 0 && aiAgentScript.posList[0] != rightAway)){
                    aiAgentScript.posList = new List<Transform>();
                    aiAgentScript.posList.Insert(aiAgentScript.posList.Count, rightAway);
                }   
            }
        }else if(currAction == graphIA.Action.DirectSearch){
            if(ball == null){
                return;
            }
            
            GameObject power = FindClosestPower();

            if(power == null){
                if(aiAgentScript.posList.Count == 0 || (aiAgentScript.posList.Count != 0 && aiAgentScript.posList[0] != ball.transform)){
                    aiAgentScript.posList = new List<Transform>();
                    aiAgentScript.posList.Insert(aiAgentScript.posList.Count, ball.transform);
                }
            }else{
                // The ball's squared distance is doubled, so the power wins unless it is much
                // farther. A ball 3 units away (9, doubled to 18) loses to a power 4 units away
                // (16).
                float powerDistance = (power.transform.position - transform.position).sqrMagnitude;
                float ballDistance = (ball.transform.position - transform.position).sqrMagnitude * 2f;
                GameObject objToDistance = powerDistance < ballDistance ? power : ball;
                if(aiAgentScript.posList.Count == 0 || (aiAgentScript.posList.Count != 0 && aiAgentScript.posList[0] != objToDistance.transform)){
                    aiAgentScript.posList = new List<Transform>();
                    aiAgentScript.posList.Insert(aiAgentScript.posList.Count, objToDistance.transform);
                }                
            }

        }else if(currAction == graphIA.Action.EvasiveSearch){
            // Unlike the other branches, evasiveSearchPlan appends to the existing route instead
            // of replacing it.
            evasiveSearchPlan();
        }else if(currAction == graphIA.Action.Attack){
            // Shooting waits while crouching or without a ball. The retry after 1 s gets past the
            // planning guard only once thinkingTime has elapsed.
            if(GetComponent<Animator>().GetBool("Crouching") || ball == null){
                Invoke("Planificate", 1f);
                return;
            }
            
            // decideAttackTypeAndDirection may overwrite initScript.currAction with the attack
            // subtype it picked.
            GameObject tgtPoint = decideAttackTypeAndDirection();
            GetComponent<Shoot>().shoot(ball, tgtPoint);

            // An AI opponent dodges with the chance set by its own level, moving sideways to the
            // line from this agent to the target marker.
            if(opponent.GetComponent<Shoot>().isAgent && UnityEngine.Random.value < opponent.GetComponent<AIMovement>().perferctEvasiveMoveProb){
                opponent.GetComponent<AIMovement>().makePerfectEvasiveMove(tgtPoint.transform.position - transform.position);
            }
            
        }else if(currAction == graphIA.Action.EvasiveMove){
            // Even when EvasiveMove is chosen, the sidestep route is built only with probability
            // perferctEvasiveMoveProb.
            if(UnityEngine.Random.value < perferctEvasiveMoveProb){
                evasiveMovePlan();
            }
        }
    }

    public void makePerfectEvasiveMove(Vector3 shootDir){
        // evading blocks Planificate until putFalseEvading runs 1 s later, so the dodge route is
        // not replaced.
        evading = true;
        aiAgentScript.posList = new List<Transform>();
        
        // Crossing the shot direction with world up gives a horizontal perpendicular. A zero or
        // vertical shot direction gives a zero vector, leaving the marker on the agent.
        Vector3 perpVec = Vector3.Cross(shootDir, Vector3.up);
        perpVec.Normalize();

        GameObject tggg = Instantiate(auxTgt, transform.position, Quaternion.identity);
        Destroy(tggg, 6f);
        // Translate uses the marker's local space, which matches world space here because it was
        // created with identity rotation.
        tggg.transform.Translate(perpVec * 2f);
        aiAgentScript.posList.Insert(aiAgentScript.posList.Count, tggg.transform);

        Invoke("putFalseEvading", 1f);
    }

    void putFalseEvading(){
        evading = false;
    }

    void calculateNearestOpponentAndBall(bool isHere, bool isThere){
        // Plain distances are compared despite the variable name. opponents[0] is the starting
        // best even when it is the player, because the random skip only applies inside the loop.
        float minOpponentDistanceSqrd = (opponents[0].transform.position - transform.position).magnitude;
        opponent = opponents[0];
        int nameMin = 0;

        for (int i = 0; i < opponents.Count; i++){
            float distance = (opponents[i].transform.position - transform.position).magnitude;

            // The skip is rolled each time this runs, so with 0.35 the player is passed over on
            // roughly 35% of frames and the target can switch between frames.
            if(opponents[i].name == "Player" && UnityEngine.Random.value < notAttackPlayerProb){
                continue;
            }

            if(minOpponentDistanceSqrd > distance){
                minOpponentDistanceSqrd = distance;
                opponent = opponents[i];
                nameMin = i;
            }
        }

        float minBallDistanceSqrd = 0;
        int ballIndex = 0;
        GameObject tmpBall = ball;
        //Encontro la bola, (o no) por lo que tambien saco al jugador mas cercano a esta
        if(!initScript.iGotIt){
            //Buscando las bolas en mi lado, si tengo una fuera... es la mejor por default
            if(isHere){
                // The first loop takes the first free own-half ball assigned to this agent that
                // survives the closer-ball check. If none qualifies, the index ends past the list
                // and the second loop does nothing, leaving ball unchanged.
                ballIndex = 0;
                for (; ballIndex < balls.Count; ballIndex++){
                    if(balls[ballIndex] == null || balls[ballIndex].GetComponent<BallScript>().possibleOwner != gameObject){continue;}

                    bool isOnSide = teamP ? !balls[ballIndex].GetComponent<BallScript>().isOnPlayerSide : balls[ballIndex].GetComponent<BallScript>().isOnPlayerSide;

                    if (activateCloserBallCalculation && !isOnSide && balls[ballIndex].GetComponent<BallScript>().possibleOwner == gameObject)
                    {
                        bool skipBall = false;
                        for (int j = 0; j < balls.Count; j++)
                        {
                            if (balls[j] == null)
                            {
                                continue;
                            }

                            if (ballIndex != j && (balls[ballIndex].GetComponent<BallScript>().possibleOwner == balls[j].GetComponent<BallScript>().possibleOwner))
                            {
                                if ((balls[ballIndex].GetComponent<BallScript>().possibleOwner.transform.position - balls[ballIndex].transform.position).sqrMagnitude > (balls[ballIndex].GetComponent<BallScript>().possibleOwner.transform.position - balls[j].transform.position).sqrMagnitude)
                                {
                                    skipBall = true;
                                    break;
                                }
                            }
                        }

                        if (skipBall) { continue; }
                    }

                    if (!isOnSide && !balls[ballIndex].GetComponent<BallScript>().onHand){
                        minBallDistanceSqrd = (transform.position - balls[ballIndex].transform.position).magnitude;
                        ball = balls[ballIndex];
                        break;
                    }
                }
                // Continues from the next index, replacing the ball only with one strictly nearer
                // to this agent.
                ballIndex++;
                for(;ballIndex < balls.Count; ballIndex++){
                    if(balls[ballIndex] == null || balls[ballIndex].GetComponent<BallScript>().possibleOwner != gameObject){continue;}

                    bool isOnSide = teamP ? !balls[ballIndex].GetComponent<BallScript>().isOnPlayerSide : balls[ballIndex].GetComponent<BallScript>().isOnPlayerSide;

                    if(isOnSide || balls[ballIndex].GetComponent<BallScript>().onHand) { continue; }

                    if (activateCloserBallCalculation && !isOnSide && balls[ballIndex].GetComponent<BallScript>().possibleOwner == gameObject)
                    {
                        bool skipBall = false;
                        for (int j = 0; j < balls.Count; j++)
                        {
                            if (balls[j] == null)
                            {
                                continue;
                            }

                            if (ballIndex != j && (balls[ballIndex].GetComponent<BallScript>().possibleOwner == balls[j].GetComponent<BallScript>().possibleOwner))
                            {
                                if ((balls[ballIndex].GetComponent<BallScript>().possibleOwner.transform.position - balls[ballIndex].transform.position).sqrMagnitude > (balls[ballIndex].GetComponent<BallScript>().possibleOwner.transform.position - balls[j].transform.position).sqrMagnitude)
                                {
                                    skipBall = true;
                                    break;
                                }
                            }
                        }

                        if (skipBall) { continue; }
                    }


                    float otherDistance = (transform.position - balls[ballIndex].transform.position).magnitude;

                    if(minBallDistanceSqrd > otherDistance){
                        minBallDistanceSqrd = otherDistance;
                        ball = balls[ballIndex];
                    }
                }
            }else{
                if (!GetComponent<Shoot>().throwing){
                    // With no own-half ball, the target ball is cleared unless a throw is in
                    // progress.
                    ball = null;
                }
            }
        }

        // The chosen opponent's slot is cleared so a stale ball is not kept when none qualifies
        // below.
        nearestBalls[nameMin] = null;
        // With no free ball on the other half, opponentBall keeps its old value. Only heGotIt is
        // updated, and a new plan is requested if the target ball changed.
        if(!isThere){
            initScript.heGotIt = opponent.GetComponent<Shoot>().ball != null;
            if(ball != tmpBall){
                Invoke("Planificate", 1f);
            }
            return;
        }
        minBallDistanceSqrd = 0;
        ballIndex = 0;
        // Same first-then-nearer pattern, but measured from the chosen opponent to free balls on
        // the other team's half.
        for(;ballIndex < balls.Count; ballIndex++){
            if(balls[ballIndex] == null){ continue; }

            bool isOnSide = teamP ? !balls[ballIndex].GetComponent<BallScript>().isOnPlayerSide : balls[ballIndex].GetComponent<BallScript>().isOnPlayerSide;
            if(isOnSide && !balls[ballIndex].GetComponent<BallScript>().onHand){
                minBallDistanceSqrd = (opponent.transform.position - balls[ballIndex].transform.position).magnitude;
                nearestBalls[nameMin] = balls[ballIndex];
                break;
            }
        }
        ballIndex++;
        for(;ballIndex < balls.Count; ballIndex++){
            if(balls[ballIndex] == null){ continue; }

            bool isOnSide = teamP ? !balls[ballIndex].GetComponent<BallScript>().isOnPlayerSide : balls[ballIndex].GetComponent<BallScript>().isOnPlayerSide;
            if(!isOnSide || balls[ballIndex].GetComponent<BallScript>().onHand){continue;}

            float otherDistance = (opponent.transform.position - balls[ballIndex].transform.position).magnitude;
            if(minBallDistanceSqrd > otherDistance){
                minBallDistanceSqrd = otherDistance;
                nearestBalls[nameMin] = balls[ballIndex];
            }
                
        }

        // The ball nearest the chosen opponent becomes opponentBall, used by AwayFromTheBall and
        // ball-direction attacks.
        opponentBall = nearestBalls[nameMin];
        initScript.heGotIt = opponent.GetComponent<Shoot>().ball != null;

        // A changed target ball triggers a fresh plan 1 s later.
        if(ball != tmpBall){
            Invoke("Planificate", 1f);
        }
    }

    void evasiveMovePlan(){
        // The route is replaced, so it may end up empty if every point below is rejected.
        aiAgentScript.posList = new List<Transform>();

        float displacement = 2f;
        bool choiseDir = UnityEngine.Random.value >= 0.5;
        // Example for a non-player-team agent at the origin moving right: midPoint (2,0,0) and
        // nextMidPoint (1,0,0). frontCenterPoint is (1,0,2), frontLeftPoint (1.5,0,1) and
        // frontRightPoint (0.5,0,1). The player team steps along negative z instead.
        Vector3 midPoint = new Vector3(
            transform.position.x + displacement * (choiseDir ? 1 : -1), 
            transform.position.y, 
            transform.position.z
        );

        Vector3 nextMidPoint = Lerp(transform.position, midPoint, 0.5f);

        Vector3 frontCenterPoint = new Vector3(
            nextMidPoint.x, 
            nextMidPoint.y,
            nextMidPoint.z + displacement * (teamP ? -1 : 1)
        );

        Vector3 frontLeftPoint = new Vector3(
            nextMidPoint.x + displacement / 4f, 
            nextMidPoint.y,
            nextMidPoint.z + displacement * (teamP ? -1 : 1) / 2f
        );
        
        Vector3 frontRightPoint = new Vector3(
            nextMidPoint.x - displacement / 4f, 
            nextMidPoint.y,
            nextMidPoint.z + displacement * (teamP ? -1 : 1) / 2f
        );


        // Each point is kept with 75% chance and only if it lies inside this agent's half, in the
        // order middle, center, left, right.
        if(UnityEngine.Random.value <= 0.75f && validateTgtPoint(midPoint)){
            GameObject newTgg = Instantiate(auxTgt, midPoint, Quaternion.identity);
            Destroy(newTgg, 6f);
            aiAgentScript.posList.Insert(aiAgentScript.posList.Count, newTgg.transform);
        }
        
        if(UnityEngine.Random.value <= 0.75f && validateTgtPoint(frontCenterPoint)){
            GameObject newTgg = Instantiate(auxTgt, frontCenterPoint, Quaternion.identity);
            Destroy(newTgg, 6f);
            aiAgentScript.posList.Insert(aiAgentScript.posList.Count, newTgg.transform);
        }
		
        if(UnityEngine.Random.value <= 0.75f && validateTgtPoint(frontLeftPoint)){
            GameObject newTgg = Instantiate(auxTgt, frontLeftPoint, Quaternion.identity);
            Destroy(newTgg, 6f);
            aiAgentScript.posList.Insert(aiAgentScript.posList.Count, newTgg.transform);
        }
        
        if(UnityEngine.Random.value <= 0.75f && validateTgtPoint(frontRightPoint)){
            GameObject newTgg = Instantiate(auxTgt, frontRightPoint, Quaternion.identity);
            Destroy(newTgg, 6f);
            aiAgentScript.posList.Insert(aiAgentScript.posList.Count, newTgg.transform);
        }
    }

    GameObject decideAttackTypeAndDirection(){
        GameObject aux;
        // Leading shot: aims ahead of the opponent along its input direction, scaled by its speed,
        // taken from CharacterMovement and desiredVelocity for agents or ThirdPersonCharacter and
        // Rigidbody velocity for the player.
        if(UnityEngine.Random.value < perferctAttackMoveProb){
            Vector3 otherPlayerInput = opponent.GetComponent<Shoot>().isAgent ? opponent.GetComponent<CharacterMovement>().moveInput : opponent.GetComponent<ThirdPersonCharacter>().moveInput;
            otherPlayerInput.Normalize();
            aux = Instantiate(auxTgt, transform.position, Quaternion.identity);
            float otherPlayerVel = opponent.GetComponent<Shoot>().isAgent ? opponent.GetComponent<AIAgent>().agent.desiredVelocity.magnitude : opponent.GetComponent<Rigidbody>().velocity.magnitude;
			Vector3 newDirection = opponent.transform.position - transform.position;

            if(UnityEngine.Camera.main.GetComponent<infiniteModeCamera>() != null)
            {
                //difficultFactor, expert 15f
                float distanceUnit = 0f;
                // With a 1 in 3 chance the divisor is shifted by a level-based amount, added when
                // the roll is below 0.165 and subtracted otherwise; level index 3 adds 0.
                float randNum = UnityEngine.Random.value;
                float neededPercentaje = 0.33f; 

                if (randNum < neededPercentaje)
                {
                    switch (MenuScript.currOponnentsLvl)
                    {
                        case 0:
                            distanceUnit = 5f;
                            break;
                        case 1:
                            distanceUnit = 3f;
                            break;
                        case 2:
                            distanceUnit = 2f;
                            break;
                        case 3:
                            distanceUnit = 0f;
                            break;
                    }

                    distanceUnit *= (randNum < neededPercentaje/2)? 1f : -1f;
                }

                // Example: 10 units to the opponent, speed 3 and divisor 15 give a 2-unit lead.
                // Level 0 with the subtracted shift makes the divisor 10 and the lead 3 units.
                newDirection += newDirection.magnitude * otherPlayerInput * otherPlayerVel / (15f + distanceUnit);
            }else
            {
                newDirection += newDirection.magnitude * otherPlayerInput * otherPlayerVel / 5f;
            }

			// The marker starts at this agent and is moved four times the aim vector, so it lands
			// well past the opponent along the aim line.
			aux.transform.Translate(newDirection * 4);
            Destroy(aux, 6f);
            shootScript.prob = 1f;
            return aux;
        }else{
            shootScript.prob = 0f;
            float directAtack = 3f;
            float predictiveAtack = 3f;
            float craftyAtack = 3f;
            float ballDirectionAtack = 3f;
            
            // Weights depend on where free balls are. Each case is picked by cumulative share of
            // the total; for example, isThere without isHere gives 1, 4, 4, 5 of 14.
            if(initScript.isThere && initScript.isHere){
                directAtack = 5f;
                predictiveAtack = 3f;
                craftyAtack = 3f;
                ballDirectionAtack = 2f;
            }else if(!initScript.isThere && !initScript.isHere){
                directAtack = 4f;
                predictiveAtack = 3f;
                craftyAtack = 5f;
                ballDirectionAtack = 0f;                                
            }else if(initScript.isThere && !initScript.isHere){
                directAtack = 1f;
                predictiveAtack = 4f;
                craftyAtack = 4f;
                ballDirectionAtack = 5f;
            }else if(!initScript.isThere && initScript.isHere){
                directAtack = 5f;
                predictiveAtack = 0f;
                craftyAtack = 4f;
                ballDirectionAtack = 0f;
            }
            
            // In that example directRange is about 0.071, predictiveRange 0.357 and craftyRange
            // 0.643, and the rest goes to the ball-direction attack.
            float totalAtack = directAtack + predictiveAtack + craftyAtack + ballDirectionAtack;
            float directRange = directAtack/totalAtack;
            float predictiveRange = predictiveAtack/totalAtack + directRange;
            float craftyRange = craftyAtack/totalAtack + predictiveRange;

            float choiceAtt = UnityEngine.Random.value;
            if(choiceAtt >= 0 && choiceAtt < directRange){
                aux = Instantiate(auxTgt, opponent.transform.position, Quaternion.identity);
                Destroy(aux, 6f);
                initScript.currAction = graphIA.Action.Direct_Atck;
            }else if(choiceAtt >= directRange && choiceAtt < predictiveRange){
                initScript.currAction = graphIA.Action.Predictive_Atck;
                aux = attackPosUsingKnowledge(ListWithKnowledge.useAfterAttackList);
            }else if(choiceAtt >= predictiveRange && choiceAtt < craftyRange){
                initScript.currAction = graphIA.Action.Crafty_Atck;
                aux = attackPosUsingKnowledge(ListWithKnowledge.useIsThereList);
            }else{
                initScript.currAction = graphIA.Action.BallDir_Atck;
                aux = ballDirectionAttackPos();
            }
        }

        return aux;
    }

    GameObject ballDirectionAttackPos()
    {
        // Aims 20% of the way from the opponent to its nearest ball; opponent at (0,0,0) and ball
        // at (5,0,0) give (1,0,0).
        Vector3 shootDest = Lerp(opponent.transform.position, opponentBall.transform.position, 0.2f);
        GameObject newTgg = Instantiate(auxTgt, shootDest, Quaternion.identity);
        Destroy(newTgg, 6f);
        return newTgg;
    }

    /// <summary>
    /// Picks the direction with the highest count among the first four entries of the chosen array,
    /// keeping the earliest on ties. Both arrays need at least four entries.
    /// </summary>
    GameObject attackPosUsingKnowledge(ListWithKnowledge listType){
        int[] movesType = listType == ListWithKnowledge.useAfterAttackList ? aiAgentScript.afterAttackMovements : aiAgentScript.isThereMovements;

        int maxMovesAmount = movesType[0];
        int maxIndex = 0;
        for (int i = 1; i < 4; i++)
        {
            if(movesType[i] > maxMovesAmount){
                maxMovesAmount = movesType[i];
                maxIndex = i;
            }
        }

        // The four indices map to diagonals around the opponent: forward plus or minus the
        // perpendicular, then backward minus or plus it. Forward is the direction from this agent
        // to the opponent.
        Vector3 direction = opponent.transform.position - transform.position;
        Vector3 perpVec = Vector3.Cross(direction, Vector3.up);
        perpVec.Normalize();
        direction.Normalize();

        Vector3 dst;
        switch(maxIndex){
            case 0:
                dst = direction + perpVec;
                break;
            case 1:
                dst = direction + perpVec * -1f;
                break;
            case 2:
                dst = direction * -1f + perpVec * -1f;
                break;
            default:
                dst = direction * -1f + perpVec;
                break;
        } 

        dst.Normalize();
       
        // Example: facing +z, the perpendicular is (-1,0,0). Index 0 gives (-1,0,1), normalized
        // and doubled to about (-1.41,0,1.41) from the opponent.
        GameObject newTgg = Instantiate(auxTgt, opponent.transform.position, Quaternion.identity);
        newTgg.transform.Translate(dst * 2f);
        Destroy(newTgg, 6f);

        return newTgg;
    }

    void evasiveSearchPlan(){
        if(ball == null){ 
            return; 
        }

        //Buscar si hay poderes, si estan mas cercanos que la propia bola, me sirven 
        GameObject power = FindClosestPower();

        // A power is used only if it is no farther than the ball; on a tie the power is kept.
        if(power != null){
            float powerSqrdtDistance = (power.transform.position - transform.position).magnitude;
            float ballSqrdtDistance = (ball.transform.position - transform.position).magnitude;
            
            if(powerSqrdtDistance > ballSqrdtDistance){
                power = null;
            }else{                
                Debug.Log("Poder");
            }
        }

        GameObject objeto = power == null ? ball : power;

        Vector3 direction = objeto.transform.position - transform.position;
        float distance = direction.magnitude;
        Vector3 oponentDirection = objeto.transform.position - opponent.transform.position;
        Vector3 myOponentDirection = transform.position - opponent.transform.position;
        // Angle at the opponent between this agent and the target. Under 15 degrees the two lie
        // nearly in line from the opponent, so the side offset doubles from distance/8 to
        // distance/4.
        float angle = Vector3.Angle(myOponentDirection, oponentDirection);

        bool useBack = angle < 15;
        // Example: target 8 units away gives a 2-unit offset along the path and a 1- or 2-unit
        // offset to the side.
        float displacementF = distance / 4f;
        float displacementB = useBack ? distance / 4f : distance / 8f;
        
        direction = direction.normalized;

        Vector3 midPoint = Lerp(transform.position, objeto.transform.position, 0.5f);
        Vector3 perpVec = Vector3.Cross(direction, Vector3.up);
        Vector3 perpVecInv = perpVec * -1f;
        perpVec.Normalize();
        perpVecInv.Normalize();

        // A coin flip picks the side of the path. Each of three markers around the midpoint is
        // kept with 70% chance and only if inside this half, before the target itself is appended
        // last.
        if(UnityEngine.Random.value >= 0.5f){
            if(UnityEngine.Random.value >= 0.3f){
                GameObject leftTarget = Instantiate(auxTgt, midPoint, Quaternion.identity);
                Destroy(leftTarget, 6f);
                leftTarget.transform.Translate(perpVecInv * displacementB + direction * -1 * displacementF);
                if(validateTgtPoint(leftTarget.transform.position)){
                    aiAgentScript.posList.Insert(aiAgentScript.posList.Count, leftTarget.transform);
                }
            }

            if(UnityEngine.Random.value >= 0.3f){
                GameObject centerTarget = Instantiate(auxTgt, midPoint, Quaternion.identity);
                Destroy(centerTarget, 6f);
                centerTarget.transform.Translate(perpVec * displacementB);
                if(validateTgtPoint(centerTarget.transform.position)){
                    aiAgentScript.posList.Insert(aiAgentScript.posList.Count, centerTarget.transform);
                }
            }

            if(UnityEngine.Random.value >= 0.3f){
                GameObject rightTarget = Instantiate(auxTgt, midPoint, Quaternion.identity);
                Destroy(rightTarget, 6f);
                rightTarget.transform.Translate(perpVecInv * displacementB + direction * displacementF);
                if(validateTgtPoint(rightTarget.transform.position)){
                    aiAgentScript.posList.Insert(aiAgentScript.posList.Count, rightTarget.transform);
                }
            }
        }else{
            if(UnityEngine.Random.value >= 0.3f){
                GameObject rightTarget = Instantiate(auxTgt, midPoint, Quaternion.identity);
                Destroy(rightTarget, 6f);
                rightTarget.transform.Translate(perpVec * displacementB + direction * -1 * displacementF);
                if(validateTgtPoint(rightTarget.transform.position)){
                    aiAgentScript.posList.Insert(aiAgentScript.posList.Count, rightTarget.transform);
                }
            }

            if(UnityEngine.Random.value >= 0.3f){
                GameObject centerTarget = Instantiate(auxTgt, midPoint, Quaternion.identity);
                Destroy(centerTarget, 6f);
                centerTarget.transform.Translate(perpVecInv * displacementB);
                if(validateTgtPoint(centerTarget.transform.position)){
                    aiAgentScript.posList.Insert(aiAgentScript.posList.Count, centerTarget.transform);
                }
            }

            if(UnityEngine.Random.value >= 0.3f){
                GameObject leftTarget = Instantiate(auxTgt, midPoint, Quaternion.identity);
                Destroy(leftTarget, 6f);
                leftTarget.transform.Translate(perpVec * displacementB + direction * displacementF);
                if(validateTgtPoint(leftTarget.transform.position)){
                    aiAgentScript.posList.Insert(aiAgentScript.posList.Count, leftTarget.transform);
                }
            }
        }

        // The target is always the final waypoint, whether or not any marker was accepted.
        aiAgentScript.posList.Insert(aiAgentScript.posList.Count, objeto.transform);
    }

    GameObject FindClosestPower() {
        GameObject[] gos = GameObject.FindGameObjectsWithTag("Power");
        GameObject closest = null;
        float lowestDistance = Mathf.Infinity;
        Vector3 position = this.transform.position;
        
        foreach (GameObject go in gos) {
            // Powers outside this agent's half are never candidates.
            if (!validateTgtPoint(go.transform.position)) {
                continue;
            }

            Vector3 diff = go.transform.position - position;
            float curDistance = diff.sqrMagnitude;
            if (curDistance < lowestDistance) {
                closest = go;
                lowestDistance = curDistance;
            }
        }

        // Example: on Easy (0.35) a found power is dropped about 65% of the time. Hard and Expert
        // use 1, so a found power is always returned.
        if(closest != null && UnityEngine.Random.value > takePowerProb){
            return null;
        }

        return closest;
    }

    /// <summary>
    /// Unclamped interpolation; a percent of 0.5 gives the midpoint and values outside 0 to 1
    /// extrapolate.
    /// </summary>
    Vector3 Lerp(Vector3 start, Vector3 end, float percent)
    {
        return (start + percent * (end - start));
    }

    bool validateTgtPoint(Vector3 point){
        if(gameMode == 1) { return true; }

        // Assumes frontWall lies at greater z than backWall. With walls at z 10 and -10 the other
        // team accepts z in (0.5, 9.5) and the player team accepts (-9.5, -0.5).
        float middleLenghtAgentField = (frontWall.position.z + backWall.position.z)/2;
        // A 0.5-unit margin is kept from every wall and from the center line; points exactly on a
        // bound are rejected.
        if((point.x < (rightWall.position.x - 0.5f)) &&  (point.x > (leftWall.position.x + 0.5f))){
            if(!teamP && point.z > (middleLenghtAgentField + 0.5f) && point.z < (frontWall.position.z - 0.5f)){
                return true;
            }
            
            if(teamP && point.z > (backWall.position.z + 0.5f) && point.z < (middleLenghtAgentField - 0.5f)){
                return true;
            }
        }
        
        return false;
    }
}
