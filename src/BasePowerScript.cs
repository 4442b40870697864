/*
 * Power-up pickup that acts when something carrying a Shoot component hits it, and is destroyed
 * after that hit. A Life pickup adds a life up to a cap of three, pulses the matching heart icon
 * through whichever camera script is on the main camera, and clears the current power. Any other
 * type becomes the shooter's power and, if the shooter holds a ball, is applied to that ball as
 * well.
 */
using UnityEngine;

public class BasePowerScript : MonoBehaviour {
    public enum PowerType {
        None, Poison, Ice, Fire, Life, Special, Special1, Special2, Special3, Special4, Special5, Special6, Special7, Special8
    };
		public PowerType type;


    public GameObject hpTextPrefab;

    void OnCollisionEnter(Collision other) {
        Shoot shootScript = other.gameObject.GetComponent<Shoot>();
        if (shootScript == null) {
            return;
        }
        // Destroy only takes effect at the end of the frame, so the collider is turned off first
        // to keep another collision from applying this pickup again before it is removed.
        GetComponent<SphereCollider>().enabled = false;
        if(type == PowerType.Life) {
            // At three lives the pickup is still used up, but no life is added and no hp text
            // appears.
            if (shootScript.lifes < 3) {
                shootScript.lifes++;
                if (Camera.main.GetComponent<PersonalCameraScript>() != null) {
                    // Heart icons are animated only for the object named Player; for example,
                    // going from 1 to 2 lives beats heart2.
                    if (shootScript.lifes == 2 && other.gameObject.name == "Player") {
                        Camera.main.GetComponent<PersonalCameraScript>().heart2IconImage.gameObject.GetComponent<Animator>().SetTrigger("beat");
                    } else if (shootScript.lifes == 3 && other.gameObject.name == "Player") {
                        Camera.main.GetComponent<PersonalCameraScript>().heart3IconImage.gameObject.GetComponent<Animator>().SetTrigger("beat");
                    }
                } else if (Camera.main.GetComponent<infiniteModeCamera>() != null) {
                    if (shootScript.lifes == 2 && other.gameObject.name == "Player") {
                        Camera.main.GetComponent<infiniteModeCamera>().heart2IconImage.gameObject.GetComponent<Animator>().SetTrigger("beat");
                    } else if (shootScript.lifes == 3 && other.gameObject.name == "Player") {
                        Camera.main.GetComponent<infiniteModeCamera>().heart3IconImage.gameObject.GetComponent<Animator>().SetTrigger("beat");
                    }
                }
                Instantiate(hpTextPrefab, transform.position, Quaternion.identity);
                
            }
            // This counting and the heartbeat sound happen even when lives were already full.
            if (other.gameObject.name == "Player") {
                if (Camera.main.GetComponent<PersonalCameraScript>() != null) {
                    Camera.main.GetComponent<PersonalCameraScript>().lifesTaked++;
                }
                other.gameObject.GetComponent<Powers>().heartbeat.Play();
            }
            shootScript.power = PowerType.None;
            Destroy(gameObject);
            return;
        }
        // Only the object named Player runs pickPower before the new power is set.
        if (other.gameObject.name == "Player") {
            shootScript.pickPower();
        }
        shootScript.power = type;
        shootScript.powerAcquired();
        // With a held ball, the ball gets the same power and the matching ball setup from Powers;
        // Special1 to Special8 only set the ball's power value.
        if (shootScript.ball != null) {
            shootScript.ball.GetComponent<BallScript>().power = type;
            if (type == PowerType.Ice) {
                shootScript.GetComponent<Powers>().setIceBall(shootScript.ball);
            } else if (type == PowerType.Poison) {
                shootScript.GetComponent<Powers>().setPoisonBall(shootScript.ball);
            } else if (type == PowerType.Fire) {
                shootScript.GetComponent<Powers>().setFireBall(shootScript.ball);
            } else if (type == PowerType.Special) {
                shootScript.GetComponent<Powers>().setSpecialPowerBall(shootScript.ball);
                // Character types other than Ninja, Elf, Boy and Girl trigger no special power.
                switch(shootScript.characterType) {
                    case Shoot.CharacterType.Ninja:
                    shootScript.GetComponent<Powers>().specialPowerNinja();
                    break;
                    case Shoot.CharacterType.Elf:
                    shootScript.GetComponent<Powers>().specialPowerElf();
                    break;
                    case Shoot.CharacterType.Boy:
                    case Shoot.CharacterType.Girl:
                    shootScript.GetComponent<Powers>().specialPowerBoyGirl();
                    break;
                }
            }
        } else {
            // Without a ball, only Special has an extra effect; other types just remain stored on
            // the shooter.
            if (type == PowerType.Special) {
                switch (shootScript.characterType) {
                    case Shoot.CharacterType.Ninja:
                        shootScript.GetComponent<Powers>().specialPowerNinja();
                        break;
                    case Shoot.CharacterType.Elf:
                        shootScript.GetComponent<Powers>().specialPowerElf();
                        break;
                    case Shoot.CharacterType.Boy:
                    case Shoot.CharacterType.Girl:
                    shootScript.GetComponent<Powers>().specialPowerBoyGirl();
                    break;
                }
            }
        }
        Destroy(gameObject);
    }
}
