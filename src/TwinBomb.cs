/*
 * An empty MonoBehaviour; it declares no members and has no behaviour.
 */
using UnityEngine;

public class TwinBomb : MonoBehaviour
{
}
