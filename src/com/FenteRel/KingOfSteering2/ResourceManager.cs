using System.Collections.Generic;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class ResourceManager : MonoBehaviour
    {
        public static ResourceManager Instance;

        public List<GameObject> pooledObjects = new List<GameObject>();

        void Awake()
        {
            Instance = this;
        }

        // A returned object is hidden and kept under this manager until it is reused.
        public void ReturnObjectToPool(GameObject obj)
        {
            obj.SetActive(false);
            obj.transform.SetParent(transform);
            if (!pooledObjects.Contains(obj))
            {
                pooledObjects.Add(obj);
            }
        }
    }
}
