/*
 * An empty MonoBehaviour component; it declares nothing and runs nothing.
 */
using UnityEngine;

public class ShellLancher : MonoBehaviour
{
}
