/*
 * set swaps the first-start UI. It enables every text in shown and disables every text in hiden
 * and every image in imagesHiden; empty lists are simply skipped.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class firstStartScript : MonoBehaviour
{
    public List<Text> hiden;
    public List<Image> imagesHiden;
    public List<Text> shown;

    public void set()
    {
        foreach(Text t in shown)
        {
            t.enabled = true;
        }
        foreach(Text t in hiden)
        {
            t.enabled = false;
        }
        foreach(Image t in imagesHiden)
        {
            t.enabled = false;
        }
        
    }
}
