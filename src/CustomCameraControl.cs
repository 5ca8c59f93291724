/*
 * An empty MonoBehaviour; attaching it adds no camera behaviour here.
 */
using UnityEngine;

public class CustomCameraControl : MonoBehaviour
{
}
