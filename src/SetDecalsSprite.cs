/*
 * From the context menu, puts image on the sprite renderer and resets its tint to white.
 */
using UnityEngine;
using Sirenix.OdinInspector;
public class SetDecalsSprite : MonoBehaviour
{
    public Sprite image;
    public SpriteRenderer rendarer;
    [ContextMenu("SetImage")]
    public void SetImage()
    {
        rendarer.sprite = image;
        rendarer.color = Color.white;
    }
}
