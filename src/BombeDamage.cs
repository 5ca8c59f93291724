/*
 * An empty MonoBehaviour component: no fields, no methods, no behaviour.
 */
using UnityEngine;

public class BombeDamage : MonoBehaviour
{
}
