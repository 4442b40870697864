/*
 * Turns a swipe into a ball throw. Update dispatches only the most recent touch, and only while no
 * throw is being handled. Began records the start point. Ended projects the start and end points
 * onto the ground plane, hands the end point to Shoot, spawns a crosshair and a target marker, and
 * may make the nearest opposing agent dodge.
 */
using System;
using UnityEngine;

public class TouchLogic : MonoBehaviour
{
    /// <summary>
    /// Set when a throw attempt starts. It is cleared at once if the attempt is rejected, otherwise
    /// by a delayed call one second later.
    /// </summary>
    private bool working;
    public bool paused;
    public Camera cam;
    public GameObject ball;

    public GameObject auxTgt;
    public GameObject crhoshairPrefab;
    private Animator anim;
    private Vector2 startTouchPos;

    [HideInInspector]
    public int practiceShoots = 4;

    private void Start()
    {
        anim = GetComponent<Animator>();

    }



    public virtual void Update()
    {
         if (paused)
        {
            return;
        }

        if (Input.touches.Length <= 0)
            OnNoTouches();
        else if (!working)
        {
            Touch lastTouch = Input.GetTouch(Input.touches.Length - 1);


            switch (lastTouch.phase)
            {
                case TouchPhase.Began:
                    OnTouchBeganAnywhere();
                    break;
                case TouchPhase.Ended:
                    OnTouchEndedAnywhere();
                    break;
                case TouchPhase.Moved:
                    OnTouchMovedAnywhere();
                    break;
                case TouchPhase.Stationary:
                    OnTouchStayedAnywhere();
                    break;

            }
        }
    }

    public void OnNoTouches()
    {

    }
    public void OnTouchBegan()
    {

    }
    public void OnTouchEnded()
    {


    }
    public void OnTouchMoved()
    {

    }
    public void OnTouchStayed()
    {

    }


    public void OnTouchBeganAnywhere()
    {

        startTouchPos = Input.GetTouch(Input.touches.Length - 1).position;
    }

    private void shootTheBall()
    {
        anim.SetTrigger("IDL");
    }

    public void OnTouchEndedAnywhere()
    {
        working = true;
        Vector2 screenPoint = Input.GetTouch(Input.touches.Length - 1).position;

        var selfPos = transform.position;
        Ray ray = cam.ScreenPointToRay(screenPoint);




        // The plane's normal is up, so it is horizontal at the player's height, and the ray hit
        // gives the throw point at ground level.
        Plane groundPlane = new Plane(Vector3.up, selfPos);

        float distance = 0;
        if (groundPlane.Raycast(ray, out distance))
        {

            if (ball == null)
            {
                working = false;
                return;
            }


            Ray rayInitial = cam.ScreenPointToRay(startTouchPos);

            float distanceInitial = 0;
            groundPlane.Raycast(rayInitial, out distanceInitial);


            var throwPosition = ray.GetPoint(distance);


            // Rejects the throw unless both the start point and the end point lie more than one
            // unit ahead of the player in z. It is also rejected when the joystick controller
            // reports movement and only one finger is down.
            if (throwPosition.z - 1 <= transform.position.z || rayInitial.GetPoint(distanceInitial).z - 1 <= transform.position.z || (GetComponent<JoystickPlayerController>().moved && Input.touches.Length == 1))
            {
                working = false;
                return;
            }


            Instantiate(crhoshairPrefab, new Vector3(throwPosition.x, throwPosition.y + 0.5f, throwPosition.z), Quaternion.identity);
            

            var aux = Instantiate(auxTgt, throwPosition, Quaternion.identity);
            GetComponent<Shoot>().shoot(ball, aux);

            // Starting distance for the nearest-agent search, so agents farther away than 50000
            // units are never picked. Agents flagged teamP are skipped, so only opponents can
            // dodge.
            float m = 50000;
            GameObject goalie = null;


            if (cam.GetComponent<PersonalCameraScript>() != null)
            {


                foreach (GameObject agent in cam.GetComponent<PersonalCameraScript>().agents)
                {
                    if (agent.GetComponent<AIMovement>().teamP)
                    {
                        continue;

                    }

                    if ((agent.transform.position - transform.position).magnitude < m)
                    {
                        m = (agent.transform.position - transform.position).magnitude;

                        goalie = agent;

                    }

                }
            }


            // The dodge is rolled against the chosen agent's own probability and is given the
            // direction from the player to the target.
            if (goalie != null && UnityEngine.Random.value < goalie.GetComponent<AIMovement>().perferctEvasiveMoveProb)
            {
                goalie.GetComponent<AIMovement>().makePerfectEvasiveMove(aux.transform.position - transform.position);

            }




            // The target marker handed to Shoot is destroyed eight seconds later.
            Destroy(aux, 8);







        }

        // Also reached when the raycast misses, so a missed projection still blocks new touches
        // for one second.
        Invoke("setWorkingToFalse", 1f);

    }



    public virtual void OnTouchMovedAnywhere()
    {
     
    }


    public void OnTouchStayedAnywhere()
    {

    }




    private void setWorkingToFalse()
    {
        working = false;

    }



  




}
