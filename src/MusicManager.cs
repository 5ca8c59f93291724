/*
 * Plays UI sound effects and background music. Start sets the effects volume from the "Sound"
 * pref. Outside the menu it picks the scene track from the "Sscene" pref.
 */
using UnityEngine;
using UnityEngine.UI;
public class MusicManager : MonoBehaviour {
    public AudioClip[] clips;
    public AudioSource audio;
    public AudioSource audioGame;
    public AudioClip[] Sceneclips;
    public bool ismenu;
    public void MusicPlay(int i)
    {
        audio.PlayOneShot(clips[i]);
    }
    // Use this for initialization
    void Start ()
    {
        // Any value other than "on" or "off", including an unset pref, leaves the inspector volume
        // unchanged.
        switch (PlayerPrefs.GetString("Sound"))
        {
            case "on":
                audio.volume = 1f;
                break;
            case "off":
                audio.volume = 0f;
                break;

        }
        if (ismenu)
        {
            return;
        }
        CheckSceneForUpload();
       
    }
    void CheckSceneForUpload()
    {
        // Sceneclips must be ordered city, snow, desert, forest. An unknown scene keeps the
        // assigned clip, which is still played.
        switch (PlayerPrefs.GetString("Sscene"))
        {
            case "city":
                audioGame.clip = Sceneclips[0];
                break;
            case "snow":
                audioGame.clip = Sceneclips[1];
                break;
            case "desert":
                audioGame.clip = Sceneclips[2];
                break;
            case "forest":
                audioGame.clip = Sceneclips[3];
                break;

        }
        audioGame.Play();
    }

}
