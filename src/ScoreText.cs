/*
 * Floats the object up one unit per second, fading its TextMesh and star sprite from opaque to
 * clear over fadeTime seconds, then destroys it.
 */
using UnityEngine;

public class ScoreText : MonoBehaviour {

    private float startTime;
    public SpriteRenderer star;

    public float fadeTime = 1f;

    // Use this for initialization
    void Start () {
        startTime = Time.time;
    }
    
    // Update is called once per frame
    void Update () {
        transform.Translate(0, Time.deltaTime * 1, 0);
        // With fadeTime 1, alpha is 0.5 half a second after Start and reaches 0 at one second.
        float alpha = 1 - (Time.time - startTime)/fadeTime;
        GetComponent<TextMesh>().color = new Color(GetComponent<TextMesh>().color.r,GetComponent<TextMesh>().color.g,GetComponent<TextMesh>().color.b,alpha);
        star.color = new Color(225/255f,225/255f,225/255f,alpha);
        if(alpha <= 0)Destroy(gameObject);
    }
}
