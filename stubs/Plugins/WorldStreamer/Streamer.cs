// Stand-in for the terrain streaming package: follows a player transform; unloading its scenes is logged.
using UnityEngine;

public class Streamer : MonoBehaviour
{
    public Transform player;

    public void UnloadAllScenes() => Debug.Log("Streamer: unload all scenes");
}
