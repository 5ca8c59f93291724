/*
 * Controls a MonoBehaviour AI vehicle that wanders between "path"-tagged objects, hunts the
 * nearest hostile "enemy"-tagged object and fires single shots from one muzzle. Each FixedUpdate
 * it re-collects the path objects, steers along them, searches for a target, then aims, advances
 * and shoots. Collisions feed the counter d, and at five the vehicle explodes, removes itself and
 * records its loss in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.Networking;

public class IA3 : MonoBehaviour
{
    public float fpsTargetDistance;
    public float fpsTargetDistance1;
    public float fpsTargetDistance2;
    public float fpsTargetDistance3;
    public float playertargetdistance;
    Transform tMin=null;
	
	public float enemyLookDistance;
	public float attackDistance;
	public GameObject machinegun;
	public float enemyMovementSpeed;
	public float RaduisShooting;
    public float damping;
    public float waitshot;
	public Transform ShootingPo;
	public GameObject[] fpsTarget;
    public GameObject[] path;
    public GameObject explosion;
    public int index;
    public int p;
    /// <summary>
    /// Hit counter raised by collisions; five or more destroys the vehicle.
    /// </summary>
    public int d;

    void Start()
    {
        waitshot = -1;
        // Waypoint 0..15, so at least 16 "path" objects must exist.
        p = Random.Range(0, 16);
        d = 0;
    }
    /// <summary>
    /// Kinds map to fields as IA2 to distance2, IA1 to distance1 and IA to distance3; a candidate
    /// wins only when under the stored distances of the other kinds, and objects with this
    /// vehicle's index are skipped.
    /// </summary>
    void findclosest()
    {
        tMin = null;
        fpsTargetDistance = Mathf.Infinity;
        var currentPos = transform.position;

        fpsTarget = GameObject.FindGameObjectsWithTag("enemy");
        foreach (GameObject go in fpsTarget)
        {
            if (go ==null)
		  {
                // A null entry ends the search early with the current pick.
                return;
		  }
		  if(go.GetComponent<IA3>() !=null)
		  {
                if (go.GetComponent<IA3>().index != gameObject.GetComponent<IA3>().index)
                {

                }
            }
		  if(go.GetComponent<IA2>() !=null)
		  {
		  	fpsTargetDistance2 =  Vector3.Distance(go.transform.position, currentPos);
		  	if(go.GetComponent<IA2>().index!=gameObject.GetComponent<IA3>().index)
            {
			    if(fpsTargetDistance2 < fpsTargetDistance3 && 
			    fpsTargetDistance2 < fpsTargetDistance1 && fpsTargetDistance2 < playertargetdistance  )
                {
				 	tMin = go.transform;
				 	fpsTargetDistance = fpsTargetDistance2;
			    }
		    }
		  }
		  if(go.GetComponent<IA1>() !=null)
		  {
		  	fpsTargetDistance1 = Vector3.Distance(go.transform.position, currentPos);
                if (fpsTargetDistance1 < fpsTargetDistance3 && 
		  		 fpsTargetDistance1 < fpsTargetDistance2 && fpsTargetDistance1 < playertargetdistance &&
		  		 go.GetComponent<IA1>().index!=gameObject.GetComponent<IA3>().index )
                {
					fpsTargetDistance =fpsTargetDistance1;	tMin = go.transform;
		  		}
            }
		  	if(go.GetComponent<IA>() !=null)
		  	{
		  		fpsTargetDistance3 = Vector3.Distance(go.transform.position, currentPos);
                if (fpsTargetDistance3 < fpsTargetDistance2 && 
		  			fpsTargetDistance3 < fpsTargetDistance1 && fpsTargetDistance3 < playertargetdistance &&
		  			go.GetComponent<IA>().index!=gameObject.GetComponent<IA3>().index)
                {
					fpsTargetDistance = fpsTargetDistance3; tMin = go.transform;
				}
            }
			// Players are measured every time and have no index check.
			if(go.GetComponent<MyPlayer>() !=null)
			{
				playertargetdistance =  Vector3.Distance(go.transform.position, currentPos);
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
        // Beyond 30 units from any target, steer toward path object p and drive forward.
        if (fpsTargetDistance > 30f)
        {
            Quaternion targetRotation = Quaternion.LookRotation(path[p].transform.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime  * damping);
            Vector3 delta = transform.forward * enemyMovementSpeed * Time.deltaTime;
            transform.position += delta;
        }
    }
    /// <summary>
    /// Touching a "path" object picks a new random waypoint, so the vehicle moves on after reaching
    /// one.
    /// </summary>
    void OnCollisionEnter(Collision other)
    {
       if(other.gameObject.tag == "path")
        {
            p = Random.Range(0, 16);
        }
        if (other.gameObject.tag == "damage")
        {
            d++;
        }
        if (other.gameObject.tag == "damageplayer")
        {
            d++;
            // Each such hit that brings or keeps d at 5 or more adds one to the saved "killed"
            // count.
            if (d >= 5)
            {
                PlayerPrefs.SetInt("killed", PlayerPrefs.GetInt("killed") + 1);
            }
        }
    }
    void FixedUpdate()
    {
        // Refreshed every step so p indexes the current "path" objects.
        path = GameObject.FindGameObjectsWithTag("path");
        followthepath();

        findclosest();

        if (d >= 5)
        {
            // The explosion object is removed 4 seconds later, while this vehicle goes at the end
            // of the step; "dead1" is saved as 1.
            GameObject fireHolder1 = Instantiate(explosion, transform.position, explosion.transform.rotation);
            Destroy(gameObject);
            Destroy(fireHolder1,4f);
            PlayerPrefs.SetInt("dead1", 1);
        }
        if (waitshot > 0)
        {
            // Cooldown falls only while positive, leaving it negative until the next shot.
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
        // Closes in to 8 units, then only keeps turning toward the target.
        if (fpsTargetDistance > 8f)
        {
            // Go to player
            Vector3 delta = transform.forward * enemyMovementSpeed * Time.deltaTime;
            transform.position += delta;
        }

    }
    void attackPleaseMG()
    {
       if (waitshot < 0f)
        {
            // One projectile from the single ShootingPo, pushed by an impulse of RaduisShooting
            // and followed by a one-second cooldown.
            GameObject fireHolder1 = Instantiate(machinegun, ShootingPo.position, ShootingPo.rotation);
            fireHolder1.GetComponent<Rigidbody>().AddForce(ShootingPo.forward * RaduisShooting, ForceMode.Impulse);
            waitshot = 1f;
        }
        
    }

}
