/*
 * Empty behaviour; the AI scripts recognise a player by this component.
 */
using UnityEngine;
using UnityEngine.Networking;

public class MyPlayer : MonoBehaviour 
{
	void Start () 
	{
		
	}
	
	void Update () 
	{
		
	}
}
