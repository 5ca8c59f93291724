/*
 * Loads a scene by name, first disconnecting from the match and stopping the host when both
 * network objects are present.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.Networking.Match;

public class netIp : MonoBehaviour {

    CustomeNetworkManager cs;
    MatchMaker m;
    // Update is called once per frame
    void Update()
    {
        // Looked up every frame so the references follow whichever managers currently exist.
        cs = FindObjectOfType<CustomeNetworkManager>();
        m = FindObjectOfType<MatchMaker>();
    }
    public void Scn(string x)
    {
        if (cs != null && m != null)
        {
            m.Deconnet();
            cs.StopHost();
        }
        SceneManager.LoadScene(x);
    }
}
