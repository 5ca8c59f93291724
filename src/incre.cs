/*
 * Every half second, while the string key thismf equals "off", compares the stored coins, gems,
 * level and troph values with their my-prefixed snapshots. Any difference calls
 * SaveCloud.OpenSave(true) and copies the value into the snapshot. Coin and gem changes also play
 * music 4 for a gain or 3 for a loss. A troph increase is also passed to UnlockLeaderBoard.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Networking;

public class incre : MonoBehaviour {

	SaveCloud savecloud;
	MusicManager music;



	void Start () {

		// Runs in Start before the repeating CheckUpdate begins reading the preferences.
		EncryptedPlayerPrefs.IntialisationStart ();
		// Both are looked up once, and CheckNew calls into them, so the scene needs a SaveCloud
		// and a MusicManager.
		savecloud=FindObjectOfType<SaveCloud>();
		music=FindObjectOfType<MusicManager>();
		InvokeRepeating("CheckUpdate",0f,0.5f);


	}
	void CheckUpdate(){
		if (EncryptedPlayerPrefs.GetString ("thismf") == "off") {
			CheckNew ();



		}
	}
	void CheckNew(){


		if (EncryptedPlayerPrefs.GetInt ("coins") > EncryptedPlayerPrefs.GetInt ("mycoins")) {

			savecloud.OpenSave(true);
			music.MusicPlay (4);

			// Updating the snapshot makes each change fire once; for example, coins going from 500
			// to 800 saves once and plays 4, and the next tick finds them equal.
			EncryptedPlayerPrefs.SetInt ("mycoins", EncryptedPlayerPrefs.GetInt ("coins"));
		}

		if (EncryptedPlayerPrefs.GetInt ("coins") < EncryptedPlayerPrefs.GetInt ("mycoins")) {

			savecloud.OpenSave(true);
			music.MusicPlay (3);

			EncryptedPlayerPrefs.SetInt ("mycoins", EncryptedPlayerPrefs.GetInt ("coins"));
		}

		if (EncryptedPlayerPrefs.GetInt ("gems") > EncryptedPlayerPrefs.GetInt ("mygems")) {

			savecloud.OpenSave(true);
			music.MusicPlay (4);

			EncryptedPlayerPrefs.SetInt ("mygems", EncryptedPlayerPrefs.GetInt ("gems"));
		}

		if (EncryptedPlayerPrefs.GetInt ("gems") < EncryptedPlayerPrefs.GetInt ("mygems")) {

			savecloud.OpenSave(true);
			music.MusicPlay (3);

			EncryptedPlayerPrefs.SetInt ("mygems", EncryptedPlayerPrefs.GetInt ("gems"));
		}

		if (EncryptedPlayerPrefs.GetInt ("level") > EncryptedPlayerPrefs.GetInt ("mylevel")) {

			savecloud.OpenSave(true);

			EncryptedPlayerPrefs.SetInt ("mylevel", EncryptedPlayerPrefs.GetInt ("level"));
		}

		if (EncryptedPlayerPrefs.GetInt ("level") < EncryptedPlayerPrefs.GetInt ("mylevel")) {

			savecloud.OpenSave(true);

			EncryptedPlayerPrefs.SetInt ("mylevel", EncryptedPlayerPrefs.GetInt ("level"));
		}

		if (EncryptedPlayerPrefs.GetInt ("troph") > EncryptedPlayerPrefs.GetInt ("mytroph")) {

			savecloud.OpenSave(true);

			EncryptedPlayerPrefs.SetInt ("mytroph", EncryptedPlayerPrefs.GetInt ("troph"));
			// Only increases reach the leaderboard; a decrease just resyncs mytroph.
			savecloud.UnlockLeaderBoard (EncryptedPlayerPrefs.GetInt ("troph"));
		}

		if (EncryptedPlayerPrefs.GetInt ("troph") < EncryptedPlayerPrefs.GetInt ("mytroph")) {

			savecloud.OpenSave(true);

			EncryptedPlayerPrefs.SetInt ("mytroph", EncryptedPlayerPrefs.GetInt ("troph"));
		}


	}


 }
