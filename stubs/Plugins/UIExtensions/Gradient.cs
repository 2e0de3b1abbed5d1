// Stand-in for Unity UI Extensions' Gradient effect: a component that is switched on and off; nothing is drawn.
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
    public class Gradient : MonoBehaviour { }
}
