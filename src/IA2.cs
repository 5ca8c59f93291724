/*
 * Runs the same hunt-and-shoot tank AI in FixedUpdate, so movement, rotation and the firing
 * cooldown advance once per physics step. Inside FixedUpdate, Time.deltaTime returns the fixed
 * timestep, so speeds and the one-second cooldown still count in seconds. The per-step order is
 * respawn check, path steering, target search, then look, move and attack. The search keeps
 * per-kind distances in fields that survive across steps. Here IA3 maps to distance2, IA1 to
 * distance1 and IA to distance3.
 */
using UnityEngine;
using UnityEngine.Networking;

public class IA2 : NetworkBehaviour
{
    public float fpsTargetDistance;
    public float fpsTargetDistance1;
    public float fpsTargetDistance2;
    public float fpsTargetDistance3;
    public float playertargetdistance;
    Transform tMin = null;
    public float enemyLookDistance;
    public float attackDistance;
    public GameObject BulletPrefab;
    public float enemyMovementSpeed;
    public float damping;
    public float RaduisShooting;
    /// <summary>
    /// Cooldown in seconds; a volley fires only while it is below zero.
    /// </summary>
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
        // Random waypoint 0..15; path must hold at least 16 NetworkStartPositions.
        p = Random.Range(0, 16);
        TankH = GetComponent<TankHealth>();
        posi = GameObject.FindObjectsOfType<NetworkStartPosition>();
        path = posi;
        L = posi.Length;

    }

    /// <summary>
    /// Clears tMin and sets the chosen distance to infinity, then lets each object try to win
    /// against the other kinds' stored distances; a later winner overwrites an earlier one.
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
                // A null entry aborts the rest of the loop, not just that entry.
                return;
            }
            if (go.GetComponent<IA3>() != null)
            {
                fpsTargetDistance2 = Vector3.Distance(go.transform.position, currentPos);
                // Same index means same side, so that tank is not targeted.
                if (go.GetComponent<IA3>().index != gameObject.GetComponent<IA2>().index)
                {
                    if (fpsTargetDistance2 < fpsTargetDistance3 &&
                        fpsTargetDistance2 < fpsTargetDistance1 && fpsTargetDistance2 < playertargetdistance)
                    {
                        tMin = go.transform;
                        fpsTargetDistance = fpsTargetDistance2;
                    }
                }
            }
            if (go.GetComponent<IA1>() != null)
            {
                fpsTargetDistance1 = Vector3.Distance(go.transform.position, currentPos);
                if (fpsTargetDistance1 < fpsTargetDistance3 &&
                    fpsTargetDistance1 < fpsTargetDistance2 && fpsTargetDistance1 < playertargetdistance &&
                    go.GetComponent<IA1>().index != gameObject.GetComponent<IA2>().index)
                {
                    fpsTargetDistance = fpsTargetDistance1; tMin = go.transform;
                }
            }
            if (go.GetComponent<IA>() != null)
            {
                fpsTargetDistance3 = Vector3.Distance(go.transform.position, currentPos);
                if (fpsTargetDistance3 < fpsTargetDistance2 &&
                    fpsTargetDistance3 < fpsTargetDistance1 && fpsTargetDistance3 < playertargetdistance && 
                    go.GetComponent<IA>().index != gameObject.GetComponent<IA2>().index)
                {
                    fpsTargetDistance = fpsTargetDistance3; tMin = go.transform;
                }
            }
            if (go.GetComponent<MyPlayer>() != null)
            {
                // Players are always measured and can win regardless of index.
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
        // With no target in 30 units, head toward start position p at enemyMovementSpeed; with a
        // target nearer, this step does nothing.
        if (fpsTargetDistance > 30f)
        {
            Quaternion targetRotation = Quaternion.LookRotation(path[p].transform.position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * damping);
            Vector3 delta = transform.forward * enemyMovementSpeed * Time.deltaTime;
            transform.position += delta;
        }
    }

    void FixedUpdate()
    {
        Onz = TankH.Onzero;
        // A respawn request from TankHealth moves the tank to a random start position; clearing
        // Onzero prevents repeating it.
        if (Onz == true)
        {
            int R = Random.Range(0, L);
            transform.position = posi[R].transform.position;
            Onz = TankH.Onzero = false;
        }
        followthepath();

        findclosest();

        // At five hits the tank is destroyed at the end of this step and "dead3" is saved as 3.
        if (d >= 5)
        {
            Destroy(gameObject);
            PlayerPrefs.SetInt("dead3", 3);
        }
        if (waitshot > 0)
        {
            waitshot -= Time.deltaTime;
        }
        // Turn toward the target and advance only when it lies inside enemyLookDistance.
        if (fpsTargetDistance < enemyLookDistance)
        {
            lookAtPlayer();
            movePlease();
        }

        // Firing needs only the distance check and the cooldown; the tank need not be facing the
        // target.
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
        // Advances along its current facing while over 10 units away; closer, it only rotates.
        if (fpsTargetDistance > 10f)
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
            for (int i = 0; i < Lens; i++)
            {
                // Each shooting point spawns one bullet named after this car's pName and gets an
                // impulse of RaduisShooting along that point's forward.
                GameObject fireHolder1 = Instantiate(BulletPrefab, ShootingPo[i].position, ShootingPo[i].rotation);
                fireHolder1.name = GetComponent<CarName>().pName;
                fireHolder1.GetComponent<Rigidbody>().AddForce(ShootingPo[i].forward * RaduisShooting, ForceMode.Impulse);
                waitshot = 1f;
            }
        }
    }

    void UNetVersion()
    {

    }
}
