/*
 * Gives a networked tank a limited-use invisibility ability driven by a UI button, with uses and
 * remaining time kept in EncryptedPlayerPrefs under keys prefixed by numero. On the local player,
 * Update starts the effect when the button is pressed and uses remain, then counts the stored time
 * down. While time remains, the Cmd/Rpc pair hides the composant objects on all clients and the
 * Hiden objects are shown locally. On expiry it reverses both and plays a particle burst.
 * RefreshImage dims the button once no uses remain.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using UnityEngine.Networking;

public class Invisible : NetworkBehaviour {



	public int numero;
	public int hitNumber;
	public GameObject[] composant;

	public GameObject[] Hiden;
	public float count;
	public ParticleSystem Explosion;
	bool ok;
	bool ok2;
	public string ButtonName;
	GameObject button;
	public AudioClip clip;
	AudioSource audios;
	/// <summary>
	/// Called in Awake so it runs before the EncryptedPlayerPrefs reads in Start and Update.
	/// </summary>
	void Awake(){
		EncryptedPlayerPrefs.IntialisationStart ();	
	}

	void Start () {
		if (!NetworkServer.active) {
			ValidationPrefs ();
		}
		// Reuses the audio source from TankShooting for the activation sound, so this object needs
		// that component.
		audios=GetComponent<TankShooting> ().m_ShootingAudio;
		

		if (!isLocalPlayer)
			return;
		Init ();


		InvokeRepeating ("RefreshImage", 0, 1);


		HiddenSetActive (false);
		ok = false;
		ok2 = true;
		ValidationPrefs ();
	}

	void Update () {


		if (!isLocalPlayer)
			return;

		if (CrossPlatformInputManager.GetButtonDown (ButtonName)) {

			
			// A non-zero validation key means ValidationPrefs has seeded the count and time keys;
			// !ok stops a press during an active period from spending another use.
			if (EncryptedPlayerPrefs.GetInt (numero + "InvisibleValidation") != 0) {
				if (EncryptedPlayerPrefs.GetInt (numero + "InvisibleCount") > 0 && !ok) {
					audios.volume = 0.7f;
					audios.clip = clip;
					audios.Play ();
					ok = true;
					EncryptedPlayerPrefs.SetInt (numero + "InvisibleCount", EncryptedPlayerPrefs.GetInt (numero + "InvisibleCount") - 1);
				}
			}
		}


		if (ok) {
			
			// While time remains, each frame subtracts deltaTime and keeps composant hidden on
			// every client; for example, count 5 gives about five seconds.
			if (EncryptedPlayerPrefs.GetFloat (numero + "InvisibleTime") > 0) {
				EncryptedPlayerPrefs.SetFloat (numero + "InvisibleTime", EncryptedPlayerPrefs.GetFloat (numero + "InvisibleTime") - Time.deltaTime);



				CmdSetMeInvisible (false);

				HiddenSetActive (true);

			} else {
				// ok2 is reset to true only in the idle branch, so InstantiationParticle plays at
				// most once per activation on this instance.
				CmdInstantiationParticle ();
				CmdSetMeInvisible (true);
				HiddenSetActive (false);
				ok = false;

			}

		} else {
			ok2 = true;
			// While idle, the remaining time is reset every frame to InvisibleSaveTime, so each
			// activation starts with the full duration.
			EncryptedPlayerPrefs.SetFloat (numero + "InvisibleTime", EncryptedPlayerPrefs.GetFloat (numero + "InvisibleSaveTime"));
		}

	}




	/// <summary>
	/// Runs on the server and relays to every client through the ClientRpc, so each copy of this
	/// tank toggles composant.
	/// </summary>
	[Command]
	public void CmdSetMeInvisible(bool x) {


		RpcSetMeInvisibler (x);
	}
	[ClientRpc]
	void RpcSetMeInvisibler(bool x) {
		ComposantSetActive (x);

	}
	void ComposantSetActive(bool x) {


		for (int i = 0; i < composant.Length; i++) {
			
				
			composant [i].SetActive (x);
			


		}
	}

	[Command]
	public void CmdInstantiationParticle(){

		RpcInstantiationParticle ();
	}
	[ClientRpc]
	void RpcInstantiationParticle(){
		InstantiationParticle ();
	}
	void InstantiationParticle(){
		if (ok2) {
			Vector3 pos = transform.position;
			pos.y += 1.4f;
			var graffInstance = Instantiate (Explosion, pos, Explosion.transform.rotation);
			graffInstance.Play ();
			Destroy (graffInstance.gameObject, 1.5f);
			ok2 = false;
		}

	}
	void HiddenSetActive(bool x) {
		for (int i = 0; i < Hiden.Length; i++) {
			Hiden [i].SetActive (x);
		}

	}

	/// <summary>
	/// Seeds the keys once per numero: a validation marker, uses from hitNumber, duration from
	/// count, and a saved copy of the duration that Update resets from.
	/// </summary>
	void ValidationPrefs(){
		if (EncryptedPlayerPrefs.GetInt (numero + "InvisibleValidation") == 0) {
			EncryptedPlayerPrefs.SetInt (numero + "InvisibleValidation", 1);
			EncryptedPlayerPrefs.SetInt (numero + "InvisibleCount", hitNumber);
			EncryptedPlayerPrefs.SetFloat (numero + "InvisibleTime", count);
			EncryptedPlayerPrefs.SetFloat (numero + "InvisibleSaveTime", EncryptedPlayerPrefs.GetFloat (numero + "InvisibleTime"));
		}
	}
	void Init(){
	
		// Keeps the last ButtonHandler whose Name matches; if none matches, button stays null and
		// RefreshImage returns at once.
		ButtonHandler[] but=FindObjectsOfType<ButtonHandler> ();
		for (int i = 0; i < but.Length; i++) {
			if (but [i].Name == ButtonName) {
				button = but [i].gameObject;


			}
		}

	
	}
	void RefreshImage(){


		if (button == null)
			return;

		
		if (!isLocalPlayer)
			return;




		Color32 _color= button.GetComponent<Image>().color;

		// Color32 alpha runs from 0 to 255, so 150 makes the button partly transparent when no
		// uses are left.
		if (EncryptedPlayerPrefs.GetInt (numero + "InvisibleCount") > 0) 
			_color.a=255;
		else 
			_color.a=150;

		


		button.GetComponent<Image> ().color=_color;







	}


}
