/*
 * An empty MonoBehaviour component; it declares no members at all.
 */
using UnityEngine;

public class tower : MonoBehaviour
{
}
