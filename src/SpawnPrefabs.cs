using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Bot spawner, enabled in Solo and on a dedicated server. Once the server runs it spawns each bot
/// prefab at a start position, once; while disabled, Update does not run and nothing spawns.
/// </summary>
public class SpawnPrefabs : MonoBehaviour
{
    public GameObject[] BotPrefabs;
    bool spawned;

    // Called by a dedicated server before its host starts: the bots are spawned for that server.
    public void OnStartServerOn()
    {
        spawned = false;
    }

    void Update()
    {
        if (spawned || !NetworkServer.active)
        {
            return;
        }
        spawned = true;
        NetworkStartPosition[] posi = FindObjectsOfType<NetworkStartPosition>();
        for (int i = 0; i < BotPrefabs.Length; i++)
        {
            // One start position each in turn; with none in the scene, the spawner's own place.
            Transform t = posi.Length > 0 ? posi[i % posi.Length].transform : transform;
            GameObject bot = Instantiate(BotPrefabs[i], t.position, t.rotation);
            NetworkServer.Spawn(bot);
        }
    }
}
