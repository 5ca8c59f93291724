using UnityEngine;

/// <summary>
/// The car shown in the garage. numero is its vehicle number, the prefix of its save keys (3 gives
/// "3Shell"); UpgradeWeonds reads it and the weapon components on this object.
/// </summary>
public class GrabGround : MonoBehaviour
{
    public int numero;
}
