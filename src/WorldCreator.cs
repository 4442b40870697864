/*
 * Builds the endless track. The first time anything enters this trigger, the next themed stage is
 * spawned 38.3 units beyond the newest one, and passing a stage whose arrow is visible raises the
 * level. It shares the stage list, counters, and stage and obstacle types on the main camera's
 * infiniteModeCamera, and keeps at most four stages alive.
 */
using System;
using UnityEngine;

public class WorldCreator : MonoBehaviour
{

    public GameObject houses1;
    public GameObject houses2;
    public GameObject desert1;
    public GameObject snow1;
    private bool done = false;

    private infiniteModeCamera infiniteModeScript;
    public GameObject arrow;



    void Start()
    {
        infiniteModeScript = Camera.main.GetComponent<infiniteModeCamera>();
    }





    void OnTriggerEnter()
    {
        if (done)
        {
            return;
        }
        done = true;

        GameObject g;


        // Type 0 picks one of the two house layouts at random, 1 always gives snow, and any other
        // value gives desert. The new stage's arrow is hidden unless the incremented stage count
        // is a multiple of 3.
        if (infiniteModeScript.stageType == 0)
        {

            g = Instantiate(UnityEngine.Random.value < 0.5 ? houses1 : houses2, new Vector3(-7.80385f, 1, (infiniteModeScript.levels[infiniteModeScript.levels.Count - 1].transform.position.z) + 38.3f), Quaternion.identity);
        }
        else if (infiniteModeScript.stageType == 1)
        {

            g = Instantiate((UnityEngine.Random.value < 0.5 ? snow1 : snow1), new Vector3(-7.80385f, 1, (infiniteModeScript.levels[infiniteModeScript.levels.Count - 1].transform.position.z) + 38.3f), Quaternion.identity);
        }
        else
        {
            g = Instantiate((UnityEngine.Random.value < 0.5 ? desert1 : desert1), new Vector3(-7.80385f, 1, (infiniteModeScript.levels[infiniteModeScript.levels.Count - 1].transform.position.z) + 38.3f), Quaternion.identity);
        }

        g.GetComponentInChildren<WorldCreator>().arrow.GetComponent<MeshRenderer>().enabled = false;
        infiniteModeScript.createdStages++;


        if (infiniteModeScript.createdStages % 3 == 0)
        {
            g.GetComponentInChildren<WorldCreator>().arrow.GetComponent<MeshRenderer>().enabled = true;
        }

        // A visible arrow is consumed and raises the level. For example, moving to level 3
        // advances the stage theme and moving to level 4 advances the obstacle type; each wraps
        // from 2 back to 0.
        if (arrow.GetComponent<MeshRenderer>().enabled)
        {
            arrow.GetComponent<MeshRenderer>().enabled = false;
            infiniteModeScript.currLvl++;


            if (infiniteModeScript.currLvl % 3 == 0)
            {
                infiniteModeScript.stageType++;
                if (infiniteModeScript.stageType == 3)
                {
                    infiniteModeScript.stageType = 0;
                }
            }

            if ((infiniteModeScript.currLvl - 1) % 3 == 0)
            {
                infiniteModeScript.obstacleType++;
                if (infiniteModeScript.obstacleType == 3)
                {
                    infiniteModeScript.obstacleType = 0;
                }
            }

            infiniteModeScript.lvlUp();

        }



        infiniteModeScript.levels.Add(g);

        // Once more than four stages exist, the oldest one is destroyed and removed from the list.
        if (infiniteModeScript.levels.Count > 4)
        {
            Destroy(infiniteModeScript.levels[0]);
            infiniteModeScript.levels.RemoveAt(0);
        }

        if (infiniteModeScript.createdStages > 4)
        {
            infiniteModeScript.moveBackWall();
        }

    }

    private void createAgent()
    {
        infiniteModeScript.createAgent();

    }

}
