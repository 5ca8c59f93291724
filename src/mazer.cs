/*
 * A component holding only a public BulletPrefab object; no code runs.
 */
using UnityEngine;

public class mazer : MonoBehaviour
{
    public GameObject BulletPrefab;
}
