/*
 * Drives a missile along its forward axis and damages any TankHealth it hits by an amount stored
 * per numero. It removes itself on impact or after 2.8 seconds.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Missile3 : NetworkBehaviour 
{
	
	public float missileVelocity = 0.5f;
	public float d;
	public int numero;
	
	public bool x=true;
	
	public ParticleSystem Explosion;
	
	
	void Awake  ()
	{
		EncryptedPlayerPrefs.IntialisationStart();
	} 
	
	void Start ()
	{	
		
		ValidationPrefs();
		Destroy(gameObject, 2.8f);
		
	} 
	
	void FixedUpdate()
	{
		
		if (x ==true)
		{
			// Velocity is overwritten every physics step while x is true, holding a constant speed
			// and heading.
			GetComponent<Rigidbody>().velocity = transform.forward * missileVelocity;
		}
	}
	
	void InstantiationParticle()
	{
		ParticleSystem explosion = Instantiate (Explosion, transform.position,Explosion.transform.rotation);
		AudioSource audios = explosion.GetComponent<AudioSource>();
		AudioClip song = explosion.GetComponent<AudioSource>().clip;
		audios.PlayOneShot(song);
		explosion.Play();
		Destroy (explosion.gameObject, 0.5f);    
	}
	
	void OnCollisionEnter (Collision TheCollision)
	{
		GameObject hitObject = TheCollision.gameObject;
		TankHealth tankHealth = hitObject.GetComponent<TankHealth> ();
		if (tankHealth != null) 
		{
			// The damage source passed along is this object's name.
			tankHealth.Damage (EncryptedPlayerPrefs.GetFloat(numero + "Missile3"),gameObject.name);
			
		}
		
		InstantiationParticle();
		
		
		NetworkServer.Destroy(gameObject);
		
	}
	
	public void ValidationPrefs ()
	{	
		
		// A stored value of zero counts as unseeded, so d is written; any nonzero stored value
		// takes precedence over d.
		if(EncryptedPlayerPrefs.GetFloat(numero + "Missile3") == 0f)
		{
			EncryptedPlayerPrefs.SetFloat(numero + "Missile3", d);
		}
		
	}
	
	
}
