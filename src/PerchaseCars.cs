/*
 * Drives the car shop panel for the car index stored in "click". Every 0.25 s it shows either the
 * select and upgrade buttons or the lock and buy buttons, and every frame it shows that car's
 * price. Cars 0 to 2 are always unlocked. Others unlock once their "valid" key is non-zero, which
 * SelectOn writes after a purchase. Too few gems opens the shop canvas through MenuScript.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class PerchaseCars : MonoBehaviour {
    public GameObject SelectButton;
    public GameObject BuyButton;
    public GameObject UpgradeButton;
    public GameObject LockImage;
    MenuScript menu;
    public int[] prices;
    public Text tex;
    // Use this for initialization
    void Start () {
        EncryptedPlayerPrefs.IntialisationStart();
        menu = FindObjectOfType<MenuScript>();
        InvokeRepeating("VerificationCar", 0f, 0.25f);
    }
	
	// Update is called once per frame
	void Update () {
        // prices needs an entry for every possible click index, or this indexing throws every
        // frame.
        tex.text = prices[EncryptedPlayerPrefs.GetInt("click")].ToString();
    }
   public void VerificationCar()
    {
        switch (EncryptedPlayerPrefs.GetInt("click"))
        {
            case 0:
                SelectOn();
                break;
            case 1:
                SelectOn();
                break;
            case 2:
                SelectOn();
                break;
            default:
                {
                    // SelectOn stores the car index itself as the unlock value. Indices reaching
                    // this branch are 3 or more, so an unlocked car always reads non-zero.
                    if (EncryptedPlayerPrefs.GetInt(EncryptedPlayerPrefs.GetInt("click")+"valid")!=0)
                    {
                        SelectOn();
                    }
                    else
                    {
                        BuyOn();
                    }
                }
                break;

        }
    }
    public void SelectedCar()
    {
        EncryptedPlayerPrefs.SetInt("SelectedCar", EncryptedPlayerPrefs.GetInt("click"));
    }
    public void BuyCar()
    {
        // With 100 gems, a price of 80 leaves 20 and buys the car; a price of 120 gives -20 and
        // opens the shop instead.
        if (EncryptedPlayerPrefs.GetInt("gems") - prices[EncryptedPlayerPrefs.GetInt("click")] >= 0)
        {
            EncryptedPlayerPrefs.SetInt("gems", EncryptedPlayerPrefs.GetInt("gems")-prices[EncryptedPlayerPrefs.GetInt("click")]);
            SelectOn();
        }
        else
        {
            menu.ShopCanvasActive(true);           
        }
    }
    
    void SelectOn()
    {
        LockImage.SetActive(false);
        SelectButton.SetActive(true);
        UpgradeButton.SetActive(Convert());
        BuyButton.SetActive(false);
        // Persists the unlock so later checks in VerificationCar keep this car selectable.
        EncryptedPlayerPrefs.SetInt(EncryptedPlayerPrefs.GetInt("click") + "valid", EncryptedPlayerPrefs.GetInt("click"));
    }
    void BuyOn()
    {
        LockImage.SetActive(true);
        SelectButton.SetActive(false);
        UpgradeButton.SetActive(false);
        BuyButton.SetActive(true);
    }
    bool Convert()
    {
        // Only the exact string "false" hides the upgrade button; any other value shows it.
        if (EncryptedPlayerPrefs.GetString("UpgradeButton")!= "false")
        {
            return true;
        }
        return false;
    }
}
