/*
 * Fires a limited supply of networked missiles, keeping the remaining shots in
 * EncryptedPlayerPrefs under keys prefixed with numero. A local button press sends a command to
 * the server, which has every client spawn the missile, while the count is decremented only on the
 * local side. A once-per-second check dims the button when no shots remain.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class Missile2Lancher : NetworkBehaviour 
{

	public int numero;
	public int hitNumber;

	public Transform shootPosi;
	public Rigidbody missile;
	public string ButtonName;
	private GameObject button;

	public AudioClip clip;
	private AudioSource audios;
	
	
	private bool shoot;

	
	void Awake  ()
	{
		EncryptedPlayerPrefs.IntialisationStart();
	} 
	
	void Start () 
	{
		if (!NetworkServer.active) 
		{
			Test ();	
			ValidationPrefs();
		}
		
		// The shot sound reuses the tank's shooting AudioSource, so playing it replaces whatever
		// clip that source held.
		audios = GetComponent<TankShooting>().m_ShootingAudio;
		
		if (!isLocalPlayer)
		{

			return;
		}

		Init ();

		// Runs RefreshImage at once and then every second, so the button's alpha follows the
		// stored count.
		InvokeRepeating("RefreshImage", 0.0f, 1.0f);

		Test ();
		ValidationPrefs();
	}
	
	void Update () 
	{
		if (!isLocalPlayer)
		{
			return;
		}

		else if (UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.GetButtonDown(ButtonName))  
		{
			// Both keys are written by ValidationPrefs in Start; a zero validation flag means the
			// count was never seeded, so no shot is allowed.
			if(EncryptedPlayerPrefs.GetInt(numero + "Missile2LancherValidation") != 0 && EncryptedPlayerPrefs.GetInt(numero + "Missile2LancherCount") >0)
			{
				CmdSetFire();
				
				EncryptedPlayerPrefs.SetInt(numero + "Missile2LancherCount", EncryptedPlayerPrefs.GetInt(numero + "Missile2LancherCount") - 1);
			}
		}
		
		
		if(shoot)
		{
			audios.volume = 0.7f;  
			audios.clip = clip;
			audios.Play();
			
			shoot = false;
		}
	}


	[Command]									
	public void CmdSetFire () 		
	{
		RpcSetFire_To_Clients(); 
	} 
		
		
	[ClientRpc]

	void RpcSetFire_To_Clients ()
	{
		shoot = true;
		
		Rigidbody mine = Instantiate (missile, shootPosi.position, shootPosi.rotation);
		mine.gameObject.name = GetComponent<CarName>().pName;
		// Launched along the fire point's up axis at 10 units per second, and named with the
		// shooter's CarName.
		mine.velocity = shootPosi.up *10 ;
	}

	
	void ValidationPrefs ()
	{	
		// Seeds the count to hitNumber only once per numero; later calls leave an existing count
		// unchanged, so spent shots are not refilled.
		if (EncryptedPlayerPrefs.GetInt(numero + "Missile2LancherValidation") == 0) 
		{
			EncryptedPlayerPrefs.SetInt(numero + "Missile2LancherValidation", 1);
			EncryptedPlayerPrefs.SetInt(numero + "Missile2LancherCount", hitNumber);
		}
	}
	
	void Test ()
	{
		if(missile.gameObject.GetComponent<Missile2Prefab>() != null)
		{
			missile.gameObject.GetComponent<Missile2Prefab>().numero = numero;
			missile.gameObject.GetComponent<Missile2Prefab>().ValidationPrefs();
		}
	}
	
	
	
	void Init ()
	{
		UnityStandardAssets.CrossPlatformInput.ButtonHandler[] objs = FindObjectsOfType (typeof(UnityStandardAssets.CrossPlatformInput.ButtonHandler)) as UnityStandardAssets.CrossPlatformInput.ButtonHandler[];
		int numberOfObjects = objs.Length;

		for (int i = 0; i < numberOfObjects; i++)
		{
			if(objs[i].Name == ButtonName)
			{
				button = objs[i].gameObject;
			}
		}

	}

	void RefreshImage()
	{
		if(button == null || !isLocalPlayer)
		{
		return;
		}

		Color32 tempColor = button.GetComponent<Image>().color;
		
		if(EncryptedPlayerPrefs.GetInt(numero + "Missile2LancherCount") >0)
		{
			tempColor.a = 255;
		}
		
		else
		{
			tempColor.a = 150;
		}
		button.GetComponent<Image>().color = tempColor;
	}
}
