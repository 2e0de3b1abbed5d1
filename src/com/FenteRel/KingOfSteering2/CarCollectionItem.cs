/*
 * Shows one car in a collection list. SetupItem stores the key and starts a coroutine that loads
 * the car's render texture. OnSelectItem passes that stored key to the collection view.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace com.FenteRel.KingOfSteering2
{
    public class CarCollectionItem : MonoBehaviour
    {
        public string itemKey;
        public RawImage carImage;

        public void SetupItem(string carName)
        {
            itemKey = carName;
            StartCoroutine("LoadTexture");
        }

        public void ClearData()
        {
            carImage.texture = null;
        }

        public void OnSelectItem()
        {
            UIManager.Instance.CarCollectionView.SelctCollectionItem(itemKey);
        }

        IEnumerator LoadTexture()
        {
            yield return new WaitForEndOfFrame();
            // Waits one frame end, then loads "Car Render/" plus the key, so key K loads "Car
            // Render/K". If the load fails, the image keeps its previous texture and the key is
            // logged.
            Texture2D carTexture = Resources.Load("Car Render/" + itemKey) as Texture2D;
            if (carTexture != null)
            {
                carImage.texture = carTexture;
            }
            else
            {
                Debug.Log("Car Texture Not Found :" + itemKey + ":");
            }
        }
    }
}
