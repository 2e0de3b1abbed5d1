using UnityEngine;

/// <summary>
/// Randomly spins an object in all 3 axis at awake.
/// </summary>
public partial class CFX_Demo_RandomDir : MonoBehaviour
{
    public Vector3 min, max;
    public CFX_Demo_RandomDir()
    {
        min = new Vector3(0, 0, 0);
        max = new Vector3(0, 360, 0);
    }

    private void Awake ()
    {
        // Each axis is picked on its own between min and max; the default only spins around Y,
        // from 0 to 360.
        transform.eulerAngles = new Vector3(
                    Random.Range(min.x, max.x),
					Random.Range(min.y, max.y),
					Random.Range(min.z, max.z) );
	}
}
