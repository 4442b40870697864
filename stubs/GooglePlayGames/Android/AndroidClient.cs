// Stand-in for the Google Play Games plug-in (its Android-side helper), used because the real one cannot run here.
using System;

namespace GooglePlayGames.Android
{
    public class AndroidClient
    {
        // The device's local player: the name of the user running this machine.
        public string GetLocalPlayerName()
        {
            return Environment.UserName;
        }
    }
}
