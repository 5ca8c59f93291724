/*
 * Waits half a second after spawning, then bursts into an explosion and one Missile per entry in
 * positions, each named after this object, before removing itself over the network.
 * ValidationPrefs passes numero on to the MissilePrefab on the spawned prefab.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Missile2Prefab : NetworkBehaviour 
{
	
	public int numero;
	public float count;
	public GameObject Missile;
	public Transform[] positions;
	
	public ParticleSystem Explosion; 
	
	
	private bool ok;
	private bool launched;
	
	
	void Awake  ()
	{
		EncryptedPlayerPrefs.IntialisationStart();
	} 
	
	void Start ()
	{
		count = 0.5f;
		ok = false;
		launched= false;
		
		ValidationPrefs ();
	} 
	
	void Update () 
	{
		SetUpTheTimer();
		
		
		if(ok  )
		{
			InstantiateMissiles();
			ok =false;
			
			NetworkServer.Destroy(gameObject);
			
		}
		
	}
	
	
	public void SetUpTheTimer  ()
	{
		if(count > 0f)
		{
			count -= Time.deltaTime;
		}
		
		else
		{
			// Once count reaches zero or below, the next Update spawns the missiles and destroys
			// this object.
			ok = true;
		}
		
	}
	
	
	void InstantiateMissiles()
	{
		if(ok && !launched)
		{
			InstantiationParticle();
			launched=true;
			ok=false;
			for (int i = 0; i < positions.Length; i++)
			{
				GameObject mine = Instantiate (Missile, positions[i].position, positions[i].rotation);
				mine.gameObject.name = gameObject.name;
				
				
			}
			
		}
	}
	
	void InstantiationParticle()
	{
		// Reads positions[2], so positions needs at least three entries.
		ParticleSystem explosion = Instantiate (Explosion, positions[2].position,Explosion.transform.rotation);
		explosion.GetComponent<AudioSource>().Play();
		explosion.Play();
		Destroy (explosion.gameObject, 1.5f); 
	}
	
	
	
	
	
	public void ValidationPrefs ()
	{	
		if(Missile.GetComponent<MissilePrefab>()!= null)
		{
			Missile.GetComponent<MissilePrefab>().numero = numero;
			Missile.GetComponent<MissilePrefab>().ValidationPrefs();
		}
	}
	
}
