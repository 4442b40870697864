// Stand-in for the Google Play Games plug-in (its debug log), used because the real one cannot run here.
using UnityEngine;

namespace GooglePlayGames.OurUtils
{
    public class Logger
    {
        public static void d(string msg)
        {
            if (PlayGamesPlatform.DebugLogEnabled)
            {
                Debug.Log(msg);
            }
        }
    }
}
