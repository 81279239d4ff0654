// Stand-in for the SocialConnector plug-in (the device's share sheet): Share only logs what would be
// shared. A global class, as the scripts call SocialConnector.Share without a using.
using UnityEngine;

public static class SocialConnector
{
    public static void Share(string message, string url = null, string imagePath = null)
    {
        Debug.Log("SocialConnector.Share: message=\"" + message + "\" url=" + url + " image=" + imagePath);
    }
}
