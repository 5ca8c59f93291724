/*
 * A component whose only member is the missile Rigidbody reference.
 */
using UnityEngine;

public class TwinMissile : MonoBehaviour
{
    public Rigidbody missile;
}
