/*
 * A concrete bool event, so Unity can serialize it and show it in the Inspector.
 */
using UnityEngine.Events;

namespace com.FenteRel.Utils
{
    [System.Serializable]
    public class UnityEventBool : UnityEvent<bool> { }
}
