/*
 * Coordinates the whole decal editor, made up of five child panels (layers, categories, decal
 * list, paint controls and cart). Panels are switched by exact type through ShowView and HideView,
 * and OnBack walks back through them in a fixed order. The editor holds the decal layer being
 * edited, which a list cell fills in when a decal is clicked and SetDecalLayer completes from the
 * brush cursor before handing it to CarPaintManager. It also fades the panel's CanvasGroup in and
 * out. When leaving the editor, unpaid layers lead to a checkout prompt that either opens the cart
 * or deletes them.
 */
using UnityEngine;
using Com.ForbiddenByte.OSA.CustomParams;
using Com.ForbiddenByte.OSA.DataHelpers;
using Com.ForbiddenByte.OSA.Util;
using UnityEngine.UI;
using System.Linq;
using System;
using System.Collections;
using Newtonsoft.Json;
using com.FenteRel.KingOfSteering2;
using I2.Loc;

namespace FenteRel.PaintSystem
{
    public class CarDecalsView : MonoBehaviour
    {
        public CarDecalsLayerView carDecalsLayerView;
        public CarDecalsCategoryView carDecalsCategoryView;
        public CarDecalsListView carDecalsListView;
        public CarDecalsPaintView carDecalsPaintView;
        public CarDecalsCartView carDecalsCartView;

        private int m_SelectedDecalCategory;
        public int SelectedDecalCategory
        {
            get
            {
                return m_SelectedDecalCategory;
            }
            set
            {
                m_SelectedDecalCategory = value;
            }
        }

        public DecalLayer m_SelectedDecalLayer;
        /// <summary>
        /// The getter creates a default layer (ids 0, 0, zero vector) on first access.
        /// SetDecalPreview and SetDecalLayer read the field directly, so they expect this getter or
        /// the setter to have been used first.
        /// </summary>
        public DecalLayer SelectedDecalLayer
        {
            get
            {
                if (m_SelectedDecalLayer == null)
                {
                    m_SelectedDecalLayer = new DecalLayer( 0, 0, Vector2.zero);
                }                

                return m_SelectedDecalLayer;
            }
            set
            {
                m_SelectedDecalLayer = value;
            }
        }

        bool isNormalDecal = true;

        public void Start()
        {
            
        }

        /// <summary>
        /// Fades the editor in, switches to camera mode 1, opens the layer list and resets the
        /// brush colour.
        /// </summary>
        public void Show()
        {
            gameObject.SetActive(true);

            isNormalDecal = true;
            gameObject.SetActive(true);
            StartCoroutine(AnimateIn());
            SetCameraView(1);
            ShowView<CarDecalsLayerView>();
            CarPaintManager.Instance.ResetBrushColor();
        }

        void OnEnable()
        {
            
        }

        void OnDisable()
        {
        }

        /// <summary>
        /// Matches each panel's runtime type exactly against T and shows the first match. A T that
        /// matches no panel does nothing, and only the named panel is shown, so callers hide the
        /// others themselves.
        /// </summary>
        public void ShowView<T>()
        {
            if (carDecalsLayerView.GetType() == typeof(T))
            {
                carDecalsLayerView.Show();
            }
            else if (carDecalsCategoryView.GetType() == typeof(T))
            {
                carDecalsCategoryView.Show();
            }
            else if (carDecalsListView.GetType() == typeof(T))
            {
                carDecalsListView.Show();
            }
            else if (carDecalsPaintView.GetType() == typeof(T))
            {
                carDecalsPaintView.Show();
            }
            else if(carDecalsCartView.GetType() == typeof(T))
            {
                carDecalsCartView.Show();
            }
        }

        public void HideView<T>()
        {
            if (carDecalsLayerView.GetType() == typeof(T))
            {
                carDecalsLayerView.Hide();
            }
            else if (carDecalsCategoryView.GetType() == typeof(T))
            {
                carDecalsCategoryView.Hide();
            }
            else if (carDecalsListView.GetType() == typeof(T))
            {
                carDecalsListView.Hide();
            }
            else if (carDecalsPaintView.GetType() == typeof(T))
            {
                carDecalsPaintView.Hide();
            }
            else if (carDecalsCartView.GetType() == typeof(T))
            {
                carDecalsCartView.Hide();
            }
        }

        public void SetScaleMode(ScaleMode scaleMode)
        {
            CarPaintManager.Instance.ScaleMode = scaleMode;
        }

        public void SetDecalPreview(Vector2 scale, bool nonFlippable)
        {
            Debug.Log("Set Decal Preview");
            CarPaintManager.Instance.SetDecalPreview(m_SelectedDecalLayer, scale, nonFlippable);
        }

        /// <summary>
        /// Captures where the brush cursor currently sits and stores that position, rotation (the z
        /// euler angle only), flip, colour and order on the selected layer before it is registered
        /// and placed.
        /// </summary>
        public void SetDecalLayer()
        {
            Transform trans = CarPaintManager.Instance.brushCursor.transform;
            // Tiled decals take their scale from the cursor's size, with z left at 0; other decals
            // use the cursor transform's local scale.
            Vector3 scale = CarPaintManager.Instance.Tilable ? new Vector3(CarPaintManager.Instance.brushCursor.size.x, CarPaintManager.Instance.brushCursor.size.y) : trans.transform.localScale;

            m_SelectedDecalLayer.SetTransform(trans.position, trans.eulerAngles.z, scale);
            m_SelectedDecalLayer.SetFlip(CarPaintManager.Instance.brushCursor.flipX, CarPaintManager.Instance.brushCursor.flipY);
            // The colour is stored as a #RRGGBB hex string with alpha dropped; for example, pure
            // red becomes "#FF0000".
            m_SelectedDecalLayer.DecalColor = "#" + ColorUtility.ToHtmlStringRGB(CarPaintManager.Instance.GetBrushColor());
            m_SelectedDecalLayer.DecalLayerOrder = CarPaintManager.Instance.GetLayerOrder(m_SelectedDecalLayer.DecalLayerId);
            CarPaintManager.Instance.SetDecalLayer(m_SelectedDecalLayer);
            CarPaintManager.Instance.PlaceDecal(m_SelectedDecalLayer, false);
        }

        public void MirrorDecal()
        {
            CarPaintManager.Instance.SetMirrorDecalPreview();
        }

        public void FlipDecal()
        {
            CarPaintManager.Instance.FlipDecal();
        }

        public void SortDecalLayer(string layer, int sortIndex, int sortToIndex)
        {
            CarPaintManager.Instance.SortDecalLayer(layer, sortIndex, sortToIndex);
        }

        /// <summary>
        /// The layer list is refilled after deletion so that its cell count matches the shortened
        /// layer data.
        /// </summary>
        public void DeleteDecalLayer(string layer, int index)
        {
            CarPaintManager.Instance.DeleteDecalLayer(layer, index, true, true);
            carDecalsLayerView.RefillLayers();
        }

        public bool ResourcesLoaded(string path)
        {
            return CarPaintManager.Instance.loadedResources.Contains(path);
        }

        void OnCheckoutOkay()
        {
            ShowView<CarDecalsCartView>();
        }

        /// <summary>
        /// Answers No in the checkout prompt by discarding every unpaid decal layer, then leaves
        /// the editor the same way OnBack does when nothing is unpaid.
        /// </summary>
        void OnCheckoutCancel()
        {
            CarPaintManager.Instance.DeleteAllUnPaidDecalLayers();
            HideView<CarDecalsLayerView>();
            gameObject.SetActive(false);
            UIManager.Instance.carModificationView.OpenPanel();
            UIManager.Instance.carShowcaseCamera.SetMotionEnabled(true);
        }

         /// <summary>
         /// Raises the alpha by deltaTime divided by 0.3 each frame, so it reaches 1 in about 0.3
         /// seconds; at 60 fps each step is about 0.056, which takes about 18 frames.
         /// </summary>
         IEnumerator AnimateIn()
        {
            float rate = 1f / 0.3f;
            float i = 0;
            CanvasGroup panel = GetComponent<CanvasGroup>();
            while (i < 1)
            {
                i += rate * Time.deltaTime;
                panel.alpha = i;
                yield return 0;
            }
        }

        /// <summary>
        /// Fades the alpha out over about 0.7 seconds. Deactivating the object once the alpha
        /// reaches 0 also stops this coroutine.
        /// </summary>
        IEnumerator AnimateOut()
        {
            float rate = 1f / 0.7f;
            float i = 1f;
            CanvasGroup panel = GetComponent<CanvasGroup>();

            while (i > 0)
            {
                i -= rate * Time.deltaTime;
                panel.alpha = i;
                yield return 0;

                if (panel.alpha <= 0)
                {
                    gameObject.SetActive(false);
                }
            }
        }

        public void HidePanel()
        {
            Debug.LogError("Hide Panel Called");

            StartCoroutine(AnimateOut());
            UIManager.Instance.carShowcaseCamera.SetMotionEnabled(true);
        }

        /// <summary>
        /// Back steps: close the cart if it is open; otherwise move from categories to layers, from
        /// the decal list to categories, or from paint controls to the decal list. Leaving the
        /// paint controls first resets the decal that was being edited.
        /// </summary>
        public void OnBack()
        {
            if (carDecalsCartView.gameObject.activeSelf)
            {
                CarDecalsCartView cv = carDecalsCartView;
                cv.Hide();
            }
            else
            {
                // The cart is tested with activeSelf and the other panels with isActiveAndEnabled,
                // so the cart takes priority even when its own parent object is inactive.
                if (carDecalsCategoryView.isActiveAndEnabled)
                {
                    HideView<CarDecalsCategoryView>();
                    ShowView<CarDecalsLayerView>();
                }
                else if (carDecalsListView.isActiveAndEnabled)
                {
                    HideView<CarDecalsListView>();
                    ShowView<CarDecalsCategoryView>();
                }
                else if (carDecalsPaintView.isActiveAndEnabled)
                {
                    CarPaintManager.Instance.ResetDecal(m_SelectedDecalLayer);
                    HideView<CarDecalsPaintView>();
                    ShowView<CarDecalsListView>();
                }
                else
                {
                    // Reached from the layer list: unpaid layers trigger a Yes/No checkout prompt,
                    // and otherwise the editor closes and the car modification panel reopens with
                    // camera motion enabled.
                    if (CarPaintManager.Instance.GetAllUnPaidDecalLayers().Count > 0)
                    {
                        AdditiveUIManager.instance.confirmationView.ShowView(LocalizationManager.GetTermTranslation("CHECKOUT MESSAGE"), OnCheckoutOkay, OnCheckoutCancel, ConfirmationDialogType.YesNo);
                    }
                    else
                    {
                        HideView<CarDecalsLayerView>();
                        gameObject.SetActive(false);
                        UIManager.Instance.carModificationView.OpenPanel();
                        UIManager.Instance.carShowcaseCamera.SetMotionEnabled(true);
                    }
                }
            }
        }

        public void OnCart()
        {
            carDecalsCartView.Show();
        }

        /// <summary>
        /// Casts the index straight to PaintCameraMode, so the value must be a defined member of
        /// that enum.
        /// </summary>
        public void SetCameraView(int viewIndex)
        {
            PaintCameraMode viewMode = (PaintCameraMode)viewIndex;
            CarPaintManager.Instance.SwitchCamera(viewMode, 0f);
        }

        public void ToggleDecale()
        {
            isNormalDecal = !isNormalDecal;
         
        }

        public void OnClearAll()
        {          
        }
    }
}
