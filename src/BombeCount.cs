/*
 * An empty MonoBehaviour: it declares no fields and runs no code.
 */
using UnityEngine;

public class BombeCount : MonoBehaviour
{
}
