/*
 * Shows a marker on the player that turns toward the nearest loose ball on the player's side. It
 * hides whenever the player holds a ball or no such ball exists. calculateNearestBall refreshes
 * Ball1 each frame before Update reads it. With animate set, a repeating invoke bobs the marker up
 * and down.
 */
using System.Collections.Generic;
using UnityEngine;

public class Signal : MonoBehaviour {

    public List<GameObject> balls;
    GameObject Ball1;
    public GameObject player;
    Shoot shootScript;
    public bool animate = false;
    bool rising = false;
    int timer = 0;
    void Start()
    {
        if(animate)
        {
            transform.position = new Vector3(transform.position.x,1,transform.position.z);
            // Each 0.2 s tick moves the marker 0.1 units, and the direction flips on every sixth
            // tick, so each swing covers about 0.6 units.
            InvokeRepeating("moveAnimation",0.5f,0.2f);
        }
    }

    void moveAnimation()
    {
        timer++;
        if(timer > 5)
        {
            timer = 0;
            rising = !rising;
        }
        transform.position = new Vector3(transform.position.x,transform.position.y + (rising ? 0.1f:-0.1f),transform.position.z);
    }
    void Update () {

        if(player==null)return;
        if(shootScript == null)shootScript = player.GetComponent<Shoot>();
        calculateNearestBall();
        // The marker shows only when the chosen ball is still on the player's side and the
        // player's hand is empty.
        if(Ball1!=null && shootScript.ball == null && Ball1.GetComponent<BallScript>().isOnPlayerSide)
        {
            GetComponent<MeshRenderer>().enabled = true;
            Vector3 target = Ball1.transform.position;
            target.y = transform.position.y;
            transform.LookAt(target);
            // The half turn after LookAt leaves the object's local back axis, not its forward
            // axis, pointing at the ball.
            transform.Rotate(0,180,0);
            // Keeps the marker on the player, 0.025 units above its position.
            if(player!=null)transform.position = new Vector3(player.transform.position.x,player.transform.position.y+ 0.025f,player.transform.position.z);
        }else
        {
            GetComponent<MeshRenderer>().enabled = false;
        }
	}

    /// <summary>
    /// The first pass seeds Ball1 with the last eligible ball, and the second keeps the strictly
    /// closest one. Eligible means on the player's side and not held. Distances are measured from
    /// the marker, not from the player.
    /// </summary>
    void calculateNearestBall()
    {
        Ball1 = null;
        for(int i = 0;i<balls.Count;i++)
        {
            if(balls[i] != null && balls[i].GetComponent<BallScript>().isOnPlayerSide && !balls[i].GetComponent<BallScript>().onHand)
            {
                Ball1 = balls[i];
            }
        }
        if(Ball1 == null)return;
        float nearestball = (Ball1.transform.position - transform.position).magnitude;
        int index = 0;
        for(int i = 0 ; i<balls.Count;i++)
        {
            if(balls[i] == null)continue;
            if(balls[i].GetComponent<BallScript>().isOnPlayerSide && !balls[i].GetComponent<BallScript>().onHand)
            {
                float dist = (balls[i].transform.position - transform.position).magnitude;
                if(nearestball > dist)
                {
                    nearestball = dist;
                    Ball1 = balls[i];
                    index = i;
                }
            }
        }
        
    }

    private float getAngleBetween(Vector3 referenceForward, Vector3 newDirection)
    {
        Vector3 referenceRight = Vector3.Cross(Vector3.up, referenceForward);
        float angle = Vector3.Angle(newDirection, referenceForward);
        float sign = Mathf.Sign(Vector3.Dot(newDirection, referenceRight));
        return sign * angle;
    }

    
}
