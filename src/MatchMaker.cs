using UnityEngine;
using UnityEngine.Networking;

public class MatchMaker : MonoBehaviour
{
    // Ends the match-making session; netIp calls it before StopHost when changing scene.
    public void Deconnet()
    {
        NetworkManager.singleton.StopMatchMaker();
    }
}
