// Stand-in for the bl_MiniMap package: the minimap follows the target the game sets; map items are components that can be switched on and off.
using UnityEngine;

public class bl_MiniMap : MonoBehaviour
{
    public GameObject m_Target;

    public void SetTarget(GameObject target) => m_Target = target;
}

public class bl_MiniMapItem : MonoBehaviour
{
    public Transform Target;
}
