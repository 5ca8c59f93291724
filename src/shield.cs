/*
 * An empty MonoBehaviour: it has no fields and runs no code.
 */
using UnityEngine;

public class shield : MonoBehaviour
{
}
