/*
 * Moves the object around the points loop at constant speed, lerping from one point to the next by
 * elapsed time and turning smoothly toward the current goal. reCalculate resets the start time and
 * the leg length whenever a leg begins. Update advances to the next pair of points when the goal
 * is reached, wrapping from the last point back to the first.
 */
using UnityEngine;

namespace CyleRel
{
    public class Camel : MonoBehaviour
    {

        public Transform[] points;

        public float speed = 1.0F;
        public float speedRotation = 1.0F;
        private float startTime;
        private float journeyLength;

        public Vector3 point1;
        public Vector3 point2;

        public int i = 0;

        public Quaternion targetRotation;

        // Use this for initialization
        void Start()
        {
            // This needs at least two points.
            point1 = points[0].position;
            point2 = points[1].position;

            reCalculate(point1, point2);
        }

        // Update is called once per frame
        void Update()
        {
            float distCovered = (Time.time - startTime) * speed;

            // Fraction of journey completed equals current distance divided by total distance.
            float fracJourney = distCovered / journeyLength;

            // Set our position as a fraction of the distance between the markers.
            transform.position = Vector3.Lerp(point1, point2, fracJourney);

            // This is skipped at the goal, where LookRotation would get a zero vector.
            if ((point2 - transform.position) != Vector3.zero)
            {
                targetRotation = Quaternion.LookRotation(point2 - transform.position);
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, speedRotation * Time.deltaTime);
            }

            // Lerp clamps the fraction at 1, so the position lands exactly on point2. With three
            // points, the legs run 0→1, 1→2 and 2→0, then 0→1 again.
            if (transform.position == point2)
            {
                if (i == points.Length - 1)
                {
                    i = 0;
                    point1 = points[i].position;
                    point2 = points[i + 1].position;
                } else if(i == points.Length - 2)
                {
                    i++;
                    point1 = points[i].position;
                    point2 = points[0].position;
                }
                else
                {
                    i++;
                    point1 = points[i].position;
                    point2 = points[i + 1].position;
                }

                reCalculate(point1, point2);
            }
        }

        public void reCalculate(Vector3 startMarker, Vector3 endMarker)
        {
            startTime = Time.time;
            journeyLength = Vector3.Distance(startMarker, endMarker);
        }
    }
}
