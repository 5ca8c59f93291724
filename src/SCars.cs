/*
 * Drives a networked car AI on wheel colliders that roams between NetworkStartPositions and
 * attacks the nearest CarName object not sharing its numero. FindNearest runs every 4 seconds,
 * Shoot every 0.05 seconds, and Move every frame. Move picks path mode or target mode by comparing
 * the target distance with distancetoattack. OnP and dir, written by Onpath and Ontarget, tell the
 * stuck detectors and Shoot which mode is active. Fire and Accelerate are reached only through
 * delayed Invoke calls.
 */
using UnityEngine;
using UnityEngine.Networking;

public class SCars : NetworkBehaviour
{

    public int numero;
    public Transform[] ShootingPo;
    public GameObject BulletPrefab;
    public float speed = 0f;
    public float Topspeed = 19f;
    public float damping;
    public float Range;
    public Transform turretTransform;
    private float currentspeed;
    private float FireCoolDownLeft;
    private TankHealth TankH;
    Transform Target;
    CarName[] TheEnemys;
    int Length;
    bool Onz;
  public float RaduisShooting = 1555.0f; //fogo
	public float distance;
	public float distancep;
	public float samedistance;
	public float samedistanceAttack;   
	public float DifferDist = 10f;
	public float DifferDistAttack = 10f;
    public float counter =2;
    public float counterAttack = 3;
    [SyncVar] public float countDown = 10;
    public float FireCoolDown = 0.42f; //fireRate desc
    /// <summary>
    /// True while following waypoints, false while steering at Target; set by Onpath and Ontarget.
    /// </summary>
    bool OnP; //movement
    bool savedistAttack;
    bool savedist;
    public Transform com;
    NetworkStartPosition[] posi;
    public int L;
    public int p;
    public int distancetoattack;
    public bool isStrait;
    public WheelCollider[] wheels;
    int Lens;
    Vector3 dir;
    Vector3 dis;
    void Start()
    {
        savedist = savedistAttack = true;
        // Target mode starts within 40 units; setting this to 0 temporarily forces path mode.
        distancetoattack = 40;
        posi = GameObject.FindObjectsOfType<NetworkStartPosition>();
		  p=Random.Range(0, posi.Length);
        TheEnemys = GameObject.FindObjectsOfType<CarName>();
        TankH = gameObject.GetComponent<TankHealth>();
        TankH.m_HealthCanvas.GetComponent<Canvas>().pixelPerfect = false;
		L = posi.Length;
        Length = TheEnemys.Length;
        Lens = ShootingPo.Length;
        InvokeRepeating("FindNearest", 0, 4);
        InvokeRepeating("Shoot", 0, 0.05f);
        Invoke("Me", 1);
        // Centre of mass taken from the com child's local position.
        GetComponent<Rigidbody>().centerOfMass = com.localPosition;
    }
    void Me()
    {

	  TheEnemys = GameObject.FindObjectsOfType<CarName>();
    }
    void Update()
    {
    if(TankH.Onzero ==true)
		{
			int R= Random.Range(0, L);
			transform.position= posi[R].transform.position;
			TankH.Onzero = false;
		}
		Move();	
    }
	
	
	 
	 /// <summary>
	 /// Objects without SCars are always eligible, while SCars cars need a different numero, which
	 /// excludes this car; the local distance hides the field of the same name, which this method
	 /// leaves unchanged.
	 /// </summary>
	 public void FindNearest(){
		CarName nearestEnemy = null;
        float distance = Mathf.Infinity;
        TheEnemys = GameObject.FindObjectsOfType<CarName>();
		Length = TheEnemys.Length;
    	  for (int i = 0; i < Length; i++)
        {
            var thisEnemy = TheEnemys[i];
            if (thisEnemy.gameObject.GetComponent<SCars>()==null)
            {
                float d = Vector3.Distance(transform.position, thisEnemy.transform.position);
                if (nearestEnemy == null || d < distance)
                {
                    nearestEnemy = thisEnemy;
                    distance = d;
                }

             }else
		   {
            if(this.GetComponent<SCars>().numero != thisEnemy.gameObject.GetComponent<SCars>().numero)
            { 
                float d = Vector3.Distance(transform.position, thisEnemy.transform.position);
                if (nearestEnemy == null || d < distance)
                {
                    nearestEnemy = thisEnemy;
                    distance = d;
                }

            }
			}
		}
			
        // If nothing qualifies, the previous Target is kept.
        if (nearestEnemy == null)
        {
            return;
        }
        else
        {
            Target = nearestEnemy.transform;
        }
	 }
	 
	 
	 /// <summary>
	 /// Stuck detector for path mode: snapshot distancep, wait out counter, then measure progress;
	 /// e.g. 20 then 19.5 gives DifferDist 0.5, under 1, so a new waypoint is drawn.
	 /// </summary>
	 void changepath()
	 {
		 if(OnP)
		 {
               if (savedist)
               {
                   samedistance = distancep; savedist = false;
               }
               if (!savedist)
               {
                   counter -= Time.deltaTime;
               }
               if (counter <= 0)
               {
                   DifferDist = samedistance - distancep;
                   savedist = true;
                   counter = 1.0f;
               }
               if (DifferDist < 1)
               {
                   p = Random.Range(0, posi.Length);
                   counter = 1;
                   savedist = true;
                   // Resetting to 10 keeps this branch from firing again before the next
                   // measurement.
                   DifferDist = 10;
               }
           }
	 }
     /// <summary>
     /// Same check in target mode over 3 seconds: if the car got under 1 unit closer to Target, it
     /// switches to path mode for 2 seconds with a new waypoint.
     /// </summary>
     void ChangeAttack()
     {
        if (!OnP)
        {
            if (savedistAttack)
            {
                samedistanceAttack = distance; savedistAttack = false;
            }
            if (!savedistAttack)
            {
                counterAttack -= Time.deltaTime;
            }
            if (counterAttack <= 0)
            {
                DifferDistAttack = samedistanceAttack - distance;
                savedistAttack = true;
                counterAttack = 3.0f;
            }
            if (DifferDistAttack < 1)
            {

                distancetoattack = 0;
                counterAttack = 3;
                savedistAttack = true;
                DifferDistAttack = 10;
                p = Random.Range(0, posi.Length);
                Invoke("callbackdistancetoA", 2f);
            }
        }
    }
     void callbackdistancetoA()
     {
        distancetoattack = 40;
     }
     
	 void Onpath()
	 {
		 	 distancep=Vector3.Distance (posi[p].transform.position, transform.position);
		 	 dis = posi[p].transform.position - transform.position;
             Quaternion c = Quaternion.LookRotation(dis);
             // Schedules Accelerate 0.2 seconds later on every call.
             Invoke("Accelerate", 0.2f);
             transform.rotation = Quaternion.Slerp(transform.rotation, c, Time.deltaTime * damping);
            OnP=true;
            // The turret is aimed at the waypoint's yaw only when isStrait is false.
            if (isStrait == false)
            {
                turretTransform.rotation = Quaternion.Euler(0, c.eulerAngles.y, 0);
            }
           // Within 2 units a new random waypoint is drawn, which may be the same one.
           if (distancep <= 2f)
            {
                p = Random.Range(0, posi.Length);
			}
	 }

    void Ontarget()
    {
        dir = Target.position - transform.position;
        Quaternion c = Quaternion.LookRotation(dir);
        OnP = false;
        transform.rotation = Quaternion.Slerp(transform.rotation, c, Time.deltaTime * damping);
        
        if (isStrait == false)
        {
            turretTransform.rotation = Quaternion.Euler(0, c.eulerAngles.y, 0);
        }

    }
    public  void Move()
    {
        // The stuck checks run first and see OnP from the previous frame; with no Target, the car
        // neither steers nor roams.
        ChangeAttack(); changepath();
	   if( Target != null)
        {
         distance = Vector3.Distance(Target.position, transform.position);
            if (distance > distancetoattack)
            {
                Onpath();
            }
            else
            {
                Ontarget();
            }
        }
    }
    public void Shoot()
    {
        if(OnP == false)
        {
            // dir comes from the last Ontarget call; closer than 7 units, the car backs off into
            // path mode for 2 seconds.
            if (dir.magnitude <= 7.0F)
            {
                distancetoattack = 0;
				p = Random.Range(0, posi.Length);
                Invoke("callbackdistancetoA", 2f);
            }
            else
            {
                Invoke("Accelerate", 0.2f);
             }
        // Decrements by 0.2 per call, not by elapsed time; with FireCoolDown 0.42 it goes to 0.22,
        // 0.02, then -0.18, so it fires every third call.
        FireCoolDownLeft -= 0.2f;
		  if (FireCoolDownLeft <=0 && Target != null && dir.magnitude <= Range && OnP == false )
		  	{
		  		FireCoolDownLeft = FireCoolDown;
     
           	// Bullets leave 1 second after the decision, whatever has happened since.
           	Invoke("Fire", 1f);
		  	}
		  }
		}

    void Accelerate()
    {

        // Speed estimate from wheel 3; e.g. radius 0.5 and rpm 300 give 6*0.5*300*60/1000 = 54,
        // above a Topspeed of 19, so the car brakes.
        currentspeed = 6 * wheels[3].radius * wheels[3].rpm * 60 / 1000;
        currentspeed = Mathf.Round(currentspeed);
        if (currentspeed > Topspeed)
            Decelerate();
        else
        {
            
            // Touches wheels 0 to 3, so wheels needs at least four entries; with speed 0 no torque
            // is applied.
            for (int i = 0; i < 4; i++)
            {
                wheels[i].brakeTorque = 0;
                wheels[i].motorTorque = speed;
            }
        }
    }
    void Decelerate()
    {
        for (int i = 0; i < 4; i++)
        {
            // Braking torque scales with speed, so a speed of 0 brakes nothing.
            wheels[i].brakeTorque = speed * 400;
            wheels[i].motorTorque = 0;
        }

    }
    void Fire()
    {
        // One bullet per shooting point, named after this car's pName and pushed by an impulse of
        // RaduisShooting.
        for (int i = 0; i < Lens; i++)
        {
            GameObject fireHolder1 = Instantiate(BulletPrefab, ShootingPo[i].position, ShootingPo[i].rotation);
            fireHolder1.name = GetComponent<CarName>().pName;
            fireHolder1.GetComponent<Rigidbody>().AddForce(ShootingPo[i].forward * RaduisShooting, ForceMode.Impulse);
        }
    }
    void UNetVersion()
    {

    }
}
