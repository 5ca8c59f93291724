/*
 * A component holding only a public BulletPrefab object; it runs nothing.
 */
using UnityEngine;

public class MachinGunLancher : MonoBehaviour
{
    public GameObject BulletPrefab;
}
