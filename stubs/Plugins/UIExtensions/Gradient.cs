// Stand-in for Unity UI Extensions' Gradient effect: a component that is switched on and off, holding its colours; nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public class Gradient : MonoBehaviour
    {
        public Color vertex1 = Color.white, vertex2 = Color.black;
    }
}
