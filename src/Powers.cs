using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;


public class Powers : MonoBehaviour {

    /// <summary>
    /// White and blue paint for the cube player and stars model
    /// </summary>
    public Texture groggyBoyText;

    /// <summary>
    /// Ice particle system
    /// </summary>
    [Tooltip("Ice particle system")]
    public ParticleSystem loq;

    /// <summary>
    /// Hit (stars) particle system
    /// </summary>
    [Tooltip("Hit (stars) particle system")]
    public ParticleSystem hitParticle;

    /// <summary>
    /// Player cube with the material
    /// </summary>
    [Tooltip("Player cube with the material")]
    public GameObject cube;

    // TIMERS
    private float freezeTime;
    private float poisonTime;
    private float onFireTime;
    private float speedTime;
    private float katanaTime;
    private float monsterTime;
    private float alienPowerTime;
    private float spaceManPowerTime;

    private Shader shader;
    [SerializeField]
    private Material dodgehubMaterial;
    private bool isFreez = false;

    /// <summary>
    /// Heartbeat audio instance
    /// </summary>
    public AudioSource heartbeat;
    public bool itsPractice;

    public GameObject bomb;

    /// <summary>
    /// Bomb particle system Prefab
    /// </summary>
    [Tooltip("Bomb particle system Prefab")]
    public GameObject explosionPrefab;

    /// <summary>
    /// Hand mounster special power Prefab
    /// </summary>
    [Tooltip("Hand mounster special power Prefab")]
    public GameObject handPrefab;

    /// <summary>
    /// Huracan Mummy special power Prefab
    /// </summary>
    [Tooltip("Huracan Mummy special power Prefab")]
    public GameObject huracanPrefab;

    /// <summary>
    /// Stun stars Prefab
    /// </summary>
    [Tooltip("Stun stars Prefab")]
    public GameObject stunStarPrefab;

    /// <summary>
    /// Moving flag...
    /// </summary>
    public bool drag = false;

    /// <summary>
    /// Force Shpere prefab
    /// </summary>
    [Tooltip("Force Shpere prefab")]
    public GameObject forceSpherePrefab;


    /// <summary>
    /// Elf particle system
    /// </summary>
    public GameObject elfEffectPrefab;

    /// <summary>
    /// Alien particle system
    /// </summary>
    public GameObject alienEffectPrefab;

    /// <summary>
    /// Ninja katana
    /// </summary>
    public Transform katana;
    private Vector3 katanaPosition;
    private Quaternion katanaRotation;

    /// <summary>
    /// Player katana collider
    /// </summary>
    public Collider triggerNinja;

    /// <summary>
    /// Slash ninja particle system
    /// </summary>
    public ParticleSystem slashKatana;

    /// <summary>
    /// Hand player transform
    /// </summary>
    public Transform hand;

    /// <summary>
    /// Chest player transform
    /// </summary>
    public Transform chest;

    public Transform Posicion;


    /// <summary>
    /// To activate the shield (mummy sheet)
    /// </summary>
    public bool protection = false;

    /// <summary>
    /// Mummy player sheet protection time
    /// </summary>
    public float protectionTime = 3f;

    private float lerpCount = 0f;
    private bool traslate = false;

    void Start() {
        shader = cube.GetComponent<Renderer>().material.shader;
        if(GetComponent<Shoot>().characterType == Shoot.CharacterType.Ninja) {
            katanaPosition = katana.localPosition;
            katanaRotation = katana.localRotation;
        }
    }

    void Update() {
        if (traslate && Camera.main.GetComponent<PersonalCameraScript>() != null) {

            lerpCount += Time.deltaTime * .2f;

            Transform wall = Camera.main.GetComponent<PersonalCameraScript>().midWall.transform;
            float z = wall.position.z;

            if ((GetComponent<AIMovement>() != null && GetComponent<AIMovement>().teamP) || gameObject.name == "Player") {

                transform.position = Vector3.Lerp(transform.position, new Vector3 (transform.position.x, transform.position.y, z - 1), lerpCount);

            } else if (GetComponent<AIMovement>() != null && !GetComponent<AIMovement>().teamP) {

                transform.position = Vector3.Lerp(transform.position, new Vector3(transform.position.x, transform.position.y, z + 1), lerpCount);
            }

        }
        if (drag && Posicion != null)
            huracan(Posicion);
    }
    /// <summary>
    /// Activates the shiel on...
    /// </summary>
    public void protectionOn() {
        protection = true;
        Invoke("protectionOff", protectionTime);
    }
	/// <summary>
    /// turn off the shield...
    /// </summary>
    public void protectionOff() {
        protection = false;
        cube.GetComponent<SkinnedMeshRenderer>().enabled = true;
    }
	
	/// <summary>
    /// Mummy hurache special power
    /// </summary>
    public void endhuracan() {
        bool reset = false;
        if (monsterTime != 0) {
            reset = true;
        }
        monsterTime = 6f;
        if (!reset) {
            InvokeRepeating("reduceMonsterTime", 0f, 1f); // si no llamarlo solo una vez establece uno de monsterTime
        }

    }
	/// <summary>
    /// Application of this power (Mummy) 
    /// </summary>
    /// <param name="posicion">Wind hurache direction</param>
    public void huracan(Transform posicion) {
        Vector3 direction = -transform.position + posicion.transform.position;
        direction = direction.normalized;
        GetComponent<Rigidbody>().AddForce(direction * 3100f * 1.1f);

    }
	/// <summary>
    /// Contact stars/duch...
    /// </summary>
    public void emitHitParticle() {
        hitParticle.Play();
    }

    // sub TIMERS
    private void reduceFreezeTime() {
        if (freezeTime > 0) {
            freezeTime--;
            if (freezeTime == 0) {
                CancelInvoke("reduceFreezeTime");
                setNormal();
            }
        }
    }
    private void reducePoisonTime() {
        if (poisonTime > 0) {
            poisonTime--;
            if (poisonTime == 0) {
                CancelInvoke("reducePoisonTime");
                setNormal();
            }
        }
    }
    private void reduceOnFireTime() {
        if (onFireTime > 0) {
            onFireTime--;
            if (onFireTime == 0) {
                CancelInvoke("reduceOnFireTime");
                if (freezeTime == 0 && poisonTime == 0 && monsterTime == 0) {
                    setNormal();
                }
            }
        }
    }
    /// <summary>
    /// Reduce katana timer...
    /// </summary>
    public void reduceKatanaTime() {
        if (katanaTime > 0) {
            katanaTime--;
            if (katanaTime == 0) {
                CancelInvoke("reduceKatanaTime");
                hideKatana();
            }
        }
    }
    /// <summary>
    /// Reduce Alien time...
    /// </summary>
    public void reduceAlienPowerTime() {
        if (alienPowerTime > 0) {
            alienPowerTime--;
            if (alienPowerTime == 0) {
                CancelInvoke("reduceAlienPowerTime");
                endSpecialPowerAlien();
            }
        }
    }
    /// <summary>
    /// Reduce spaceman time...
    /// </summary>
    public void reduceSpaceManPowerTime() {
        if (spaceManPowerTime > 0) {
            spaceManPowerTime--;
            if (spaceManPowerTime == 0) {
                CancelInvoke("reduceSpaceManPowerTime");
                endSpecialPowerSpaceMan();
            }
        }
    }

    private void reduceSpeedTime() {
        if (speedTime > 0) {
            speedTime--;
            if (speedTime == 0) {
                CancelInvoke("reduceSpeedTime");
                setNormal();
            }
        }
    }
    private void reduceMonsterTime() {
        if (monsterTime > 0) {
            monsterTime--;
            if (monsterTime == 0) {
                CancelInvoke("reduceMonsterTime");
                setNormal();
            }
        }
    }

    // BALLS
    /// <summary>
    /// Change ball material to "Ice"
    /// </summary>
    /// <param name="ball">Ball to change to Ice</param>
    public void setIceBall(GameObject ball) {
        ball.GetComponent<MeshRenderer>().material.shader = Shader.Find("Standard");
        ball.GetComponent<MeshRenderer>().material.color = Color.blue;
    }
	/// <summary>
    /// Change ball material to "Hand"
    /// </summary>
    /// <param name="ball">Ball to change to Hand</param>
    public void setHandBall(GameObject ball) {
        ball.GetComponent<MeshRenderer>().material.shader = Shader.Find("Standard");
        ball.GetComponent<MeshRenderer>().material.color = Color.magenta;
    }
	/// <summary>
    /// Change ball material to "Bomb"
    /// </summary>
    /// <param name="ball">Ball to change to Bomb</param>
    public void setBombBall(GameObject ball) {
        ball.GetComponent<MeshRenderer>().material.shader = Shader.Find("Standard");
        ball.GetComponent<MeshRenderer>().material.color = Color.black;
    }
	/// <summary>
    /// Change ball material to "Poison"
    /// </summary>
    /// <param name="ball">Ball to change to Poison</param>
    public void setPoisonBall(GameObject ball) {
        ball.GetComponent<MeshRenderer>().material.shader = Shader.Find("Standard");
        ball.GetComponent<MeshRenderer>().material.color = Color.green;
    }
	/// <summary>
    /// Change ball material to "FireBall"
    /// </summary>
    /// <param name="ball">Ball to change to Fire</param>
    public void setFireBall(GameObject ball) {
        ball.GetComponent<MeshRenderer>().material.shader = Shader.Find("Standard");
        ball.GetComponent<MeshRenderer>().material.color = Color.red;
        ball.transform.Find("Particle System (3)").GetComponent<ParticleSystem>().enableEmission = true;
        ball.GetComponent<TrailRenderer>().enabled = true;
    }
	/// <summary>
    /// Change ball material to "Special Power"
    /// </summary>
    /// <param name="ball">Ball to change </param>
    public void setSpecialPowerBall(GameObject ball) {
        ball.GetComponent<MeshRenderer>().material.shader = Shader.Find("Standard");
        ball.GetComponent<MeshRenderer>().material.color = Color.yellow;

        switch (GetComponent<Shoot>().characterType) {
            case Shoot.CharacterType.Boy:
            case Shoot.CharacterType.Girl:
                break;
            default:
                break;
        }
    }

    // PLAYERS POWERS
    /// <summary>
    /// Alien flying special power...
    /// </summary>
    public void specialPowerAlien() {
        lerpCount = 0f;
        //check if an alien is already flying and start the countdown...
        bool reset = false;

        //check if got a shield to destroy it...
        if (transform.Find("AlienPower(Clone)") != null) {
            Destroy(transform.Find("AlienPower(Clone)").gameObject);
        }
        //Act...
        traslate = true;
        transform.position = new Vector3(transform.position.x, .2f, transform.position.z);
        GameObject shield = Instantiate(alienEffectPrefab, new Vector3(transform.position.x, -.1f, transform.position.z), Quaternion.identity);
        shield.transform.parent = transform;
        GetComponent<Animator>().SetBool("Suspend", true);

        if (gameObject.name == "Player") {
            GetComponent<ThirdPersonCharacter>().enabled = false;
        } else {
            GetComponent<CharacterMovement>().stay = true;
        }
        GetComponent<Rigidbody>().useGravity = false;
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezePosition;

        // TIMER 
        if (alienPowerTime != 0) {
            reset = true;
        }
        alienPowerTime = 7f;
        if (!reset) {
            InvokeRepeating("reduceAlienPowerTime", 0f, 1f); // si no llamarlo solo una vez establece uno de alienPowerTime
        }
    }

    /// <summary>
    /// SpaceMan steal special power...
    /// </summary>
    /// <param name="shootedBy">Steal Player</param>
    public void specialPowerSpaceMan(GameObject shootedBy) {
        
        if(transform.parent != null) { //if hes stealed do nothing...
        return;
        }
        CancelInvoke();
        freezeTime = poisonTime = onFireTime = speedTime = katanaTime = monsterTime = alienPowerTime = 0;
        protectionOn();
        bool reset = false;
        //deactivate arrow and shadow
        GetComponent<Shoot>().shaddow.GetComponent<SpriteRenderer>().enabled = false;

        GetComponent<Animator>().SetBool("Suspend", true);
        GetComponent<CapsuleCollider>().enabled = false;
        GetComponent<Rigidbody>().isKinematic = true;
        GameObject sphere = Instantiate(forceSpherePrefab, new Vector3(transform.position.x, transform.position.y + .2f, transform.position.z), Quaternion.identity);
        //set the forces sphere shoorted by...
        sphere.GetComponent<ForceSphere>().character = gameObject;
        sphere.GetComponent<ForceSphere>().shootedBy = shootedBy; 

        if (transform.name == "Player") {
            GetComponentInChildren<Signal>().enabled = false;
            transform.Find("arrow").gameObject.GetComponent<MeshRenderer>().enabled = false;
        }
        else {
            GetComponent<AIAgent>().enabled = false;
            if (!GetComponent<AIMovement>().teamP) {
                sphere.GetComponent<ForceSphere>().changeColor(sphere.GetComponent<ForceSphere>().color);
            } 
        }

        transform.SetParent(sphere.transform);

        // TIMER 
        if (spaceManPowerTime != 0) {
            reset = true;
        }
        spaceManPowerTime = 6f;
        if (!reset) {
            InvokeRepeating("reduceSpaceManPowerTime", 0f, 1f); // si no llamarlo solo una vez establece uno de spaceManPowerTime
        }

        if (GetComponent<AIAgent>() != null) {
            GetComponent<Animator>().enabled = true;
        }
    }
    /// <summary>
    /// Co-routine to spit character...
    /// </summary>
    /// <param name="sphere">SpaceMan force sphere</param>
    /// <returns>End of frame waitForEndOf</returns>
    IEnumerator resetCharacter(GameObject sphere) {
        sphere.GetComponent<Rigidbody>().isKinematic = true;
        sphere.GetComponent<SphereCollider>().enabled = false;

        //Fix orientation
        sphere.transform.eulerAngles = new Vector3(0, sphere.transform.rotation.eulerAngles.y, 0);
        yield return new WaitForEndOfFrame(); // Wait one frame so Object* is set to null;

        //check the spaceman power
        transform.SetParent(null);
        if (transform.name == "Player") {
            GetComponentInChildren<Signal>().enabled = true;
            transform.Find("arrow").gameObject.GetComponent<MeshRenderer>().enabled = true;
        }
        else {
            transform.GetComponent<AIAgent>().enabled = true;
        }
        //Active shaddow
        GetComponent<Shoot>().shaddow.GetComponent<SpriteRenderer>().enabled = true;
        // Removes sphere
        sphere.GetComponent<Animator>().SetTrigger("SphereDown");
        GetComponent<Animator>().SetBool("Suspend", false);
        GetComponent<CapsuleCollider>().enabled = true;
        GetComponent<Rigidbody>().isKinematic = false;

        //fix orientation
        transform.eulerAngles = new Vector3(0, transform.rotation.eulerAngles.y, 0);

        Destroy(sphere);
        setNormal();
    }
    /// <summary>
    /// Invoke this time wasted...
    /// </summary>
    public void endSpecialPowerSpaceMan() {
        GameObject sphere = transform.parent.gameObject;
        StartCoroutine(resetCharacter(sphere));
    }
    /// <summary>
    /// Destroy Alien shield...
    /// </summary>
    public void endSpecialPowerAlien() {
        GetComponent<Animator>().SetBool("Suspend", false);
        traslate = false;
        if (transform.Find("AlienPower(Clone)") != null) {
            Destroy(transform.Find("AlienPower(Clone)").gameObject);
        }
        GetComponent<Rigidbody>().useGravity = true;
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;
        
        if (gameObject.name == "Player") {
            GetComponent<ThirdPersonCharacter>().enabled = true;
        }
        else {
            GetComponent<CharacterMovement>().stay = false;
        }
    }
    /// <summary>
    /// Military fireball and special power...
    /// </summary>
    public void specialPowerMilitary() {
        GameObject expInstance = Instantiate(explosionPrefab, new Vector3(transform.position.x, -.19f, transform.position.z), Quaternion.identity);
        expInstance.transform.parent = transform;
    }

    /// <summary>
    /// Mummy hurache...
    /// </summary>
    public void specialPowerMummy() {

        if (transform.Find("huracan(Clone)") == null) {
            bool reset = false;
            if (gameObject.name == "Player") {
                GetComponent<ThirdPersonCharacter>().enabled = false;
            }
            else {
                GetComponent<CharacterMovement>().stay = true;
            }
            GetComponent<Rigidbody>().useGravity = false;
            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezePosition;
            GameObject huracanInstance = Instantiate(huracanPrefab, new Vector3(transform.position.x, 0f, transform.position.z), Quaternion.identity);
            transform.position = new Vector3(transform.position.x, transform.position.y + 0.1f, transform.position.z);
            huracanInstance.transform.parent = transform;

            // TIMER 

            if (monsterTime != 0) {
                reset = true;
            }
            monsterTime = 6f;
            if (!reset) {
                InvokeRepeating("reduceMonsterTime", 0f, 1f); // si no llamarlo solo una vez establece uno de monsterTime
            }
        }
    }

    /// <summary>
    /// Monster hand...
    /// </summary>
    public void specialPowerMonster() {
        if (transform.Find("hand(Clone)") == null) {
            bool reset = false;

            if (gameObject.name == "Player") {
                GetComponent<ThirdPersonCharacter>().enabled = false;
            }
            else {
                GetComponent<CharacterMovement>().stay = true;
            }
            GameObject handInstace = Instantiate(handPrefab, new Vector3(transform.position.x, -.837f, transform.position.z + 1f), Quaternion.identity);
            handInstace.transform.parent = transform;
            
            // TIMER

            if (monsterTime != 0) {
                reset = true;
            }
            monsterTime = 6f;
            if (!reset) {
                InvokeRepeating("reduceMonsterTime", 0f, 1f); // si no llamarlo solo una vez establece uno de monsterTime
            }
        }
    }
    /// <summary>
    /// Elf puff...
    /// </summary>
    public void specialPowerElf() {

        float dist = 0.3f;
        for(int cont = 0; cont < Camera.main.GetComponent<PersonalCameraScript>().balls.Count; cont++) {
            if (!Camera.main.GetComponent<PersonalCameraScript>().balls[cont].GetComponent<BallScript>().isOnPlayerSide && 
                Camera.main.GetComponent<PersonalCameraScript>().balls[cont].transform.parent == null) {

                Instantiate(elfEffectPrefab, Camera.main.GetComponent<PersonalCameraScript>().balls[cont].transform.position, Quaternion.identity);
                Camera.main.GetComponent<PersonalCameraScript>().balls[cont].transform.position = new Vector3(transform.position.x + Random.Range(-1 * dist, dist), transform.position.y + 0.3f, transform.position.z + Random.Range(-1 * dist, dist));
                Instantiate(elfEffectPrefab, Camera.main.GetComponent<PersonalCameraScript>().balls[cont].transform.position, Quaternion.identity);
            }
        }
    }
    /// <summary>
    /// Ninja got katana...
    /// </summary>
    public void specialPowerNinja() {
        bool reset = false;
        GetComponent<Animator>().SetBool("GetKatana", true);
        GetComponent<Animator>().speed = 1.5f;
        triggerNinja.enabled = true;


        // TIMER

        if (katanaTime != 0) {
            reset = true;
        }
        katanaTime = 10f;
        if (!reset) {
            InvokeRepeating("reduceKatanaTime", 0f, 1f); 
        }
    }
    /// <summary>
    /// unsheathed katana...
    /// </summary>
    public void hideKatana() {
        GetComponent<Animator>().SetBool("GetKatana", false);
        GetComponent<Animator>().speed = 1;
        triggerNinja.enabled = false;
    }
    /// <summary>
    /// Player special power boy/girl...
    /// </summary>
    public void specialPowerBoyGirl() {
        bool reset = false;
        GetComponent<Animator>().speed = 1.5f;

         // TIMER 

        if (speedTime != 0) {
            reset = true;
        }
        speedTime = 7f;
        if (!reset) {
            InvokeRepeating("reduceSpeedTime", 0f, 1f); 
        }
    }

    // STATUS
    /// <summary>
    /// Stun
    /// </summary>
    public void stunPlayer() {
        if (transform.Find("StunStars(Clone)") == null) {
            isFreez = true;
            bool reset = false;

            GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezePosition;
            GetComponent<Animator>().enabled = true;
            GetComponent<Animator>().SetBool("Stun", true);
            GameObject sInstance = Instantiate(stunStarPrefab, new Vector3(transform.position.x, 1f, transform.position.z), Quaternion.identity);
            sInstance.transform.parent = transform;

            if (name == "Player") {
                GetComponent<Shoot>().enabled = false;
                GetComponent<TouchLogic>().enabled = false;
                GetComponent<ThirdPersonCharacter>().enabled = false;
                if (MenuScript.useJoystick == 1) {
                    GetComponent<JoystickPlayerController>().enabled = false;
                }
                else {
                    GetComponent<ThirdPersonUserControl>().enabled = false;
                }
            }
            else {
                GetComponent<Shoot>().enabled = false;
                GetComponent<CharacterMovement>().enabled = false;
                if (!itsPractice) {
                    GetComponent<AIAgent>().enabled = false;
                    GetComponent<AIMovement>().enabled = false;
                }
                else {
                    GetComponent<AIPracticeAgent>().enabled = false;
                }
            }

            // TIMER 

            if (freezeTime != 0) {
                reset = true;
            }
            freezeTime = 6f;
            if (!reset) {
                InvokeRepeating("reduceFreezeTime", 0f, 1f); // si no llamarlo solo una vez establece uno de freezeTime
            }
        }
    }
	/// <summary>
    /// Ice/poison effect on player
    /// </summary>
    public void freezePlayer() {

        bool reset = false;
        isFreez = true;

        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX |
        RigidbodyConstraints.FreezePositionZ;
        GetComponent<Animator>().enabled = false;
        loq.Emit(1);
        cube.GetComponent<Renderer>().material.shader = Shader.Find("Standard");
        cube.GetComponent<SkinnedMeshRenderer>().material.color = Color.blue;

        if (name == "Player") {
            GetComponent<Shoot>().enabled = false;
            GetComponent<TouchLogic>().enabled = false;
            GetComponent<ThirdPersonCharacter>().enabled = false;
            if (MenuScript.useJoystick == 1) {
                GetComponent<JoystickPlayerController>().enabled = false;
            }
            else {
                GetComponent<ThirdPersonUserControl>().enabled = false;
            }
        }
        else {
            GetComponent<Shoot>().enabled = false;
            GetComponent<CharacterMovement>().enabled = false;
            if (!itsPractice) {
                GetComponent<AIAgent>().enabled = false;
                GetComponent<AIMovement>().enabled = false;
            }
            else {
                GetComponent<AIPracticeAgent>().enabled = false;
            }
        }

        // TIMER 

        if (freezeTime != 0) {
            reset = true;
        }
        freezeTime = 5f;
        if (!reset) {
            InvokeRepeating("reduceFreezeTime", 0f, 1f); // si no llamarlo solo una vez establece uno de freezeTime
        }

    }
	/// <summary>
    /// Poison effect on player
    /// </summary>
    public void poisonPlayer() {

        bool reset = false;
        cube.GetComponent<Renderer>().material.shader = Shader.Find("Standard");
        cube.GetComponent<SkinnedMeshRenderer>().material.color = Color.green;


        GetComponent<Animator>().speed = .3f;


        // TIMER 

        if (poisonTime != 0) {
            reset = true;
        }
        poisonTime = 5f;
        if (!reset) {
            InvokeRepeating("reducePoisonTime", 0f, 1f); // si no llamarlo solo una vez establece uno de poisonTime
        }
    }

    /// <summary>
    /// OnFire effect on player...
    /// </summary>
    public void onFirePlayer() {

        bool reset = false;
        cube.GetComponent<Renderer>().material.shader = Shader.Find("Standard");
        cube.GetComponent<SkinnedMeshRenderer>().material.color = Color.red;


        // TIMER 

        if (onFireTime != 0) {
            reset = true;
        }
        onFireTime = 2f;
        if (!reset) {
            InvokeRepeating("reduceOnFireTime", 0f, 1f); // si no llamarlo solo una vez establece uno de onFireTime
        }
    }

    /// <summary>
    /// Apply the special power to player
    /// </summary>
    /// <param name="obj">The player</param>
    public void applySpecialPowerTo(GameObject obj) {
        if (obj.GetComponent<Shoot>().characterType == Shoot.CharacterType.Monster) {
            specialPowerMonster();
        }
        else if (obj.GetComponent<Shoot>().characterType == Shoot.CharacterType.Soldier) {
            specialPowerMilitary();
        }
        else if (obj.GetComponent<Shoot>().characterType == Shoot.CharacterType.Mummy) {
            specialPowerMummy();
        }
        else if (obj.GetComponent<Shoot>().characterType == Shoot.CharacterType.Alien) {
            specialPowerAlien();
        }
        else if (obj.GetComponent<Shoot>().characterType == Shoot.CharacterType.Spaceman && obj.GetComponent<Shoot>().lifes > 1) {
            specialPowerSpaceMan(obj);
        }
    }

    /// <summary>
    /// Restore ball material ////
    /// </summary>
    /// <param name="ball">The ball</param>
    public void setNormalBall(GameObject ball) {
        ball.transform.Find("Particle System (3)").GetComponent<ParticleSystem>().enableEmission = false;
        ball.GetComponent<MeshRenderer>().material = dodgehubMaterial;
        ball.GetComponent<TrailRenderer>().enabled = false;
    }

    /// <summary>
    /// /// Restore the player to the original
    /// </summary>
    public void setNormal() {
        drag = false;
        Posicion = null;
        GetComponent<Animator>().SetBool("Stun", false);
        if (transform.Find("StunStars(Clone)") != null) {
            Destroy(transform.Find("StunStars(Clone)").gameObject);
        }
        if (transform.Find("explosion(Clone)") != null) {
            Destroy(transform.Find("explosion(Clone)").gameObject);
        }
        if (transform.Find("hand(Clone)") != null) {
            Destroy(transform.Find("hand(Clone)").gameObject);
        }
        if (transform.Find("huracan(Clone)") != null) {
            Destroy(transform.Find("huracan(Clone)").gameObject);
        }
        isFreez = false;
        cube.GetComponent<Renderer>().material.shader = shader;

        if(GetComponent<Shoot>().lifes <= 0) {
            return;
        }

        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotationZ|RigidbodyConstraints.FreezeRotationX;

        cube.GetComponent<SkinnedMeshRenderer>().material.color = Color.white;
        GetComponent<Animator>().speed = 1f;
        GetComponent<Animator>().enabled = true;
        GetComponent<Rigidbody>().useGravity = true;

        if (name == "Player") {
            GetComponent<Shoot>().enabled = true;
            GetComponent<TouchLogic>().enabled = true;
            GetComponent<ThirdPersonCharacter>().enabled = true;
            if (MenuScript.useJoystick == 1) {
                GetComponent<JoystickPlayerController>().enabled = true;
            }
            else {
                GetComponent<ThirdPersonUserControl>().enabled = true;
            }
        }
        else {
            GetComponent<CharacterMovement>().enabled = true;
            GetComponent<CharacterMovement>().stay = false;
            GetComponent<Shoot>().enabled = true;
            if (itsPractice) {
                GetComponent<AIPracticeAgent>().enabled = true;
            }
            else {
                GetComponent<AIAgent>().enabled = true;
                GetComponent<AIMovement>().enabled = true;
            }
        }
    }

    /// <summary>
    /// /// Some animations ///
    /// </summary>
    public void onAnimator1() {
        if (isFreez || GetComponent<Shoot>().lifes <= 0) {
            return;
        }

        GetComponent<Animator>().enabled = true;
    }

    /// <summary>
    /// //// Animation for the groggyboy//////
    /// </summary>
    public void onAnimator2() {
        Invoke("onAnimator1", 0.2f);
    }

    /// <summary>
    /// Moves the katana to the hand or back to the chest
    /// </summary>
    public void getKatana() {

        if (GetComponent<Animator>().GetBool("GetKatana")) {
            katana.SetParent(hand);
        }
        else {
            katana.SetParent(chest);
            katana.localPosition = katanaPosition;
            katana.localRotation = katanaRotation;
        }

    }
}
