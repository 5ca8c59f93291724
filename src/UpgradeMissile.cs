using UnityEngine;

/// <summary>
/// On a missile prefab carrying both Missile3 and MissilePrefab: keeps only the one this vehicle's
/// missile track uses enabled.
/// </summary>
public class UpgradeMissile : MonoBehaviour
{
    public int numero;

    public void Test()
    {
        // A vehicle without a track starts on track 1, which UpgradeWeonds raises up to the gem
        // purchase.
        if (EncryptedPlayerPrefs.GetInt(numero + "UpgradeMissile") == 0)
            EncryptedPlayerPrefs.SetInt(numero + "UpgradeMissile", 1);
        // Track 2 is the gem upgrade sold by UpgradeWeonds: the homing missile. Anything else keeps
        // Missile3.
        bool ia = EncryptedPlayerPrefs.GetInt(numero + "UpgradeMissile") == 2;
        GetComponent<MissilePrefab>().enabled = ia;
        GetComponent<Missile3>().enabled = !ia;
    }
}
