/*
 * Once per calendar day at start-up, schedules an Android notification 12 hours ahead with a
 * randomly chosen message, and asks a server whether a new-version notification should fire. The
 * stored "DateNow" string is the once-per-day gate. It is written right after the request
 * coroutine starts, before any reply, so a failed request is not retried that day. A reply with no
 * error and a body other than "0" schedules the update notice two seconds out.
 */
using Assets.SimpleAndroidNotifications;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace Assets.SimpleAndroidNotifications
{
    public class Notificateur : MonoBehaviour
    {
        public NotificationIcon icon;
        string ServerURL = "https://updates.example/Update.php";

        void Start()
        {
            DateTime dateNow = DateTime.Now.Date;
            if (PlayerPrefs.GetString("DateNow") != dateNow.ToString())
            {

                GetPlayersNumber();
                PlayerPrefs.SetString("DateNow", dateNow.ToString());
                NotificationManager.SendWithAppIcon(TimeSpan.FromHours(12), "Poly Fight", ReturnMessage(), Color.white, icon);
            }

        }
        string ReturnMessage()
        {
            string ch = string.Empty;
            // The integer overload of Random.Range excludes its upper bound, so this yields 0, 1
            // or 2 and one of the three cases always sets the message.
            switch (UnityEngine.Random.Range(0, 3))
            {
                case 0:
                    ch = "Play Now And Challenge Your Friends !";
                    break;
                case 1:
                    ch = "Don't Forget To Join Us !";
                    break;
                case 2:
                    ch = "Play Now And Be The Leader !";
                    break;
            }
            return ch;
        }
        public void GetPlayersNumber()
        {
            StartCoroutine(GetPlayersNumberControl());
        }

        IEnumerator GetPlayersNumberControl()
        {
            WWWForm form = new WWWForm();
            // Supplying a form, even an empty one, makes WWW send a POST, and the yield below
            // waits for it to finish.
            WWW www = new WWW(ServerURL, form);
            yield return www;
            if (string.IsNullOrEmpty(www.error) && www.text != "0")
            {
                NotificationManager.SendWithAppIcon(TimeSpan.FromSeconds(2), "Poly Fight", "New Version Available !!", Color.white, icon);
            }
        }


    }
}
