/*
 * Each frame, this blends targetImage's color between fromColor and toColor, and damp sets how
 * fast that blend oscillates.
 */
using UnityEngine ;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
public class UIColorTween : MonoBehaviour
{
    public Color fromColor;
    public Color toColor;
    public Image targetImage;
    public float damp;
   
    // Update is called once per frame
    void Update()
    {
        targetImage.color = Color.Lerp(fromColor, toColor, Mathf.PingPong(Mathf.Sin(Time.time * damp), 1));
    }
    void OnDestroy()
    {
        targetImage = null;
    }
}
}
