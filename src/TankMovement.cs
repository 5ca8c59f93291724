using UnityEngine;
using UnityEngine.Networking;
using UnityStandardAssets.CrossPlatformInput;
using System.Runtime.InteropServices;

public class TankMovement : NetworkBehaviour {
    public AudioSource m_MovementAudio;         // Reference to the audio source used to play engine sounds.
    public AudioClip m_EngineIdling;            // Audio to play when the tank isn't moving.
    public AudioClip m_EngineDriving;           // Audio to play when the tank is moving.
    public ParticleSystem m_LeftDustTrail;
    public ParticleSystem m_RightDustTrail;
    public Rigidbody m_Rigidbody;
    public Transform com;

    [SyncVar]
    public float countDown = 10f;
    public float m_Speed = 12f;                 // How fast the tank moves forward and back.
    public float m_TurnSpeed = 90f;             // How fast the tank turns in degrees per second.
    public float m_PitchRange = 0.2f;           // The amount by which the pitch of the engine noises can vary.

    private GameObject target;
    private GameObject sphere;
    private float m_MovementInput;              // The current value of the movement input.
    private float m_TurnInput,m_TurnInput1;              // The current value of the turn input.
    private float m_OriginalPitch;              // The pitch of the audio source at the start of the scene.

    public float Topspeed = 45f;
    public float TopspeedR = -30f;
    public float Acceleration = 10f;
    private float currentspeed;

    public WheelCollider[] wheelCol;
    private float saveturn;
    private float saveturn1;
    private Quaternion SavetargetRotation;

    protected RigidbodyConstraints m_OriginalConstrains;

    private void Awake()
    {
        m_Rigidbody = GetComponent<Rigidbody>();
        m_OriginalConstrains = m_Rigidbody.constraints;
    }

    private void Start()
    {
        // Set up the reference of the audio source.
        m_OriginalPitch = m_MovementAudio.pitch;
        // Moves the centre of mass to the com child, which changes how readily the tank tips.
        m_Rigidbody.centerOfMass = com.localPosition;
    }

    private void Update()
    {

        // Input, the aim marker and engine audio are handled only on the owning client.
        if (!isLocalPlayer)
        {
            return;
        }


        if (m_TurnInput == 0 && m_TurnInput1 == 0 && sphere != null)
            sphere.GetComponent<SpriteRenderer>().enabled = false;
        
        if (m_TurnInput > 0 || m_TurnInput1 > 0)
            if (sphere != null)
                sphere.SetActive(true);

        // Both tagged scene objects are searched for again whenever either one is missing.
        if (target == null || sphere == null)
        {
            target = GameObject.FindGameObjectWithTag("rotate");
            sphere = GameObject.FindGameObjectWithTag("sphere");
        }

        // Store the value of both input axes.
        m_TurnInput = CrossPlatformInputManager.GetAxis("Horizontal");
        m_TurnInput1 = CrossPlatformInputManager.GetAxis("Vertical");

        target.transform.position = transform.position;

        EngineAudio();

        if (m_TurnInput == 0 && m_TurnInput1 == 0)
        {
            sphere.GetComponent<SpriteRenderer>().enabled = false;
            m_MovementInput = 0;
        }
        else
        {
            // Any stick deflection gives full drive. The stick only chooses the direction.
            m_MovementInput = 1;
            sphere.GetComponent<SpriteRenderer>().enabled = true;
        }

    }
    
    private void EngineAudio()
    {
        // If there is no input (the tank is stationary)...
        if (Mathf.Abs(m_MovementInput) < 0.1f && Mathf.Abs(m_TurnInput) < 0.1f)
        {
            // ... and if the audio source is currently playing the driving clip...
            if (m_MovementAudio.clip == m_EngineDriving)
            {
                // ... change the clip to idling and play it.
                m_MovementAudio.clip = m_EngineIdling;
                // The pitch varies around the original by up to m_PitchRange. With 1 and 0.2, it
                // falls between 0.8 and 1.2.
                m_MovementAudio.pitch = Random.Range(m_OriginalPitch - m_PitchRange, m_OriginalPitch + m_PitchRange);
                m_MovementAudio.Play();
            }
        }
        else
        {
            // Otherwise if the tank is moving and if the idling clip is currently playing...
            if (m_MovementAudio.clip == m_EngineIdling)
            {
                // ... change the clip to driving and play.
                m_MovementAudio.clip = m_EngineDriving;
                m_MovementAudio.pitch = Random.Range(m_OriginalPitch - m_PitchRange, m_OriginalPitch + m_PitchRange);
                m_MovementAudio.Play();
            }
        }
    }


    private void FixedUpdate()
    {
        if (!isLocalPlayer)
        {
            return;
        }
        // Adjust the rigidbodies position and orientation in FixedUpdate.
        Move();
        Turn();

        Grounded();
    }

    private void Move()
    {
       
            if (m_MovementInput!=0)
            {
                // Exactly four wheel colliders are expected. Fewer throws, and extra ones are
                // ignored.
                for (int i = 0; i < 4; i++)
                {
                    wheelCol[i].brakeTorque = 0.0f;
                    // With the defaults, drive torque is 1 * 12 * 10 = 120. Without input, each
                    // wheel brakes with 12 * 1000 = 12000.
                    wheelCol[i].motorTorque = m_MovementInput * m_Speed * Acceleration;
                }
            }
            else
            {
                for (int i = 0; i < 4; i++)
                {
                    wheelCol[i].motorTorque = 0.0f;
                    wheelCol[i].brakeTorque = m_Speed * 1000;
                    
                }
            }

        // Speed is estimated from the fourth wheel alone. With radius 0.5 and 100 rpm: 6 * 0.5 *
        // 100 * 60 / 1000 = 18.
        currentspeed = 6f * wheelCol[3].radius * wheelCol[3].rpm * 60 / 1000;
        currentspeed = Mathf.Round(currentspeed);

        // Outside the range -30 to 45, drive is cut and the brakes are applied, even while input
        // is held.
        if (currentspeed > Topspeed || currentspeed < TopspeedR)
        {
            for (int i = 0; i < 4; i++)
            {
                wheelCol[i].motorTorque = 0.0f;
                wheelCol[i].brakeTorque = m_Speed * 1000;
            }
        }
       
    }

    private void Grounded()
    {
        for (int i = 0; i < 4; i++)
        if (!wheelCol[i].isGrounded)
        {
            transform.position = transform.position;
        }
    }

    private void Turn()
    {
        // Determine the number of degrees to be turned based on the input, speed and time between frames.
        float turn = m_TurnInput * m_TurnSpeed * Time.deltaTime;
        float turn1 = m_TurnInput1 * m_TurnSpeed * Time.deltaTime;

        // The last non-zero input is kept, so the heading stays put after the stick is released.
        if (turn != 0)
        {
            saveturn = turn;
            SavetargetRotation = transform.rotation;
        }

        if (turn1 != 0)
        {
            saveturn1 = turn1;
            SavetargetRotation = transform.rotation;
        }

        Vector3 direction = new Vector3(saveturn, 0, saveturn1);
        Quaternion toTargetRotation;
        if (direction == Vector3.zero)
        {
           // Before any input, the aim faces along +x.
           toTargetRotation = Quaternion.LookRotation(new Vector3(0.5f, 0, 0));
        }
        else
        {
            toTargetRotation = Quaternion.LookRotation(direction);
        }

            if (target != null)
            {
                // The aim marker turns at 5 times the turn speed (450 degrees per second by
                // default).
                target.transform.rotation = Quaternion.RotateTowards(target.transform.rotation, toTargetRotation, m_TurnSpeed * Time.deltaTime * 5);
            }

        if (sphere != null)
        {
            Vector3 MouseTarget = sphere.transform.position - transform.position;
            Quaternion newRotation = Quaternion.LookRotation(MouseTarget);
            // The marker is flattened to the tank's height only after this frame's look rotation
            // is taken, so it affects the next frame.
            sphere.transform.position = new Vector3(sphere.transform.position.x, transform.position.y, sphere.transform.position.z);
            // Each step starts from the rotation saved at the last input. Without input, the body
            // stays within one step of that rotation.
            transform.rotation = Quaternion.RotateTowards(SavetargetRotation, newRotation, m_TurnSpeed * Time.deltaTime * 1.2f);
        }
    }

    public void SetDefaults()
    {
        // Reset the velocity and angular velocity of the tank.
        m_Rigidbody.velocity = Vector3.zero;
        m_Rigidbody.angularVelocity = Vector3.zero;

        // Reset the inputs.
        m_MovementInput = 0f;
        m_TurnInput = 0f;

        m_LeftDustTrail.Clear();
        m_LeftDustTrail.Stop();
        m_RightDustTrail.Clear();
        m_RightDustTrail.Stop();
    }

    public void ReEnableParticles()
    {
        m_LeftDustTrail.Play();
        m_RightDustTrail.Play();
    }

    private void OnDisable()
    {
        // While disabled, the body is frozen in place. Its earlier constraints are kept so
        // OnEnable can restore them.
        m_OriginalConstrains = m_Rigidbody.constraints;
        m_Rigidbody.constraints = RigidbodyConstraints.FreezeAll;
    }

    private void OnEnable()
    {
        m_Rigidbody.constraints = m_OriginalConstrains;
    }

    private void UNetVersion()
    {
    }

    public float NetworkcountDown
    {
        get
        {
            return this.countDown;
        }
        [param: In]
        set
        {
            // countDown is dirty bit 1. OnSerialize and OnDeserialize rely on that bit.
            base.SetSyncVar<float>(value, ref this.countDown, 1u);
        }
    }

    public override bool OnSerialize(NetworkWriter writer, bool forceAll)
    {
        if (forceAll)
        {
            writer.Write(this.countDown);
            return true;
        }
        bool wroteDirtyBits = false;
        if ((base.syncVarDirtyBits & 1) != 0)
        {
            if (!wroteDirtyBits)
            {
                writer.WritePackedUInt32(base.syncVarDirtyBits);
                wroteDirtyBits = true;
            }
            writer.Write(this.countDown);
        }
        if (wroteDirtyBits)
        {
            return true;
        }
        writer.WritePackedUInt32(base.syncVarDirtyBits);
        return false;
    }

    public override void OnDeserialize(NetworkReader reader, bool initialState)
    {
        if (initialState)
        {
            this.countDown = reader.ReadSingle();
        }
        else if ((reader.ReadPackedUInt32() & 1) != 0)
        {
            this.countDown = reader.ReadSingle();
        }
    }
}
