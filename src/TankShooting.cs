using UnityEngine;

public class TankShooting : MonoBehaviour
{
    public AudioSource m_ShootingAudio;         // The car's gun audio source; the weapons play their clips on it.
}
