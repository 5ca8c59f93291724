using UnityEngine;
using UnityEngine.Advertisements;

public class unityads : MonoBehaviour
{
    // IAPManager records the "noads" purchase as 1.
    public void showAd()
    {
        if (EncryptedPlayerPrefs.GetInt("noads") == 0 && Advertisement.IsReady())
        {
            Advertisement.Show();
        }
    }
}
