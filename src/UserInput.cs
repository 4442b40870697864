/*
 * Moves CharacterMovement by device tilt every frame. Readings become vertical and horizontal
 * values, with a neutral angle of 80. A weak second axis is boosted, a dead zone is applied, and
 * Rigidbody constraints switch between idle and moving. The world-relative move is then scaled by
 * a walk or run speed. Nothing moves while Shoot reports a throw.
 */
using UnityEngine;

public class UserInput : MonoBehaviour
{
    public bool walkByDefault = false; // toggle for walking state
    private CharacterMovement charMove;
  
   
    public float sensibility = 10;
    public float horizontalBase = 50;
    public float vericalBase = 80;


    private Shoot shoot;
    private Transform cam; // A reference to the main camera in the scenes transform
    private Vector3 camForward; // The current forward direction of the camera
    private Vector3 move;



    private Rigidbody rigid;


    private void Start()
    {
        // get the transform of the main camera
        if (Camera.main != null)
        {
            cam = Camera.main.transform;
        }

        charMove = GetComponent<CharacterMovement>();
        shoot = GetComponent<Shoot>();
        rigid = GetComponent<Rigidbody>();
    }


    public void Update()
    {
        

        if (shoot.throwing)
            return;



        float X = Input.acceleration.x*100;
        float Y = Input.acceleration.y*100;
        float Z = Input.acceleration.z*100;
        // With Y below zero, a Z of -80 gives no vertical movement. With Y above zero the raw
        // value is 120-|Z|, so Z=-90 gives 30, or 0.375 after dividing by 80.
        float Vertical = 80;
            bool positiveV = true;

            float convertedValueV = 0;

            if (Y > 0 && Z < 0)
            {
                positiveV = true;
                convertedValueV = (100 - Mathf.Abs(Z)) + (100 - Mathf.Abs(Vertical));

            }
            else if (Y < 0 && Z < 0)
            {
                positiveV = (Mathf.Abs(Z) > Mathf.Abs(Vertical));
                convertedValueV = Mathf.Abs(Mathf.Abs(Z) - Mathf.Abs(Vertical));

            }
            else if (Y < 0 && Z > 0)
            {
                positiveV = false;
                convertedValueV = Mathf.Abs(Vertical) + (100 - (Mathf.Abs(Mathf.Abs(Z))));
            }


            if (convertedValueV > vericalBase)
            {
                convertedValueV = vericalBase;
            }

            convertedValueV = convertedValueV / (vericalBase * (positiveV ? 1 : -1));


            float horizontalConverted = 0;

            horizontalConverted = (Mathf.Abs(X) / horizontalBase) * (X > 0 ? 1 : -1);



            // When one axis dominates and the other is weak, the weak one is replaced by 0.35,
            // signed as its own axis: the horizontal by X, the vertical by positiveV.
            if (Mathf.Abs(convertedValueV) > 0.85f && Mathf.Abs(horizontalConverted) < 0.3f)
            {
                horizontalConverted = 0.35f * (X > 0 ? 1 : -1);
            }
            else if (Mathf.Abs(horizontalConverted) > 0.8f && Mathf.Abs(convertedValueV) < 0.3f)
            {
                convertedValueV = 0.35f * (positiveV ? 1 : -1);
            }




            // Dead zone: both axes are zeroed only when each is under 0.1; the second check still
            // passes after the first cleared the vertical value.
            if (Mathf.Abs(convertedValueV) < 0.1f && Mathf.Abs(horizontalConverted) < 0.1f)
            {
                convertedValueV =0;
            }

            if (Mathf.Abs(convertedValueV) < 0.1f && Mathf.Abs(horizontalConverted) < 0.1f)
            {
                horizontalConverted = 0;
            }






        horizontalConverted *= sensibility;
        convertedValueV *= sensibility;



        // Idle adds a Y rotation freeze. Moving replaces all constraints with a Y position freeze
        // and X and Z rotation freezes, which releases the Y rotation again.
        if (convertedValueV == 0 && horizontalConverted == 0)
        {
            rigid.constraints = GetComponent<Rigidbody>().constraints | RigidbodyConstraints.FreezeRotationY;
        }
        else
        {
            rigid.constraints = RigidbodyConstraints.None;
            rigid.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;





        }




        float h = horizontalConverted;
        float v = convertedValueV;


        // calculate move direction
        if (cam != null)
        {
            // calculate camera relative direction to move:
            camForward = Vector3.Scale(Vector3.forward, new Vector3(1, 0, 1)).normalized;

           move = v * camForward + h * Vector3.right;
        }
        else
        {
            // we use world-relative directions in the case of no main camera
            move = v * Vector3.forward + h * Vector3.right;
        }



        // With the default sensibility of 10, any axis left after the dead zone has a size of at
        // least 1. The move is therefore normalized and only its direction remains; speed then
        // sets its length, such as 3.4.
        if (move.magnitude > 1f) move.Normalize();

        bool walkToggle = Input.GetKey(KeyCode.LeftShift);

        // determine the target move speed (for interpolation)
        float speed = 1f;
        // Walking by default gives 1.7, or 1 with Left Shift held. Otherwise the speed is 3.4, or
        // 0.5 with Left Shift held.
        if (walkByDefault)
        {
            if (walkToggle)
            {
                speed = 1f;
            }
            else
            {
                speed = 1.7f;
            }
        }
        else
        {
            if (walkToggle)
            {
                speed = 0.5f;
            }
            else
            {
                speed = 3.4f;
            }
        }

        move *= speed;


        // pass all parameters to the character control script
        charMove.Move(move);


    }




}
