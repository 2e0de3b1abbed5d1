using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class PhysicsDemoUI : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// index is a scene build index from the build settings.
        /// </summary>
        public void OnClickPhysicsButton(int index)
        {
            Application.LoadLevel(index);
        }
    }
}
