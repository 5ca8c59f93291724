/*
 * Keeps a color button in step with the saved vehicle and repaints every object tagged "Body" with
 * that vehicle's materials. Start polls CheckUpdate every half second, which refreshes the shared
 * Bodys array that ApplyColor, ResetColor and SelectBodys all read. The saved int "click" picks
 * the vehicle: it decides button visibility and which material set is used, and through
 * ConvertClickToGrabGround it gives the prefix of the per-vehicle keys. ColorNow stores the chosen
 * index in "MColor", charging gems for indices above 3, then calls ApplyColor, while ResetColor
 * restores the defaults.
 */
using UnityEngine;

public class ColorMenu : MonoBehaviour {
    /// <summary>
    /// The F, J and T pairs serve clicks 16, 6 and 15 through SetUpColor and SetDefaultColor; each
    /// has one default material and an array indexed by the saved color.
    /// </summary>
    public Material DefaultF;
    public Material[] MaterialF;
    public Material DefaultJ;
    public Material[] MaterialJ;
    public Material DefaultT;

    public Material[] MaterialT;

    /// <summary>
    /// The S arrays serve every other click: DefaultS is indexed by the number passed to
    /// DefaultColorNow, and MaterialS by "MColor".
    /// </summary>
    public Material[] DefaultS;

    public Material[] MaterialS;
    /// <summary>
    /// Rebuilt every 0.5 s by CheckUpdate and null until its first run, so the public methods check
    /// it before painting.
    /// </summary>
    GameObject[] Bodys;
    public GameObject ColorButton;
    MusicManager music;

    // Use this for initialization
    void Start () {

        ads = FindObjectOfType<unityads>();

        music = FindObjectOfType<MusicManager>();
        // Zero delay starts polling right away, so Bodys and the button are set almost at once and
        // then every 0.5 s.
        InvokeRepeating("CheckUpdate", 0, 0.5f);


    }
    void CheckUpdate()
    {
        Bodys = GameObject.FindGameObjectsWithTag("Body");

        ButtonSVerification();
    }
    void ButtonSVerification()
    {
        // With no bodies in the scene there is nothing to paint, so the button is hidden whatever
        // vehicle is saved.
        if (Bodys == null || Bodys.Length == 0)
        {
            ColorButton.SetActive(false);
            return;
        }
        // Only the listed click values show the button; 0 and any other value hide it here.
        switch (EncryptedPlayerPrefs.GetInt("click"))
        {
            case 1:
                ColorButton.SetActive(true);
                break;
            case 2:
                ColorButton.SetActive(true);
                break;
            case 3:
                ColorButton.SetActive(true);
                break;
            case 5:
                ColorButton.SetActive(true);
                break;
            case 6:
                ColorButton.SetActive(true);
                break;
            case 8:
                ColorButton.SetActive(true);
                break;

            case 13:
                ColorButton.SetActive(true);
                break;

            case 14:
                ColorButton.SetActive(true);
                break;

            case 15:
                ColorButton.SetActive(true);
                break;

            case 16:
                ColorButton.SetActive(true);
                break;

            case 17:
                ColorButton.SetActive(true);
                break;

            default:
                ColorButton.SetActive(false);
                break;

        }

        // This second check can override the switch. The key is the click value plus "valid", e.g.
        // click 5 reads "5valid". When it is 0, the button shows only for click 0 and hides for
        // all others. When it is nonzero the switch result stands, so click 0 then stays hidden.
        if (EncryptedPlayerPrefs.GetInt(EncryptedPlayerPrefs.GetInt("click")+"valid")==0)
        {
            if (EncryptedPlayerPrefs.GetInt("click") == 0)
                {
                ColorButton.SetActive(true);
            }
            else
            {
                ColorButton.SetActive(false);
                
            }
        }

    }
    /// <summary>
    /// Restores the default material for the current vehicle, marks "&lt;prefix&gt;ResetColor" as
    /// "Yes", shows an ad and plays a sound. For the S set, DefaultColorNow first rewrites MColor
    /// to the default index, e.g. click 5 stores 4 and paints DefaultS[4]. Clicks 6, 15 and 16 use
    /// their single default material and leave MColor alone. Click 0 and unlisted values paint
    /// nothing.
    /// </summary>
    public void ResetColor()
    {
        if (Bodys == null || Bodys.Length == 0)
        {
            return;
        }
        ads.showAd();
        
        PlayerPrefs.SetString(ConvertClickToGrabGround()+ "ResetColor", "Yes");
        switch (EncryptedPlayerPrefs.GetInt("click"))
        {
           

            case 1:
                SetDefaultColor(false, false, false, DefaultColorNow(0));
                break;

            case 2:
                SetDefaultColor(false, false, false, DefaultColorNow(1));
                break;

            case 3:
                SetDefaultColor(false, false, false, DefaultColorNow(2));

                break;
            case 5:
                SetDefaultColor(false, false, false, DefaultColorNow(4));
                break;
            case 6:
                SetDefaultColor(false, true, false, PlayerPrefs.GetInt("MColor"));
                break;

            case 8:
                SetDefaultColor(false, false, false, DefaultColorNow(5));
                break;
            case 13:
                SetDefaultColor(false, false, false, DefaultColorNow(10));
                break;
            case 14:
                SetDefaultColor(false, false, false, DefaultColorNow(6));
                break;

            case 15:
                SetDefaultColor(false, false, true, PlayerPrefs.GetInt("MColor"));
                break;

            case 16:
                SetDefaultColor(true, false, false, PlayerPrefs.GetInt("MColor"));
                break;
            case 17:
                SetDefaultColor(false, false, false, DefaultColorNow(8));
                break;
        }
        music.MusicPlay(2);



    }

    /// <summary>
    /// Paints the current vehicle with the index saved in "MColor": click 6 uses MaterialJ, 15
    /// MaterialT, 16 MaterialF and every other listed value MaterialS. Unlisted clicks still show
    /// the ad, write "ResetColor" as "No" and play the sound, but paint nothing. MColor must lie
    /// within the chosen array.
    /// </summary>
    public void ApplyColor()
    {

        if (Bodys == null || Bodys.Length == 0)
        {
            return;
        }
        ads.showAd();
        PlayerPrefs.SetString(ConvertClickToGrabGround() + "ResetColor", "No");
        switch (EncryptedPlayerPrefs.GetInt("click"))
        {
            case 0:
            case 1:
                SetUpColor(false, false, false, PlayerPrefs.GetInt("MColor"));
                break;

            case 2:
                SetUpColor(false, false, false, PlayerPrefs.GetInt("MColor"));
                break;

            case 3:
                SetUpColor(false, false, false, PlayerPrefs.GetInt("MColor"));
                break;
            case 5:
                SetUpColor(false, false, false, PlayerPrefs.GetInt("MColor"));
                break;
            case 6:
                SetUpColor(false, true, false, PlayerPrefs.GetInt("MColor"));

                break;

            case 8:
                SetUpColor(false, false, false, PlayerPrefs.GetInt("MColor"));
                break;

            case 13:
                SetUpColor(false, false, false, PlayerPrefs.GetInt("MColor"));
                break;
            case 14:
                SetUpColor(false, false, false, PlayerPrefs.GetInt("MColor"));

                break;

            case 15:
                SetUpColor(false, false, true, PlayerPrefs.GetInt("MColor"));

                break;

            case 16:
                SetUpColor(true, false, false, PlayerPrefs.GetInt("MColor"));

                break;
            case 17:
                SetUpColor(false, false, false, PlayerPrefs.GetInt("MColor"));

                break;
        }
        music.MusicPlay(2);
    }

    /// <summary>
    /// Callers pass at most one true flag, and all false selects the S set. If two flags were true,
    /// no branch would match and nothing would be painted.
    /// </summary>
    void SetUpColor(bool first, bool jeep, bool Tank, int color)
    {
        if (first && !jeep && !Tank)
        {
            SelectBodys(MaterialF[color]);
        }
        if (jeep && !first && !Tank)
        {
            SelectBodys(MaterialJ[color]);
        }
        if (Tank && !jeep && !first)
        {
            SelectBodys(MaterialT[color]);
        }
        if (!jeep && !first && !Tank)
        {
            SelectBodys(MaterialS[color]);
        }


    }
    /// <summary>
    /// Mirrors SetUpColor for defaults. color only indexes DefaultS, since the F, J and T defaults
    /// are single materials.
    /// </summary>
    void SetDefaultColor(bool first, bool jeep, bool Tank, int color)
    {
        if (first && !jeep && !Tank)
        {
            SelectBodys(DefaultF);
        }
        if (jeep && !first && !Tank)
        {
            SelectBodys(DefaultJ);
        }
        if (Tank && !jeep && !first)
        {
            SelectBodys(DefaultT);
        }
        if (!jeep && !first && !Tank)
        {
            SelectBodys(DefaultS[color]);
        }


    }

    /// <summary>
    /// Renderer.materials returns a copy of the array, so each edited array is assigned back for
    /// the change to show. Bodys must already be filled, which the callers check.
    /// </summary>
    public void SelectBodys(Material d)
    {
        Material[] mt = null;
        for (int a = 0; a < Bodys.Length; a++)
        {
            mt = Bodys[a].GetComponent<Renderer>().materials;

            // Click 6 replaces every material slot. Clicks 13 and 14 replace only slot 1, so their
            // renderers need at least two materials. All other clicks set the renderer's first
            // material through .material.
            if (EncryptedPlayerPrefs.GetInt("click") == 6 || EncryptedPlayerPrefs.GetInt("click") == 14 || EncryptedPlayerPrefs.GetInt("click") == 13)
            {
                if (EncryptedPlayerPrefs.GetInt("click") == 6)
                {
                    for (int i = 0; i < mt.Length; i++)
                    {
                        mt[i] = d;
                    }
                    Bodys[a].GetComponent<Renderer>().materials = mt;
                }
                else
                {
                    mt[1] = d;
                    Bodys[a].GetComponent<Renderer>().materials = mt;
                }
            }
            else
            {
                Bodys[a].GetComponent<Renderer>().material = d;
            }
          

        }
    }

    /// <summary>
    /// Saves x as the chosen color and applies it. Indices 0-3 are free. Above 3, a color is bought
    /// once per vehicle: if "&lt;prefix&gt;ColorSelected&lt;x&gt;" is 0 and gems are at least 5, x
    /// is stored there (nonzero, since x &gt; 3) and 5 gems are taken. Otherwise the shop canvas
    /// opens and nothing changes. Example: click 1, gems 7 and x 4 leave gems at 2 and set
    /// "2ColorSelected4" to 4.
    /// </summary>
    public void ColorNow(int x)
    {

        if (x > 3)
        {
            if (EncryptedPlayerPrefs.GetInt(ConvertClickToGrabGround() + "ColorSelected" + x) == 0)
            {
                if (EncryptedPlayerPrefs.GetInt("gems") - 5 >= 0)
                {
                    EncryptedPlayerPrefs.SetInt(ConvertClickToGrabGround() + "ColorSelected" + x, x);
                    EncryptedPlayerPrefs.SetInt("gems", EncryptedPlayerPrefs.GetInt("gems") - 5);
                    PlayerPrefs.SetString(ConvertClickToGrabGround() + "ApplyColor", "Yes");

                    // For clicks 1 and 5, index 6 is stored as 7, so that choice paints
                    // MaterialS[7]. Other x values, and every x on other vehicles, are stored
                    // unchanged.
                    if (EncryptedPlayerPrefs.GetInt("click") == 5 || EncryptedPlayerPrefs.GetInt("click") == 1)
                    {
                        if (x == 6)
                        {
                            PlayerPrefs.SetInt("MColor", x + 1);
                            PlayerPrefs.SetInt(ConvertClickToGrabGround() + "MColor", x + 1);
                        }
                        else
                        {
                            PlayerPrefs.SetInt("MColor", x);
                            PlayerPrefs.SetInt(ConvertClickToGrabGround() + "MColor", x);
                        }
                    }
                    else
                    {
                        PlayerPrefs.SetInt("MColor", x);
                        PlayerPrefs.SetInt(ConvertClickToGrabGround() + "MColor", x);
                    }
                    ApplyColor();
                }
                else
                {
                    MenuScript m = FindObjectOfType<MenuScript>();
                    m.ShopCanvasActive(true);
                }
            }
            else
            {
                PlayerPrefs.SetString(ConvertClickToGrabGround() + "ApplyColor", "Yes");
                if (EncryptedPlayerPrefs.GetInt("click") == 5 || EncryptedPlayerPrefs.GetInt("click") == 1)
                {
                    if (x == 6)
                    {
                        PlayerPrefs.SetInt("MColor", x + 1);
                        PlayerPrefs.SetInt(ConvertClickToGrabGround() + "MColor", x + 1);
                    }
                    else
                    {
                        PlayerPrefs.SetInt("MColor", x);
                        PlayerPrefs.SetInt(ConvertClickToGrabGround() + "MColor", x);
                    }
                }
                else
                {
                    PlayerPrefs.SetInt("MColor", x);
                    PlayerPrefs.SetInt(ConvertClickToGrabGround() + "MColor", x);
                }
                ApplyColor();
            }
        }
        else
        {
            // Free colors skip the ownership check but still write both the global and the
            // prefixed MColor.
            PlayerPrefs.SetString(ConvertClickToGrabGround() + "ApplyColor", "Yes");
            PlayerPrefs.SetInt("MColor", x);
            PlayerPrefs.SetInt(ConvertClickToGrabGround() + "MColor", x);
            ApplyColor();
        }

    }
    /// <summary>
    /// Writes x as the current color and returns it unchanged, so it can be passed straight into
    /// SetDefaultColor. It also marks "&lt;prefix&gt;ApplyColor" as "No".
    /// </summary>
    public int DefaultColorNow(int x)
    {
        PlayerPrefs.SetString(ConvertClickToGrabGround() + "ApplyColor", "No");
        PlayerPrefs.SetInt(ConvertClickToGrabGround() + "MColor", x);
        PlayerPrefs.SetInt("MColor", x);

        return x;

    }
    /// <summary>
    /// Maps click to the number used as a prefix for per-vehicle keys, so each vehicle keeps its
    /// own color and purchases. Most values shift by one (5 gives 6), while 13 to 17 map to 15, 16,
    /// 17, 19 and 20. Values not listed, such as 4, give 0 and so share the "0..." keys.
    /// </summary>
    public int ConvertClickToGrabGround()

    {
        int y = 0;
        switch (EncryptedPlayerPrefs.GetInt("click"))
        {
            case 0:
                y = 1;

                break;


            case 1:
                y = 2;

                break;


            case 2:
                y = 3;
                break;
            case 3:
                y = 4;
                break;
            case 5:
                y = 6;
                break;
            case 6:
                y = 7;
                break;
            case 8:
                y = 9;
                break;
            case 13:
                y = 15;
                break;
            case 14:
                y = 16;
                break;
            case 15:
                y = 17;
                break;
            case 16:
                y = 19;
                break;
            case 17:
                y = 20;
                break;

        }

        return y;

    }
   
    /// <summary>
    /// Found in Start; ResetColor and ApplyColor call showAd on it.
    /// </summary>
    unityads ads;

}
