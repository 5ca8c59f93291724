/*
 * An empty MonoBehaviour: it declares no members and does nothing.
 */
using UnityEngine;

public class MachineBombLancher : MonoBehaviour
{
}
