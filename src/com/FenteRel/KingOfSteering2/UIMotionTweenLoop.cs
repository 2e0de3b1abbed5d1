using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
public partial class UIMotionTweenLoop : MonoBehaviour
{
    private RectTransform rect;
    public float damp;
    public Vector2 fromPosition;
    public Vector2 toPosition;
    // Start is called before the first frame update
    void Start()
    {
        rect = GetComponent<RectTransform>();
    }

    // Update is called once per frame
    void Update()
    {
        // Uses scaled Time.time, so this loop stops while the game is paused at time scale 0,
        // unlike the panel tweens.
        rect.anchoredPosition = Vector2.Lerp(fromPosition, toPosition, Mathf.PingPong(Mathf.Sin(Time.time * damp), 1));
    }
    void OnDestroy()
    {
        rect = null;
    }
}
}
