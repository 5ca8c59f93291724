/*
 * A component whose only member is the bombe object reference.
 */
using UnityEngine;

public class BombeLancher : MonoBehaviour
{
    public GameObject bombe;
}
