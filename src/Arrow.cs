/*
 * Chooses and shows the arrow skin whose index is stored under "Arrow" in EncryptedPlayerPrefs. In
 * play mode (menu false), Start puts the sprite on a SpriteRenderer, tints the joystick and scales
 * the sprite. In menu mode it shows the sprite on a UI Image, and Apply and Default change the
 * stored choice.
 */
using UnityEngine;
using UnityEngine.UI;

public class Arrow : MonoBehaviour
{

    public Sprite[] images;

    public Image Affichage;
    public GameObject Joystique;
    public SpriteRenderer image;
    int count;

    public bool menu;
    MenuScript menuScript;

    void Awake()
    {
        EncryptedPlayerPrefs.IntialisationStart();
    }

    void Start()
    {
        if (!menu)
        {
            image.sprite = images[EncryptedPlayerPrefs.GetInt("Arrow")];
            JoysitqueColor();
            ImageSize();
        }
        else
        {
            menuScript = FindObjectOfType(typeof(MenuScript)) as MenuScript;
            Affichage.sprite = images[EncryptedPlayerPrefs.GetInt("Arrow")];
        }
    }

    /// <summary>
    /// Needs menu mode, because menuScript is only found in that branch. A skin whose ownership key
    /// is 0 costs 5 gems: with 7 gems the buy leaves 2 and records ownership, while with 4 gems 4 -
    /// 5 &lt; 0 opens the shop instead. Owned skins are selected for free.
    /// </summary>
    public void Apply(int i)
    {
        
        if (EncryptedPlayerPrefs.GetInt(i + "Arrow") == 0)
        {
            if(EncryptedPlayerPrefs.GetInt("gems") - 5 >= 0)
            {
                EncryptedPlayerPrefs.SetInt("gems", EncryptedPlayerPrefs.GetInt("gems") - 5);
                EncryptedPlayerPrefs.SetInt(i + "Arrow", i);
                EncryptedPlayerPrefs.SetInt("Arrow", i);
                Affichage.sprite = images[EncryptedPlayerPrefs.GetInt("Arrow")];
            }
            else
            {
                menuScript.ShopCanvasActive(true);
            }
            
        }
        else
        {
            EncryptedPlayerPrefs.SetInt("Arrow", i);
            Affichage.sprite = images[EncryptedPlayerPrefs.GetInt("Arrow")];
        }

    }
    public void Default()
    {
        EncryptedPlayerPrefs.SetInt("Arrow", 0);
        Affichage.sprite = images[EncryptedPlayerPrefs.GetInt("Arrow")];
    }

    void JoysitqueColor()
    {
        Color32 j = Joystique.GetComponent<Image>().color;
        // Indices 0 to 5 each get a colour with alpha 220; any other index keeps the joystick's
        // current colour.
        switch (EncryptedPlayerPrefs.GetInt("Arrow"))
        {
            case 0:
                j = new Color32(255, 255, 255, 220);
                break;
            case 1:
                j = new Color32(157, 2, 30, 220);
                break;
            case 2:
                j = new Color32(2, 161, 227, 220);
                break;
            case 3:
                j = new Color32(255, 105, 3, 220);
                break;
            case 4:
                j = new Color32(233, 233, 235, 220);
                break;
            case 5:
                j = new Color32(133, 200, 29, 220);
                break;
        }
        Joystique.GetComponent<Image>().color = j;
    }

    void ImageSize()
    {
        // Sprite 0 is scaled to 4.16 with z kept at 1; every other index uses a uniform 2.
        switch (EncryptedPlayerPrefs.GetInt("Arrow"))
        {
            case 0:
                image.transform.localScale = new Vector3(4.16f, 4.16f, 1f);
                break;
            default:
                image.transform.localScale = new Vector3(2f, 2f, 2f);
                break;

        }

    }

}
