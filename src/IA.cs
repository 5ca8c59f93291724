using UnityEngine;

/// <summary>
/// Fourth bot kind. index is its team number: bots with the same index do not target each other.
/// </summary>
public class IA : MonoBehaviour
{
    public int index;
}
