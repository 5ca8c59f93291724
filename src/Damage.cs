/*
 * On collision, deals stored damage to anything with TankHealth and destroys anything with
 * BombeDamage, keeping the damage in EncryptedPlayerPrefs under "<numero>Damage".
 */
using UnityEngine;
using UnityEngine.Networking;
public class Damage : NetworkBehaviour
{
   
    public int numero = 0;
    public float d;

    private void Awake()
    {
        // Prefs are initialised in Awake so ValidationPrefs can read them in Start.
        EncryptedPlayerPrefs.IntialisationStart();
    }
    
    private void Start()
    {
        ValidationPrefs();
    }
    
    void OnCollisionEnter(Collision TheCollision)
    {
        GameObject hitObject = TheCollision.gameObject;
        TankHealth tankHealth = hitObject.GetComponent<TankHealth>();
        BombeDamage bombeDamage = hitObject.GetComponent<BombeDamage>();
        
   

        // A TankHealth hit passes this object's name along and removes it at once; any other hit
        // leaves it for up to 2 s.
        if (tankHealth != null)
        {


            tankHealth.Damage(EncryptedPlayerPrefs.GetFloat(numero + "Damage"), name);
            Destroy(gameObject);
        }

        if (bombeDamage != null)
        {


       

            Destroy(hitObject);
        }
        Destroy(gameObject,2);
       
    }
    
   
    public void ValidationPrefs()
    {
        // Seeds the stored value from d only when it reads 0, e.g. numero 3 and d 25 set "3Damage"
        // to 25.
        if(EncryptedPlayerPrefs.GetFloat(numero + "Damage")==0)
        {
            EncryptedPlayerPrefs.SetFloat(numero + "Damage", d);
        }
    }
   
    private void UNetVersion()
    {
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
      
        return false;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
     
    }

}
