/*
 * An empty MonoBehaviour: no fields, no methods, no runtime effect.
 */
using UnityEngine;

public class ShellExplosion : MonoBehaviour
{
}
