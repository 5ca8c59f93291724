/*
 * Drives a networked AI tank that heads for spawn points, picks a hostile "enemy"-tagged object,
 * turns and closes on it, and fires from every shooting point. Each Update first handles a
 * TankHealth respawn request and steers along the path. It then re-runs the target search and only
 * afterwards uses that fresh distance to aim, advance and shoot. The per-kind distance fields
 * persist between frames and decide which candidate wins.
 */
using UnityEngine;
using UnityEngine.Networking;

public class IA1 : NetworkBehaviour
{
	public float fpsTargetDistance;
	/// <summary>
	/// Last measured distance for each target kind (IA, IA2, IA3, player); each new candidate is
	/// compared against these stored values, which may date from earlier loop steps or frames.
	/// </summary>
	public float fpsTargetDistance1;
	public float fpsTargetDistance2;
	public float fpsTargetDistance3;
	public float playertargetdistance;
	Transform tMin=null;
	public float enemyLookDistance;
	public float attackDistance;
	public GameObject BulletPrefab;
	public float enemyMovementSpeed;
	public float damping;
	public float RaduisShooting;
	public float waitshot;
	public Transform[] ShootingPo;
	public GameObject[] fpsTarget;
	int Lens;
	TankHealth TankH; bool Onz;
	NetworkStartPosition[] posi;
	NetworkStartPosition[] path;
	int L;
	public int index;
    public int p;
    public int d;
  
    void Start()
    {
		Lens = ShootingPo.Length;
		waitshot = -1;
        	// Waypoint index in 0..15, so path needs at least 16 start positions.
        	p = Random.Range(0, 16);
		  TankH = GetComponent<TankHealth>();
        posi = GameObject.FindObjectsOfType<NetworkStartPosition>();
        path = posi;
		L = posi.Length;
    }

    /// <summary>
    /// A candidate wins only if its distance is below the stored distances of the three other
    /// kinds, not the best so far; e.g. with IA 20, IA3 15 and player 25 stored, an IA2 at 12
    /// becomes tMin, and a later IA at 10 replaces it.
    /// </summary>
    void findclosest()
    {
      tMin = null;
      fpsTargetDistance = Mathf.Infinity;
      var currentPos = transform.position;
       
        fpsTarget = GameObject.FindGameObjectsWithTag("enemy");
        foreach (GameObject go in fpsTarget)
        {
            if (go == null)
            {
                // A null entry ends the whole search, keeping whatever was picked so far.
                return;
            }
            if (go.GetComponent<IA2>() != null)
            {
                fpsTargetDistance2 = Vector3.Distance(go.transform.position, currentPos);
                // Objects sharing this tank's index count as allies and are skipped; players get
                // no index check, and no branch tests other IA1 tanks.
                if (go.GetComponent<IA2>().index != gameObject.GetComponent<IA1>().index)
                {
                    if (fpsTargetDistance2 < fpsTargetDistance3 &&
                        fpsTargetDistance2 < fpsTargetDistance1 && fpsTargetDistance2 < playertargetdistance)
                    {
                        tMin = go.transform;
                        fpsTargetDistance = fpsTargetDistance2;
                    }
                }
            }
            if (go.GetComponent<IA>() != null)
            {
                fpsTargetDistance1 = Vector3.Distance(go.transform.position, currentPos);
                if (fpsTargetDistance1 < fpsTargetDistance3 &&
                    fpsTargetDistance1 < fpsTargetDistance2 && fpsTargetDistance1 < playertargetdistance &&
                    go.GetComponent<IA>().index != gameObject.GetComponent<IA1>().index)
                {
                    fpsTargetDistance = fpsTargetDistance1; tMin = go.transform;
                }
            }
            if (go.GetComponent<IA3>() != null)
            {
                fpsTargetDistance3 = Vector3.Distance(go.transform.position, currentPos);
                if (fpsTargetDistance3 < fpsTargetDistance2 &&
                    fpsTargetDistance3 < fpsTargetDistance1 && fpsTargetDistance3 < playertargetdistance &&
                    go.GetComponent<IA3>().index != gameObject.GetComponent<IA1>().index)
                {
                    fpsTargetDistance = fpsTargetDistance3; tMin = go.transform;
                }
            }
            if (go.GetComponent<MyPlayer>() != null)
            {
                playertargetdistance = Vector3.Distance(go.transform.position, currentPos);
                if (playertargetdistance < fpsTargetDistance2 &&
                    playertargetdistance < fpsTargetDistance1 && playertargetdistance < fpsTargetDistance3)
                {
                    fpsTargetDistance = playertargetdistance;
                    tMin = go.transform;
                }
            }
        }
      
    }

    void followthepath()
    {
        // Wander only while the target is over 30 units away (or none was found, leaving
        // infinity): turn smoothly toward start position p and drive forward.
        if (fpsTargetDistance > 30f)
        {
            Quaternion targetRotation = Quaternion.LookRotation(path[p].transform.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * damping);
            Vector3 delta = transform.forward * enemyMovementSpeed * Time.deltaTime;
            transform.position += delta;
        }
    }

    void Update()
    {
		Onz = TankH.Onzero;
		// On the TankHealth zero-health flag, teleport to a random start position and clear the
		// flag so it happens once.
		if(Onz ==true)
		{
			int R= Random.Range(0, L);
			transform.position= posi[R].transform.position;
			Onz = TankH.Onzero = false;
		}
        // Uses last frame's target distance, since findclosest runs after it.
        followthepath();

        findclosest();

        if (d >=5)
        {
            // Destroy takes effect at frame end, so the rest of this Update still runs.
            Destroy(gameObject);
            PlayerPrefs.SetInt("dead3", 3);
        }
        // Starts at -1 so the first volley is immediate; counts down only while positive and then
        // stays below zero until the next volley.
        if (waitshot > 0)
        {
            waitshot -= Time.deltaTime;
        }
        if (fpsTargetDistance < enemyLookDistance)
        {
            lookAtPlayer();
            movePlease();
        }

        if (fpsTargetDistance < attackDistance)
        {
            attackPleaseMG();
        }


    }
	

    void lookAtPlayer()
    {
       
		// Rotate towards player
        if (tMin != null)
        {
            Quaternion targetRotation = Quaternion.LookRotation(tMin.transform.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * damping);
        }

    }

    void movePlease()
    {
        // Stops advancing within 10 units but keeps turning, holding that range.
        if (fpsTargetDistance > 10f) {
			// Go to player
			Vector3 delta = transform.forward * enemyMovementSpeed * Time.deltaTime;
			transform.position += delta;
		}
		
    }
	
	void attackPleaseMG()
    {
       if (waitshot < 0f)
        {
            for (int i = 0; i < Lens; i++)
            {
                GameObject fireHolder1 = Instantiate(BulletPrefab, ShootingPo[i].position, ShootingPo[i].rotation);
                fireHolder1.name = GetComponent<CarName>().pName;
                fireHolder1.GetComponent<Rigidbody>().AddForce(ShootingPo[i].forward * RaduisShooting, ForceMode.Impulse);
                // Sets the one-second cooldown; with no shooting points nothing fires and no
                // cooldown is set.
                waitshot = 1f;
            }
        }
    }

	 void UNetVersion()
    {

    }
}
