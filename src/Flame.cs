/*
 * Lets the local player fire a networked particle effect with the input button called Name. It
 * fires only while the validation flag stored for numero is nonzero and its stored count is above
 * zero, and each shot takes one off the count. The shot goes through a server Command that calls a
 * ClientRpc.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityStandardAssets.CrossPlatformInput;

public class Flame : NetworkBehaviour {
	public int numero;
	public int hitNumber;
	public Transform shootPosi;
	public ParticleSystem bombe;
	private GameObject flame;
	public string Name;
	// Use this for initialization
	void Awake(){

		// Awake runs before Start, so this initialisation happens before ValidationPrefs writes
		// its keys.
		EncryptedPlayerPrefs.IntialisationStart ();

	}
	void Start () {
		ValidationPrefs ();

	}

	// Update is called once per frame
	void Update () {

		if (!isLocalPlayer) {
			return;
		}

		if(CrossPlatformInputManager.GetButtonDown (Name) && EncryptedPlayerPrefs.GetInt(numero+"FlameValidation") != 0){
			if (EncryptedPlayerPrefs.GetInt(numero+"FlameCount")>0)
			{
				CmdSetBombe (); 
				EncryptedPlayerPrefs.SetInt(numero+"FlameCount",EncryptedPlayerPrefs.GetInt(numero+"FlameCount")-1);

			}
		}
		

	}

	/// <summary>
	/// Runs on the server and calls the ClientRpc, so every client plays the shot.
	/// </summary>
	[Command]
	public void CmdSetBombe(){

		RpcSetBombe_To_Clients ();

	}


	[ClientRpc]
	void RpcSetBombe_To_Clients(){

		ParticleSystem Bombe;

		Bombe = Instantiate (bombe, shootPosi.position, shootPosi.rotation);

		Bombe.gameObject.name = this.GetComponent<CarName>().pName;

		Bombe.Play();

		// Each client spawns its own copy at shootPosi, named after this object's pName, and
		// destroys it 4.5 seconds later.
		Destroy (Bombe.gameObject, 4.5f); 


	}

	void ValidationPrefs(){
		EncryptedPlayerPrefs.SetInt (numero + "FlameValidation", 0);

		if (EncryptedPlayerPrefs.GetInt (numero + "FlameValidation") == 0) {

			EncryptedPlayerPrefs.SetInt (numero + "FlameValidation", 1);
			EncryptedPlayerPrefs.SetInt (numero + "FlameCount", hitNumber);

		} 
	}
}
