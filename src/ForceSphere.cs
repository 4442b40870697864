/*
 * Drives a character's bouncing force sphere. Each frame it holds the sphere's rigidbody at a
 * constant speed and pins the character inside it. When the sphere hits a character that has a
 * Shoot component, it takes a life, knocks that character back and plays effects. If the player
 * shot an enabled AI that is not a teammate, it counts the hit and adds points to the score text
 * held by the current mode's camera script. A hit that leaves the target with no lives frees any
 * ball it carried, ragdolls it, removes it from the camera's agent and opponent lists, and
 * destroys it two seconds later.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;
public class ForceSphere : MonoBehaviour {
	//Constant speed of the sphere
	public float sphereSpeed = 2f;
	//Is a bool that ask if the player is hitting to enable the shoot 
	public bool hitting;
	//Game sound when the shoot hit
	public AudioSource hit;
	//Game sound when someone lose
	public AudioSource hitDdead;
	//Color selected for creating power sphere
	public Color32 color;
	//Character
	public GameObject character;
	/// <summary>
	/// Selects which camera script holds the score. 1 uses infiniteModeCamera and doubles the
	/// points, 2 uses PersonalCameraScript, and any other value updates neither.
	/// </summary>
	public int gameMode = 2;
	/// <summary>
	/// Object credited with the hit; points are only scored when its name is "Player".
	/// </summary>
	public GameObject shootedBy;
	/// <summary>
	/// Prefab created above the impact to show the points earned; it must carry a TextMesh.
	/// </summary>
	public GameObject ScoreTextTemplate;
	public Camera cam;

	// Use this for initialization
	void Start() {
		// Replaces any value set in the inspector, so every score and menu lookup below goes
		// through the main camera's components.
		cam = Camera.main;
	}

	// Update is called once per frame
	void Update() {
		// Keeps the direction set by physics but rescales the velocity to sphereSpeed, so bounces
		// never gain or lose speed; a zero velocity stays zero because its normalized vector is
		// zero.
		GetComponent<Rigidbody>().velocity = sphereSpeed * GetComponent<Rigidbody>().velocity.normalized;
	}
	private void LateUpdate() {
		// Once no Shoot is found among the sphere's children, the owner is gone and the sphere
		// destroys itself.
		if (GetComponentInChildren<Shoot>() != null) {
			//We move the body 
			character.transform.localPosition = new Vector3(0, -.26f, 0);
			// Zeroes local pitch and roll and keeps only the yaw, so the character stays upright
			// inside the sphere.
			character.transform.localEulerAngles = new Vector3(0, character.transform.localEulerAngles.y, 0);
		} else {
			//Destroy the shootSphere because the owner of the shoot do not exist
			Destroy(gameObject);
		}
	}
	public void changeColor(Color32 color) {
		// Writes the "_MainColor" shader property on the material of the first child MeshRenderer.
		GetComponentInChildren<MeshRenderer>().material.SetColor("_MainColor", color);
	}
	//Function that control a collision
	void OnCollisionEnter(Collision col) {
		//We gets the gameObject that have the shoot
		GameObject TheShooter = col.gameObject;
		//We call the script Shoot of touched game object
		Shoot TheShootScript = TheShooter.GetComponent<Shoot>();
		//We call the script Body of touched game object
		Body TheBodyScript = TheShooter.GetComponent<Body>();
		// Collisions with objects that lack Shoot end here, so the code below can rely on
		// TheShootScript not being null.
		if (TheShootScript != null) {
			// A target already at zero lives gets no knockback, but it still goes through the
			// scoring and defeat checks below.
			if (TheShootScript.lifes > 0) {
				TheShootScript.lifes--;
				//Emmit a particle cloud
				TheShooter.GetComponent<Powers>().emitHitParticle();
				//Play a sound in the game
				hit.Play();
				/*We the normalized vector of the boxer boy position minus
				* the position of the hit sphere, flat on the ground.
				*/
				Vector3 directionAcelaration = -transform.position + TheShooter.transform.position;
				directionAcelaration = new Vector3(directionAcelaration.x, 0, directionAcelaration.z);
				directionAcelaration = directionAcelaration.normalized;
				//Disable the animator and add force to the boxer if it is
				TheShooter.GetComponent<Animator>().enabled = false;
				//Adding the impact power
				TheShooter.GetComponent<Rigidbody>().AddForce(directionAcelaration * 200, ForceMode.Acceleration);

				//Execute the last frame of the animator
				TheShooter.GetComponent<Powers>().onAnimator2();
				// Sends the sphere away from the target at unit speed; Update rescales this to
				// sphereSpeed on the next frame.
				GetComponent<Rigidbody>().velocity = -directionAcelaration;//We add acceleration in the opposite direction of the shoot
				//Here we detect a collision with the player
				if (TheShooter.name == "Player") {
					TheShooter.GetComponent<Powers>().protectionOn();
				}
			}
		} else {
			return;
		}
		/* Calcule how many points should add to the player by the amount of points
		 * the AIOponnent has, if its teamates or no teamates and the gameMode  
		*/
		if (shootedBy != null && shootedBy.gameObject.name == "Player" && TheShooter.GetComponent<AIMovement>() != null  && TheShooter.GetComponent<AIMovement>().enabled && !TheShooter.GetComponent<AIMovement>().teamP) {
			//We add +1 to the hits of the box maybe it goes out
			shootedBy.GetComponent<Shoot>().hits++;
			// If it is a continuos mode we add 1 to the stars earned
			if(gameMode == 1) {
				cam.GetComponent<infiniteModeCamera>().playerHits++;
			} else if (gameMode == 2) {
				cam.GetComponent<PersonalCameraScript>().playerHits++;
			}
			// Stays at 1 point if the level name matches no case. Infinite mode (1) doubles the
			// base value, so a Medium opponent there is worth 10 * 2 = 20.
			int oponentPoints = 1;
			int gm = gameMode == 1 ? 2 : 1;
			switch (MenuScript.lvls[MenuScript.currOponnentsLvl]) {
				case "Easy":
					oponentPoints = 7 * gm;
					break;
				case "Medium":
					oponentPoints = 10 * gm;
					break;
				case "Hard":
					oponentPoints = 15 * gm;
					break;
				case "Expert":
					oponentPoints = 20 * gm;
					break;
				default:
					break;
			}

			GameObject created = Instantiate(ScoreTextTemplate, transform.position, Quaternion.identity);
			created.GetComponent<TextMesh>().text = oponentPoints.ToString();
			created.transform.position = transform.position;
			// The popup starts at the sphere's position and is lifted one unit along its own up
			// axis.
			created.transform.Translate(0, 1, 0);
			if(gameMode == 1) {
				cam.GetComponent<infiniteModeCamera>().starsAnim();
				// The running score exists only as this text: it is parsed, increased and written
				// back, then copied into points1Text, so the text must always hold a valid integer
				// or int.Parse throws.
				cam.GetComponent<infiniteModeCamera>().pointsText.text = "" + (int.Parse(cam.GetComponent<infiniteModeCamera>().pointsText.text) + oponentPoints);
				cam.GetComponent<infiniteModeCamera>().points1Text.text = cam.GetComponent<infiniteModeCamera>().pointsText.text;
			}else if(gameMode == 2) {
				cam.GetComponent<PersonalCameraScript>().starsAnim();
				cam.GetComponent<PersonalCameraScript>().pointsText.text = "" + (int.Parse(cam.GetComponent<PersonalCameraScript>().pointsText.text) + oponentPoints);
				cam.GetComponent<PersonalCameraScript>().points1Text.text = cam.GetComponent<PersonalCameraScript>().pointsText.text;
			}
		}
		// Runs after every hit on a Shoot holder, so it also runs when a target already at zero
		// lives is struck again.
		if (TheShootScript.lifes <= 0) {
			hitDdead.Play();
			if (TheShooter.name == "Player") {
				TheShooter.GetComponent<JoystickPlayerController>().enabled = false;
				TheShooter.GetComponent<ThirdPersonUserControl>().enabled = false;
			}
			if(TheShootScript.shaddow != null && TheShootScript.shaddow.GetComponent<SpriteRenderer>() != null) {
				TheShootScript.shaddow.GetComponent<SpriteRenderer>().enabled = false;
			}
			if(cam.GetComponent<PersonalCameraScript>() != null && cam.GetComponent<PersonalCameraScript>().arrow != null) {
				cam.GetComponent<PersonalCameraScript>().arrow.GetComponent<MeshRenderer>().enabled = false;
			}
			//Here we free the ball when enemy lose
			if(TheShootScript.ball != null) {
				// Hands the ball back to physics: clears its held flags, unparents it, removes all
				// constraints, turns gravity on, and then drops the owner's reference to it.
				TheShootScript.ball.GetComponent<BallScript>().onHand = false;
				TheShootScript.ball.GetComponent<BallScript>().carrying = false;
				TheShootScript.ball.transform.parent = null;
				TheShootScript.ball.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
				TheShootScript.ball.GetComponent<Rigidbody>().useGravity = true;
				TheShootScript.ball = null;
				if(TheShooter.GetComponent<AIMovement>() != null) {
					TheShooter.GetComponent<AIMovement>().endingBattle = true;
					TheShooter.GetComponent<AIMovement>().ball = null;
				}

			}
			TheBodyScript.ragdoll(gameObject);
			if (cam.GetComponent<PersonalCameraScript>() != null) {
				for(int i = 0; i < cam.GetComponent<PersonalCameraScript>().agents.Count; i++) {
					if(cam.GetComponent<PersonalCameraScript>().agents[i] == TheShooter) {
						// RemoveAt(i--) steps the index back so the loop does not skip the agent
						// that shifts into slot i.
						cam.GetComponent<PersonalCameraScript>().agents.RemoveAt(i--);
					} else {
						// For every other agent, removes only the first occurrence of the defeated
						// character from its opponents list; every agent in the list must carry
						// AIMovement.
						for(int j = 0; j < cam.GetComponent<PersonalCameraScript>().agents[i].GetComponent<AIMovement>().opponents.Count; j++) {
							if(cam.GetComponent<PersonalCameraScript>().agents[i].GetComponent<AIMovement>().opponents[j] == TheShooter) {
								cam.GetComponent<PersonalCameraScript>().agents[i].GetComponent<AIMovement>().opponents.RemoveAt(j);
								break;
							}
						}
					}
				}
			}
			// Freezes the body in place for the two seconds before Destroy runs.
			TheShooter.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
			Destroy(TheShooter, 2f);//Destroys the body 2 seconds after he had lost
			if (cam.GetComponent<testCameraScript>() != null) {
				cam.GetComponent<testCameraScript>().showCompleteMenu();
			}
		}
	}
}
