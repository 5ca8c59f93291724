/*
 * Every half second, converts pending kills into level points and coins, then grants a one-off
 * coin and gem reward when the level passes the threshold for the current trophy count, and
 * finally copies level, gems, coins and trophies into four UI texts. All of this state lives in
 * EncryptedPlayerPrefs keys, so other scripts that write "kills" feed this loop. Awake initialises
 * the prefs store before Start schedules the first poll.
 */
using UnityEngine;
using UnityEngine.UI;

public class achievement : MonoBehaviour
{
    public Text gemsT;
    public Text levelT;
    public Text coinsT;
    public Text TrophT;
    private SaveCloud saveCloud;

    /// <summary>
    /// Runs before Start, so the store is ready before the first CheckUpdate reads from it.
    /// </summary>
    void Awake()
    {
        EncryptedPlayerPrefs.IntialisationStart();
    }

    // Use this for initialization
    void Start()
    {
        // The method is found by name through a string, so renaming CheckUpdate breaks the call
        // silently; the first call is immediate, then every 0.5 s.
        InvokeRepeating("CheckUpdate", 0, 0.5f);
        saveCloud = FindObjectOfType<SaveCloud>();
    }

    void CheckUpdate()
    {
        // Each kill is worth 5 level points and 1 coin; for example 3 kills add 15 to level and 3
        // coins, and kills is then cleared so they are not counted twice.
        if (EncryptedPlayerPrefs.GetInt("kills") != 0)
        {
            EncryptedPlayerPrefs.SetInt("level", EncryptedPlayerPrefs.GetInt("level") + EncryptedPlayerPrefs.GetInt("kills") * 5);
            EncryptedPlayerPrefs.SetInt("coins", EncryptedPlayerPrefs.GetInt("coins") + EncryptedPlayerPrefs.GetInt("kills"));
            EncryptedPlayerPrefs.SetInt("kills", 0);
        }

        // Each tier needs an exact trophy count and resets level to 0 when it pays out, so the
        // later checks in this call fail and at most one reward is granted per poll. For example,
        // level 25 with 0 trophies gives +100 coins, +5 gems and 1 trophy.
        if (EncryptedPlayerPrefs.GetInt("level") > 24 && EncryptedPlayerPrefs.GetInt("troph") == 0)
        {
            EncryptedPlayerPrefs.SetInt("coins", EncryptedPlayerPrefs.GetInt("coins") + 100);
            EncryptedPlayerPrefs.SetInt("gems", EncryptedPlayerPrefs.GetInt("gems") + 5);
            EncryptedPlayerPrefs.SetInt("troph", EncryptedPlayerPrefs.GetInt("troph") + 1);
            EncryptedPlayerPrefs.SetInt("level", 0);
        }
        if (EncryptedPlayerPrefs.GetInt("level") > 74 && EncryptedPlayerPrefs.GetInt("troph") == 1)
        {

            EncryptedPlayerPrefs.SetInt("coins", EncryptedPlayerPrefs.GetInt("coins") + 150);
            EncryptedPlayerPrefs.SetInt("gems", EncryptedPlayerPrefs.GetInt("gems") + 10);
            EncryptedPlayerPrefs.SetInt("troph", EncryptedPlayerPrefs.GetInt("troph") + 1);
            EncryptedPlayerPrefs.SetInt("level", 0);
        }
        if (EncryptedPlayerPrefs.GetInt("level") > 124 && EncryptedPlayerPrefs.GetInt("troph") == 2)
        {
            EncryptedPlayerPrefs.SetInt("coins", EncryptedPlayerPrefs.GetInt("coins") + 300);
            EncryptedPlayerPrefs.SetInt("gems", EncryptedPlayerPrefs.GetInt("gems") + 20);
            EncryptedPlayerPrefs.SetInt("troph", EncryptedPlayerPrefs.GetInt("troph") + 1);
            EncryptedPlayerPrefs.SetInt("level", 0);
        }
        if (EncryptedPlayerPrefs.GetInt("level") > 249 && EncryptedPlayerPrefs.GetInt("troph") == 3)
        {
            EncryptedPlayerPrefs.SetInt("coins", EncryptedPlayerPrefs.GetInt("coins") + 600);
            EncryptedPlayerPrefs.SetInt("gems", EncryptedPlayerPrefs.GetInt("gems") + 50);
            EncryptedPlayerPrefs.SetInt("troph", EncryptedPlayerPrefs.GetInt("troph") + 1);
            EncryptedPlayerPrefs.SetInt("level", 0);
        }
        if (EncryptedPlayerPrefs.GetInt("level") > 499 && EncryptedPlayerPrefs.GetInt("troph") == 4)
        {
            EncryptedPlayerPrefs.SetInt("coins", EncryptedPlayerPrefs.GetInt("coins") + 800);
            EncryptedPlayerPrefs.SetInt("gems", EncryptedPlayerPrefs.GetInt("gems") + 100);
            EncryptedPlayerPrefs.SetInt("troph", EncryptedPlayerPrefs.GetInt("troph") + 1);
            EncryptedPlayerPrefs.SetInt("level", 0);
        }
        // From 5 trophies upward this last tier repeats every time level passes 525, adding
        // another trophy each time.
        if (EncryptedPlayerPrefs.GetInt("level") > 525 && EncryptedPlayerPrefs.GetInt("troph") > 4)
        {
            EncryptedPlayerPrefs.SetInt("coins", EncryptedPlayerPrefs.GetInt("coins") + 850);
            EncryptedPlayerPrefs.SetInt("gems", EncryptedPlayerPrefs.GetInt("gems") + 120);
            EncryptedPlayerPrefs.SetInt("troph", EncryptedPlayerPrefs.GetInt("troph") + 1);
            EncryptedPlayerPrefs.SetInt("level", 0);
        }
        TextAchiev();
    }

    /// <summary>
    /// Display only: it reads the stored values and writes no state.
    /// </summary>
    void TextAchiev()
    {
        levelT.text = EncryptedPlayerPrefs.GetInt("level").ToString();
        gemsT.text = EncryptedPlayerPrefs.GetInt("gems").ToString();
        coinsT.text = EncryptedPlayerPrefs.GetInt("coins").ToString();
        TrophT.text = EncryptedPlayerPrefs.GetInt("troph").ToString();
    }

}
