/*
 * Runs one dodgeball's life. Each frame it tracks which half it is on (mode 2) or removes itself
 * when far from the player (other modes), and it keeps a held ball pinned to the holder's hand.
 * Every contact goes to doActionsForCollision, which either gives the ball to a character or
 * applies a hit. A ball is caught in the air or picked up from the floor. A hit plays sounds,
 * pushes the target back, applies the ball's power, scores for the player, takes a life and
 * removes dead characters. The flags onHand, carrying and hitting gate all of this, and putOnHand,
 * ReleasMe and setHittingToFalse move the ball between those states.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class BallScript : MonoBehaviour {

    //Transform objectives
    private Transform characterHand;

    // **** Ball public variables ***//

    //wall for limits
    public Transform backWall;
    //wall for limits
    public Transform frontWall;
    //team player A or B
    public bool isOnPlayerSide;

    /// <summary>
    /// True from a hit until setHittingToFalse runs one second later, or until a death clears it.
    /// While true, contacts are ignored and Update does not pin the ball.
    /// </summary>
    public bool hitting;
    /// <summary>
    /// onHand means the ball follows characterHand every frame. carrying means it was picked up
    /// from the floor and stays frozen where it lay until putOnHand.
    /// </summary>
    public bool onHand;
    public bool carrying;
    //speed of the ball
    public float force;
    /// <summary>
    /// Mode 2 enables side tracking and PersonalCameraScript scoring. Mode 1 enables
    /// infiniteModeCamera scoring with double points. Any value other than 2 takes the distance
    /// cleanup branch.
    /// </summary>
    public int gameMode=2;
    /// <summary>
    /// Camera whose score and menu components are read here, though some paths use Camera.main
    /// instead.
    /// </summary>
    public Camera cam;

    /// <summary>
    /// Copied from the catcher's Shoot.power on capture. It is reset to None after a hit, a blocked
    /// hit, or a BallOut reset.
    /// </summary>
    public BasePowerScript.PowerType power;
	//player that launch the ball
    public GameObject shootedBy;
    //player that would be accede to this ball
    public GameObject possibleOwner;
    //setting audios
    public AudioSource hit;
    public AudioSource hitFire;
    public AudioSource hitIce;
    public AudioSource hitPoison;
    public AudioSource hit2;
    /// <summary>
    /// Prefab spawned for score popups; it must carry a TextMesh.
    /// </summary>
    public GameObject ScoreTextTemplate;
    // Use this for initialization
    void Start () {
        // With no thrower, any contact above 0.4 height is ignored until ReleasMe's caller sets
        // shootedBy.
        shootedBy = null;
	}

    // Update is called once per frame
    void Update()
    {
        if (gameMode == 2)
        {
            //Depends of the distance with the walls update variable isOnPlayerSide
            //who is closer is its side false
            float distance1 = (transform.position - backWall.position).magnitude;
            float distance2 = (transform.position - frontWall.position).magnitude;
            // Example: a ball 3 units from the back wall and 5 from the front has distance1 3 and
            // distance2 5, so isOnPlayerSide is true. Ties also count as the player side.
            if (distance1 > distance2)
            {

                this.isOnPlayerSide = false;
            }
            else
            {
                this.isOnPlayerSide = true;

            }
        }
        else
        {
            if (Camera.main.GetComponent<infiniteModeCamera>() != null)
            {
                if (Camera.main.GetComponent<infiniteModeCamera>().player != null)
                {
                    // The ball is destroyed once it is more than 40 units from the player.
                    if ((Camera.main.GetComponent<infiniteModeCamera>().player.transform.position - transform.position).sqrMagnitude > 1600)//40*40
                        {
                        Destroy(gameObject);
                        return;
                    }
                }
            }
        }
        if (cam.GetComponent<PersonalCameraScript>() != null)
        {
            // When the personal camera has no player, a carried ball above 0.2 height is handed
            // back to physics.
            if (cam.GetComponent<PersonalCameraScript>().player == null)
            {
                if (transform.position.y > 0.2f && carrying)
                {
                    GetComponent<Rigidbody>().useGravity = true;
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                    carrying = false;
                }
            }
        }
        // Only a ball in hand and not mid-hit is held below.
        if (!onHand || hitting)
        {
            return;
        }

        // Gravity is off and velocity is zeroed every frame, so physics does not pull against the
        // repositioning.
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().velocity = Vector3.zero;

        // A carried ball stays where it was frozen and is not moved to the hand.
        if ( !carrying)
        {
            transform.position = characterHand.transform.position;
            transform.parent = characterHand.transform ;
        }
        if(onHand && possibleOwner !=null && possibleOwner.GetComponent<Shoot>().ball==null && transform.parent != null)
        {//crazy bug where not returning true all the times
            // Squared distance under 0.2 means closer than about 0.45 units. The ball is then
            // fully freed and the contact logic is replayed with possibleOwner, whose empty
            // Shoot.ball lets the ball be taken again.
            if((transform.position-possibleOwner.transform.position).sqrMagnitude<0.2f)
                {
                    Debug.Log("BUG!");
                    transform.parent = null;
                    carrying = false;
                    hitting = false;
                    onHand = false;
                    GetComponent<Rigidbody>().useGravity = true;
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                    doActionsForCollision(possibleOwner);
                }
        }
    }

    /// <summary>
    /// Every physical contact is passed on with the other object.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        doActionsForCollision(col.gameObject);
    }

    /// <summary>
    /// The parameter shadows the component's gameObject property, so here gameObject is the touched
    /// object and this.gameObject is the ball. Above 0.4 height a ball is caught or counts as a
    /// hit. At or below 0.4 it is picked up. For objects that are not characters, physics is simply
    /// restored.
    /// </summary>
    public void doActionsForCollision(GameObject gameObject)
    {
        if (gameObject.GetComponent<AIMovement>() != null)
        {
            // A character whose AIMovement is ending its battle ignores the ball.
            if (gameObject.GetComponent<AIMovement>().endingBattle)
                return;
        }
        // A ball that is held, carried or mid-hit ignores further contacts.
        if (onHand || carrying ||hitting)
        {
            return;
        }
        CharacterMovement ch = gameObject.GetComponent<CharacterMovement>();
        // A target needs CharacterMovement or ThirdPersonCharacter. Shoot and Body are then read
        // without a null check.
        if (ch || gameObject.GetComponent<ThirdPersonCharacter>())
        {
            Shoot sh = gameObject.GetComponent<Shoot>();
            Body b = gameObject.GetComponent<Body>();
            // Touching the ball you already hold does nothing.
            if (sh.ball == this.gameObject)
                return;
            if (this.transform.position.y > 0.4f)
            {
                // put me in a hand
                if (shootedBy == null)
                {
                    return;
                }
                else
                {
                    if (Camera.main.GetComponent<PersonalCameraScript>() != null)
                    {
                        // While the camera's time text parses to more than 99, airborne contacts
                        // are ignored. A non-numeric text would make int.Parse throw.
                        if(int.Parse(Camera.main.GetComponent<PersonalCameraScript>().timeText.text) > 99)
                            return;
                    }
                }

                // A catch needs Shoot.canCapture and an empty hand. Otherwise the contact falls
                // through to the hit branch.
                if (sh.canCapture && sh.ball == null)
                {
                    gameObject.GetComponent<Animator>().SetBool("IgotIt", true);
                    sh.ball = this.gameObject;

                    if (gameObject.GetComponent<AIMovement>() != null)
                    {
                        gameObject.GetComponent<AIMovement>().ball = this.gameObject;
                    }

                    // The ball takes the catcher's power, not the thrower's. Ice, Poison and Fire
                    // get their ball setup here, and Special gets none on this path.
                    power = sh.power;

                    if (power == BasePowerScript.PowerType.Ice)
                    {
                        gameObject.GetComponent<Powers>().setIceBall(this.gameObject);
                    }
                    else if (power == BasePowerScript.PowerType.Poison)
                    {
                        gameObject.GetComponent<Powers>().setPoisonBall(this.gameObject);
                    }
                    else if (power == BasePowerScript.PowerType.Fire)
                    {
                        gameObject.GetComponent<Powers>().setFireBall(this.gameObject);
                    }  

                    InitializationScript ini = gameObject.GetComponent<InitializationScript>();

                    // A character without InitializationScript is treated as the player. Three
                    // bone paths are tried in order for different rig namings, and the third is
                    // used even if it is also null.
                    if (ini == null)//Player
                    {
                        characterHand = gameObject.transform.Find("metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/agentBallPos");
                        if(characterHand == null)
                        {
                            characterHand = gameObject.transform.Find("metarig/hips/spine/chest/shoulder.R/upper_arm.R/forearm.R/hand.R/agentBallPos");
                        }
                        if(characterHand == null)
                        {
                            characterHand = gameObject.transform.Find("metarig/Root_bone23/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/agentBallPos");
                        }
                        gameObject.GetComponent<TouchLogic>().ball = this.gameObject;
                        transform.position = characterHand.transform.position;
                        transform.parent = characterHand.transform;
                        onHand = true;
                    }
                    else
                    {
                        // An AI catcher drops the first entry of its AIAgent route before taking
                        // the ball.
                        if (gameObject.GetComponent<AIAgent>().posList.Count > 0)
                            gameObject.GetComponent<AIAgent>().posList.RemoveAt(0);
                       characterHand = gameObject.transform.Find("metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/agentBallPos");
                        if(characterHand == null)
                        {
                            characterHand = gameObject.transform.Find("metarig/hips/spine/chest/shoulder.R/upper_arm.R/forearm.R/hand.R/agentBallPos");
                        }
                        if(characterHand == null)
                        {
                            characterHand = gameObject.transform.Find("metarig/Root_bone23/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/agentBallPos");
                        }
                        ini.iGotIt = true;
                        transform.position = characterHand.transform.position;
                        transform.parent = characterHand.transform;
                        onHand = true;
                    }

                }
                else//he doesn´t catch it
                {
                    // While protection is active, the ball loses its power and drops, and the
                    // target keeps its life.
                    bool protection = gameObject.GetComponent<Powers>().protection;
                    if (protection == true)
                    {
                        transform.parent = null;
                        carrying = false;
                        hitting = false;
                        onHand = false;
                        power = BasePowerScript.PowerType.None;
                        GetComponent<Rigidbody>().velocity = Vector3.zero;
                        GetComponent<Rigidbody>().useGravity = true;
                        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                        return;
                    }

                    // Only the object named Player with more than one life gets protection, which
                    // then blocks the following hits.
                    if (gameObject.GetComponent<Shoot>().lifes > 1)
                    {
                        if (gameObject.name=="Player")
                        {
                            gameObject.GetComponent<Powers>().protectionOn();
                        }
                    }
                    
                    hitting = true;
                    if (gameObject.GetComponent<Shoot>().lifes > 1)
                    {
                        // Push direction runs from the ball to the target, with y replaced by the
                        // target's absolute height before normalizing. Example: target (2,1,0) and
                        // ball (0,1.5,0) give (2,-0.5,0), then (2,1,0), then about (0.89,0.45,0),
                        // times 200 as acceleration.
                        Vector3 fuerzapunch = -transform.position + gameObject.transform.position;
                        fuerzapunch = new Vector3(fuerzapunch.x, gameObject.transform.position.y, fuerzapunch.z);
                        fuerzapunch = fuerzapunch.normalized;
                        // The animator is disabled before the push, and Powers.onAnimator2 is
                        // called afterwards.
                        gameObject.GetComponent<Animator>().enabled=false;
 
                        gameObject.GetComponent<Rigidbody>().AddForce(fuerzapunch * 200, ForceMode.Acceleration);                      
                        gameObject.GetComponent<Powers>().onAnimator2();
                    }
                    // Hit sounds depend on the power. The player hears fire and poison at full
                    // volume, other targets at 0.3. A plain hit on a target with one life left
                    // plays hit2.
                    if (gameObject.name == "Player")
                    {                        
                        if (power == BasePowerScript.PowerType.None)
                        {
                            gameObject.GetComponent<Powers>().emitHitParticle();
                            hit.Play();
                        }
                        else if (power == BasePowerScript.PowerType.Fire)
                        {
                            hitFire.volume = 1f;
                            hitFire.Play();
                        }
                        else if (power == BasePowerScript.PowerType.Ice)
                        {
                            hitIce.volume = 1f;
                            hitIce.Play();
                        }
                        else if (power == BasePowerScript.PowerType.Poison)
                        {
                            hitPoison.volume = 1f;
                            hitPoison.Play();
                        }
                        else if (power == BasePowerScript.PowerType.Special)
                        {
                            gameObject.GetComponent<Powers>().emitHitParticle();
                            hit.Play();
                        }
                    }
                    else
                    {
                        if (power == BasePowerScript.PowerType.None)
                        {
                            gameObject.GetComponent<Powers>().emitHitParticle();
                            if (gameObject.GetComponent<Shoot>().lifes == 1)
                            {
                                hit2.Play();
                            }
                            else
                            {
                                hit.Play();
                            }
                        }
                        else if (power == BasePowerScript.PowerType.Fire)
                        {
                            hitFire.volume = 0.3f;
                            hitFire.Play();
                        }
                        else if (power == BasePowerScript.PowerType.Ice)
                        {
                            hitIce.volume = 1f;
                            hitIce.Play();
                        }
                        else if (power == BasePowerScript.PowerType.Poison)
                        {
                            hitPoison.volume = 0.3f;
                            hitPoison.Play();
                        }
                        else if (power == BasePowerScript.PowerType.Special)
                        {
                            gameObject.GetComponent<Powers>().emitHitParticle();
                            hit.Play();
                        }
                    }


                    // A point is scored only when Player threw the ball and the target has
                    // AIMovement that is enabled (or mode is 1) with teamP false.
                    if (shootedBy != null)
                    {
                        if (shootedBy.gameObject.name == "Player")
                        {
                            if (gameObject.GetComponent<AIMovement>() != null)
                            {
                                if (gameObject.GetComponent<AIMovement>().enabled || gameMode == 1)
                                {
                                    if (!gameObject.GetComponent<AIMovement>().teamP)
                                    {
                                        shootedBy.GetComponent<Shoot>().hits++;
                                        if (gameMode == 1)
                                        {
                                            cam.GetComponent<infiniteModeCamera>().playerHits++;
                                        }
                                        else if (gameMode == 2)
                                        {
                                            cam.GetComponent<PersonalCameraScript>().playerHits++;
                                        }

                                        //*****puntuaciones******
                                        int score = 1;
                                        // Points depend on the opponent level and are doubled in
                                        // mode 1. Example: Hard in mode 1 gives 15*2 = 30. A level
                                        // name outside the four keeps a score of 1.
                                        int multiplier = gameMode == 1 ? 2 : 1;

                                        switch (MenuScript.lvls[MenuScript.currOponnentsLvl])
                                        {
                                            case "Easy":
                                                score = 7*multiplier;
                                                break;
                                            case "Medium":
                                                score = 10*multiplier;
                                                break;
                                            case "Hard":
                                                score = 15*multiplier;
                                                break;
                                            case "Expert":
                                                score = 20*multiplier;
                                                break;
                                        }

                                        // A popup with the points is spawned at the ball and
                                        // raised one unit.
                                        GameObject created = Instantiate(ScoreTextTemplate, transform.position, Quaternion.identity);
                                        created.GetComponent<TextMesh>().text = score.ToString();
                                        created.transform.position = transform.position;
                                        created.transform.Translate(0f, 1f, 0f);
                                        
                                        if (gameMode == 1)
                                        {
                                            cam.GetComponent<infiniteModeCamera>().starsAnim();
                                            // The points text is parsed, increased by score and
                                            // written back, and points1Text mirrors the result.
                                            cam.GetComponent<infiniteModeCamera>().pointsText.text = "" + (int.Parse(cam.GetComponent<infiniteModeCamera>().pointsText.text) + score);
                                            cam.GetComponent<infiniteModeCamera>().points1Text.text = cam.GetComponent<infiniteModeCamera>().pointsText.text;
                                        }
                                        else if (gameMode == 2)
                                        {
                                            cam.GetComponent<PersonalCameraScript>().starsAnim();
                                            cam.GetComponent<PersonalCameraScript>().pointsText.text = "" + (int.Parse(cam.GetComponent<PersonalCameraScript>().pointsText.text) + score);
                                            cam.GetComponent<PersonalCameraScript>().points1Text.text = cam.GetComponent<PersonalCameraScript>().pointsText.text;
                                        }
                                    }
                                }
                            }


                        }
                    }       

                    // The ball's look is reset before the power's effect is applied to the target.
                    gameObject.GetComponent<Powers>().setNormalBall(this.gameObject);

                    if (power == BasePowerScript.PowerType.Ice)
                    {
                        gameObject.GetComponent<Powers>().freezePlayer();
                    }
                    else if (power == BasePowerScript.PowerType.Poison)
                    {
                        gameObject.GetComponent<Powers>().poisonPlayer();
                    }
                    else if (power == BasePowerScript.PowerType.Fire)
                    {
                        gameObject.GetComponent<Powers>().onFirePlayer();
                    }
                    else if (power == BasePowerScript.PowerType.Special)
                    {
                        // For a Special ball, the target's Powers applies the effect with the
                        // thrower as argument. A Spaceman thrower does this only while the target
                        // still has more than one life, checked before the decrement below.
                        if (shootedBy.GetComponent<Shoot>().characterType != Shoot.CharacterType.Spaceman) {
                            gameObject.GetComponent<Powers>().applySpecialPowerTo(shootedBy);
                        } else if (sh.lifes > 1) {
                            gameObject.GetComponent<Powers>().applySpecialPowerTo(shootedBy);
                        }
                    }


                    // The ball goes neutral, and hitting is cleared one second later through
                    // Invoke.
                    power = BasePowerScript.PowerType.None;
                    Invoke("setHittingToFalse", 1f);
                    GetComponent<Rigidbody>().useGravity = true;
                    GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                    // The life is taken after all effects, so every lifes check above saw the
                    // count before this hit.
                    sh.lifes--;
                    // On death the character's controls (for Player), shadow sprite and camera
                    // arrow are switched off. Any ball it held is dropped, the body goes ragdoll,
                    // and it is removed from the camera's lists.
                    if (sh.lifes <= 0)
                    {
                        if (gameObject.name == "Player")
                        {
                            gameObject.GetComponent<JoystickPlayerController>().enabled = false;
                            gameObject.GetComponent<ThirdPersonUserControl>().enabled = false;
                        }
                        if (sh.shaddow != null)
                        {
                            if (sh.shaddow.GetComponent<SpriteRenderer>() != null)
                            {
                                sh.shaddow.GetComponent<SpriteRenderer>().enabled = false;
                            }
                        }
                        if (cam.GetComponent<PersonalCameraScript>() != null)
                        {
                            if (cam.GetComponent<PersonalCameraScript>().arrow != null)
                            {
                                cam.GetComponent<PersonalCameraScript>().arrow.GetComponent<MeshRenderer>().enabled = false;
                            }
                        }
                        if (sh.ball != null)
                        {
                            sh.ball.GetComponent<BallScript>().onHand = false;
                            sh.ball.GetComponent<BallScript>().carrying = false;
                            sh.ball.transform.parent = null;
                            sh.ball.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
                            sh.ball.GetComponent<Rigidbody>().useGravity = true;
                            sh.ball = null;
                            // endingBattle is set only when the dying AI was holding a ball.
                            if (gameObject.GetComponent<AIMovement>() != null)
                            {
                                gameObject.GetComponent<AIMovement>().endingBattle = true;
                                gameObject.GetComponent<AIMovement>().ball = null;
                            }
                        }
                        b.ragdoll(this.gameObject);
                        if (cam.GetComponent<PersonalCameraScript>() != null)
                        {
                            for (int i = 0; i < cam.GetComponent<PersonalCameraScript>().agents.Count; i++)
                            {
                                if (cam.GetComponent<PersonalCameraScript>().agents[i] == gameObject)
                                {
                                    // i-- keeps the index on the element that moved into slot i.
                                    // Every other agent loses the dead character from its
                                    // opponents list, once, and is read as having AIMovement.
                                    cam.GetComponent<PersonalCameraScript>().agents.RemoveAt(i--);
                                }
                                else
                                {
                                    for (int j = 0; j < cam.GetComponent<PersonalCameraScript>().agents[i].GetComponent<AIMovement>().opponents.Count; j++)
                                    {
                                        if (cam.GetComponent<PersonalCameraScript>().agents[i].GetComponent<AIMovement>().opponents[j] == gameObject)
                                        {
                                            cam.GetComponent<PersonalCameraScript>().agents[i].GetComponent<AIMovement>().opponents.RemoveAt(j);
                                            break;
                                        }
                                    }
                                }

                            }

                        }
                        // The ball's own flags are cleared so it can be picked up again.
                        transform.parent = null;
                        carrying = false;
                        hitting = false;
                        onHand = false;

                        // gameObject is the dead character here, so the character, not the ball,
                        // is destroyed after two seconds.
                        Destroy(gameObject,2f);
                        if (cam.GetComponent<testCameraScript>() != null)//test scene
                        {
                            cam.GetComponent<testCameraScript>().showCompleteMenu();
                        }
                    }
                }
            }
            else//catch from the floor
            {
                // A floor pickup is refused if the character already holds a ball or layer 0 of
                // its animator is in the Writhe state.
                if (sh.ball != null || gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Writhe"))
                {
                    return;
                }
                if (gameObject.name == "Player")
                {
                    if (Camera.main.GetComponent<PersonalCameraScript>() != null)
                    {
                        Camera.main.GetComponent<PersonalCameraScript>().makeRiseCameraEffect(true);
                    }
                }
                //no problem if we don´t care about their team, because we launch an overlapSphere if the ball is in line shootedBy
                GetComponent<Rigidbody>().constraints = (RigidbodyConstraints.FreezePosition | 
                                                                RigidbodyConstraints.FreezePositionX |
                                                                RigidbodyConstraints.FreezePositionZ |
                                                                RigidbodyConstraints.FreezeRotation |
                                                                RigidbodyConstraints.FreezeRotationX |
                                                                RigidbodyConstraints.FreezeRotationY |
                                                                RigidbodyConstraints.FreezeRotationZ);
                // The constraints above freeze the ball where it lies. putOnHand later frees it,
                // and the crouch animation starts here.
                gameObject.GetComponent<Animator>().SetTrigger("Crouch");
                gameObject.GetComponent<Animator>().SetBool("Crouching",true);
                gameObject.GetComponent<Animator>().SetBool("IgotIt",true);
                InitializationScript ini = gameObject.GetComponent<InitializationScript>();
                sh.ball = this.gameObject;
                if (gameObject.GetComponent<AIMovement>() != null)
                {
                    gameObject.GetComponent<AIMovement>().ball = this.gameObject;
                }
                // Unlike a catch, a floor pickup also sets up a Special ball.
                power = sh.power;
                if (power == BasePowerScript.PowerType.Ice)
                {
                    gameObject.GetComponent<Powers>().setIceBall(this.gameObject);
                }
                else if (power == BasePowerScript.PowerType.Poison)
                {
                    gameObject.GetComponent<Powers>().setPoisonBall(this.gameObject);
                }
                else if (power == BasePowerScript.PowerType.Fire)
                {
                    gameObject.GetComponent<Powers>().setFireBall(this.gameObject);
                }
                else if (power == BasePowerScript.PowerType.Special)
                {
                    gameObject.GetComponent<Powers>().setSpecialPowerBall(this.gameObject);
                }

                if (ini == null)//Player
                {
                    characterHand = gameObject.transform.Find("metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/agentBallPos");
                    if(characterHand == null)
                    {
                        characterHand = gameObject.transform.Find("metarig/hips/spine/chest/shoulder.R/upper_arm.R/forearm.R/hand.R/agentBallPos");
                    }
                    if(characterHand == null)
                    {
                        characterHand = gameObject.transform.Find("metarig/Root_bone23/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/agentBallPos");
                    }
                    gameObject.GetComponent<TouchLogic>().ball = this.gameObject;
                    // Only the flag changes here. The ball reaches the hand when putOnHand is
                    // called.
                    carrying = true;

                }
                else
                {
                    if (gameObject.GetComponent<AIAgent>().posList.Count > 0)
                        gameObject.GetComponent<AIAgent>().posList.RemoveAt(0);
                     characterHand = gameObject.transform.Find("metarig/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/agentBallPos");
                        if(characterHand == null)
                        {
                            characterHand = gameObject.transform.Find("metarig/hips/spine/chest/shoulder.R/upper_arm.R/forearm.R/hand.R/agentBallPos");
                        }
                        if(characterHand == null)
                        {
                            characterHand = gameObject.transform.Find("metarig/Root_bone23/hips/spine/chest/shoulder_R/upper_arm_R/forearm_R/hand_R/agentBallPos");
                        }
                    ini.iGotIt = true;
                    carrying = true;
                }
            }
        }
        else
        {
            // Contact with any non-character object releases the ball to normal physics.
            GetComponent<Rigidbody>().useGravity = true;
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        }
    }

    /// <summary>
    /// Called through Invoke one second after a hit.
    /// </summary>
    public void setHittingToFalse()
    {
        hitting = false;
    }
    /// <summary>
    /// Requires characterHand from an earlier pickup. It unfreezes the ball, parents it to the hand
    /// and turns carrying into onHand.
    /// </summary>
    public void putOnHand()
    {
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;

        transform.position = characterHand.transform.position;
        transform.parent = characterHand.transform;
        carrying = false;
        onHand = true;
    }

    /// <summary>
    /// Throws the ball along dirShoot. shootedBy must already be set. For Player on a practice
    /// scene, each throw uses up one practice shot, and the fail menu opens at zero.
    /// </summary>
    public void ReleasMe(Vector3 dirShoot)
    {
        if (shootedBy.name == "Player")
        {
            if (Camera.main.GetComponent<PersonalCameraScript>() != null)
            {
                Camera.main.GetComponent<PersonalCameraScript>().makeRiseCameraEffect(false);
            }else
                if (Camera.main.GetComponent<testCameraScript>() != null)
                {
                    if (shootedBy.GetComponent<Powers>().itsPractice)
                    { 
                        shootedBy.GetComponent<TouchLogic>().practiceShoots--;
                        if (shootedBy.GetComponent<TouchLogic>().practiceShoots <= 0)
                        { 
                            Camera.main.GetComponent<testCameraScript>().showFailMenu();
                        }
                    }
                }
        }

        // After a fire ball, the thrower's animator speed goes back to 1.
        if(power==BasePowerScript.PowerType.Fire)
            {
            shootedBy.GetComponent<Animator>().speed = 1;
        }
        Rigidbody rigidbody = GetComponent<Rigidbody>();
        rigidbody.useGravity = true;
        // Velocity is zeroed so the impulse alone sets the launch speed.
        rigidbody.velocity = Vector3.zero;
        
        onHand = false;
        // The impulse is dirShoot times force times the fixed step. Example: a unit direction,
        // force 1000 and a 0.02 step give an impulse of 20.
        rigidbody.AddForce(dirShoot * force * Time.fixedDeltaTime, ForceMode.Impulse);

        // Spins the ball about the vertical axis. The physics engine caps the spin at the body's
        // maxAngularVelocity.
        rigidbody.angularVelocity = -900000000.0f * Vector3.down;

        // In mode 1, an AI thrower has its AIMovement, AIAgent, InitializationScript and Shoot
        // disabled after each throw.
        if (gameMode == 1 && shootedBy.GetComponent<AIMovement>() != null)
        {
            shootedBy.GetComponent<AIMovement>().enabled = false;
            shootedBy.GetComponent<AIAgent>().enabled = false;
            shootedBy.GetComponent<InitializationScript>().enabled = false;
            shootedBy.GetComponent<Shoot>().enabled = false;
        }
    }
}
