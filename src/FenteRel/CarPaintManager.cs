/*
 * Runs the car paint editor: a brush cursor sprite, and optionally a mirror cursor on the opposite
 * side, previews a decal, and placing it creates a positioned SpriteRenderer under the paint layer
 * whose sprite, scale, flips, sorting and color are applied once an asynchronous resource load
 * finishes. decalLayerData holds the stored layer entries and paintLayers the matching renderers,
 * both keyed by layer id; delete and sort use one index into both lists, so their positions must
 * line up. The canvas camera stays off except for short refreshes: RefreshCameraRender switches it
 * on, which renders at once, and off again at the end of the frame. SetupNewCarData destroys old
 * renderers and rebuilds them from stored data, and SaveData writes the dictionary to
 * DataManager's car configuration.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.FenteRel.KingOfSteering2;
using com.FenteRel.Utils;
using Sirenix.OdinInspector;
using FenteRel.PaintSystem;
using Newtonsoft.Json;
using UnityEngine;

namespace FenteRel
{
    public partial class CarPaintManager : SerializedMonoBehaviour
    {
        /// <summary>
        /// Static handle assigned in Awake, so it is null until an instance has awakened.
        /// </summary>
        public static CarPaintManager Instance;

        public DecalData decalData;
        public SpriteRenderer brushCursor;
        public SpriteRenderer mirrorBrushCursor;

        public Camera sceneCamera;
        public Camera canvasCamera;
        public Transform canvasBase;
        [SerializeField] private GameObject paintLayer;
        public RenderTexture canvasTexture;

        public Material baseMaterial;
        public Sprite layerMaskSprite;

        /// <summary>
        /// Created in Init, which runs from Start, so SwitchCamera needs Start to have run first;
        /// it is raised with the layer name on each camera switch.
        /// </summary>
        [NonSerialized] public UnityEventString CameraLayerModeEvent;

        /// <summary>
        /// Stored decal layers keyed by layer id; the mirror path in PlaceDecal uses
        /// PaintCameraMode names such as "Left" as ids, and TransformDecal builds sorting layer
        /// names from them.
        /// </summary>
        public Dictionary<string, List<DecalLayer>> decalLayerData = new Dictionary<string, List<DecalLayer>>();
        /// <summary>
        /// Resource paths of stored or placed decals; a brush sprite is unloaded only when the
        /// current decal's path is absent here, so sprites named by stored layers stay loaded.
        /// </summary>
        public List<string> loadedResources = new List<string>();

        // Private Members
        private bool m_Enable = false;

        private float m_YAxis = 0.5f;
        private float m_XAxis = 0f;

        private CarPaintTransformController m_TransformController;
        private PaintMode m_Mode = PaintMode.Decal;
        private ScaleMode m_ScaleMode;

        private Color m_BrushColor = Color.white;
        private float m_CanvasScale;
        private Ray m_CursorRay;

        /// <summary>
        /// Renderers of placed decals under the same layer ids as decalLayerData, appended in the
        /// order their sprites finish loading.
        /// </summary>
        public Dictionary<string, List<SpriteRenderer>> paintLayers = new Dictionary<string, List<SpriteRenderer>>();

        private bool m_MouseClicked;
        private SpriteRenderer m_CanvasBase;
        /// <summary>
        /// Brush start position per raw camera side, replaced in SetupNewCarData; SetDecalPreview
        /// indexes it with PaintCameraModeRaw, so a side without an entry throws
        /// KeyNotFoundException there.
        /// </summary>
        [SerializeField] private Dictionary<PaintCameraMode, Vector3> paintInitPositionList;

        public bool Enable
        {
            get => m_Enable;
            // Turning on also calls Render, so the canvas camera draws immediately in this frame
            // instead of waiting for its normal render.
            set
            {
                canvasCamera.enabled = value;
                if (value)
                {
                    canvasCamera.Render();
                }

                m_Enable = value;
            }
        }

        public bool Tilable { get; private set; }
        public bool NonFlipable { get; private set; }

        public PaintCameraMode PaintCameraMode { get; private set; }
        /// <summary>
        /// The side as requested; PaintCameraMode folds Back and Hood into Top, while this keeps
        /// the side used for the brush start position and the showcase camera.
        /// </summary>
        public PaintCameraMode PaintCameraModeRaw { get; private set; }
        /// <summary>
        /// Name of the folded mode, e.g. "Top" when the raw mode was Hood.
        /// </summary>
        public string Layer => PaintCameraMode.ToString();
        public ScaleMode ScaleMode
        {
            get => m_ScaleMode;
            set => m_ScaleMode = value;
        }

        private void Awake()
        {
            Instance = this;

            // Cached once here; SetCanvasBaseColor tints this renderer.
            m_CanvasBase = canvasBase.GetComponent<SpriteRenderer>();
        }

        private void Start()
        {
            Init();
        }

        public Decal GetDecalByIdAndPackId(int packId, int decalId)
        {
            return decalData.GetDecalPackById(packId).GetDecalById(decalId);
        }

        /// <summary>
        /// Flattens all layer lists and keeps the entries whose IsPaid is false.
        /// </summary>
        public List<DecalLayer> GetAllUnPaidDecalLayers()
        {
            return GetAllDecalLayers().Where(x => x.IsPaid == false).ToList();
        }

        public void DeleteAllUnPaidDecalLayers()
        {
            // Collects a layer id and index pair for every unpaid entry, then deletes in reverse
            // order of collection, so within one layer the higher index goes first and lower
            // indices stay valid; e.g. unpaid entries at 1 and 3 in one layer are removed as 3,
            // then 1.
            List<string> unpaidDecalLayerIds = new List<string>();
            List<int> unPaidDecalLayerIndexes = new List<int>();

            foreach (KeyValuePair<string,List<DecalLayer>> pair in decalLayerData)
            {
                var index = 0;
                foreach (var decalLayer in pair.Value)
                {
                    if (decalLayer.IsPaid == false)
                    {
                        unpaidDecalLayerIds.Add(pair.Key);
                        unPaidDecalLayerIndexes.Add(index);
                    }
                    index++;
                }
            }

            if (unpaidDecalLayerIds.Count > 0)
            {
                for (int i = unpaidDecalLayerIds.Count - 1; i > -1 ; i--)
                {
                    // Refresh and save are switched off per delete and done once after the loop.
                    DeleteDecalLayer(unpaidDecalLayerIds[i], unPaidDecalLayerIndexes[i], false, false);
                }
                StartCoroutine("RefreshCameraRender");
                SaveData();
            }

        }

        /// <summary>
        /// Replaces the stored layers with data, or an empty dictionary when data is null, then
        /// rebuilds a renderer for every entry through PlaceDecal.
        /// </summary>
        public void LoadData(Dictionary<string, List<DecalLayer>> data)
        {
            decalLayerData = new Dictionary<string, List<DecalLayer>>();

            if (data != null)
            {
                decalLayerData = data;
            }

            foreach (KeyValuePair<string, List<DecalLayer>> pair in decalLayerData)
            {
                foreach (var decalLayer in pair.Value)
                {
                    // The dictionary key is copied onto each entry, so its renderer lands in the
                    // matching sorting layer and paintLayers list.
                    decalLayer.DecalLayerId = pair.Key;

                    if (!loadedResources.Contains(decalLayer.DecalPath))
                    {
                        loadedResources.Add(decalLayer.DecalPath);
                    }

                    // forceRender makes each load coroutine refresh the canvas when its own sprite
                    // arrives, since the loads finish asynchronously.
                    PlaceDecal(decalLayer, true);
                }
            }
        }

        public void RefreshPaintData()
        {
            StartCoroutine("RefreshCameraRender");
        }

        public void SwitchCamera(PaintCameraMode mode, float delay = 0f)
        {
            // E.g. Hood leaves PaintCameraModeRaw at Hood but sets PaintCameraMode and the event
            // value to Top, because Back and Hood are painted on the Top layer; the showcase
            // camera still goes to the raw side.
            PaintCameraModeRaw = mode;
            
            if (mode == PaintCameraMode.Back || mode == PaintCameraMode.Hood)
            {
                mode = PaintCameraMode.Top;
            }

            PaintCameraMode = mode;

            CameraLayerModeEvent.Invoke(PaintCameraMode.ToString());
            StartCoroutine(WaitAndSwitchCamera(delay, PaintCameraModeRaw));
        }

        /// <summary>
        /// Builds the name and preview path of the decal set at index; resourcePath and
        /// previewSpriteName are joined with no separator inserted, and an index out of range
        /// throws.
        /// </summary>
        public DecalPreviewData GetPreviewSpritePath(int index)
        {
            var decalPrevData =new DecalPreviewData
            {
                name = decalData.decals[index].GetLocalizedPreviewName(),
                resourcePath =  $"{decalData.decals[index].resourcePath}{decalData.decals[index].previewSpriteName}"
            };
            
            return decalPrevData;
        }

        public Decals GetDecals(int index)
        {
            return decalData.decals[index];
        }

        public Color GetBrushColor()
        {
            // Reads the color straight from the brush cursor renderer.
            return brushCursor.color;
        }

        public int GetLayerOrder(string layerId)
        {
            // The next order is the layer's entry count plus one: an unknown or empty layer gives
            // 1, a layer holding 3 entries gives 4.
            int layerOrder = 1;
            
            if (decalLayerData.ContainsKey(layerId))
            {
                layerOrder = decalLayerData[layerId].Count + 1;
            }

            return layerOrder;
        }

        /// <summary>
        /// Stores what Clone returns rather than the argument, creating the layer's list on first
        /// use, then records the resource path and saves.
        /// </summary>
        public void SetDecalLayer(DecalLayer decalLayer)
        {
            if (!decalLayerData.ContainsKey(decalLayer.DecalLayerId))
            {
                decalLayerData.Add(decalLayer.DecalLayerId, new List<DecalLayer>());
            }

            var decalLayerCopy = decalLayer.Clone(decalLayer);
            
            decalLayerData[decalLayer.DecalLayerId].Add(decalLayerCopy);

            if (!loadedResources.Contains(decalLayer.DecalPath))
            {
                loadedResources.Add(decalLayer.DecalPath);
            }
            
            SaveData();
        }

        /// <summary>
        /// Cancels a preview: hides both cursors, resets their transforms, colors and sprites,
        /// turns off the canvas camera and transform controller, and queues a one-frame canvas
        /// refresh.
        /// </summary>
        public void ResetDecal(DecalLayer decalLayer)
        {
            brushCursor.gameObject.SetActive(false);
            mirrorBrushCursor.gameObject.SetActive(false);

            if (!loadedResources.Contains(decalLayer.DecalPath))
            {
                // Skipped when a stored layer names this path, so a sprite still in use by placed
                // decals stays loaded.
                Resources.UnloadAsset(brushCursor.sprite);
            }
            
            ResetBrushTransforms();
            ResetBrushColor();

            brushCursor.sprite = null;
            mirrorBrushCursor.sprite = null;

            Enable = false;
            // Assigned after Enable, so the controller follows the new false value.
            m_TransformController.enabled = Enable;
            
            StartCoroutine("RefreshCameraRender");
        }

        public void ResetBrushColor()
        {
            brushCursor.color = Color.white;
            mirrorBrushCursor.color = Color.white;
        }

        public void SetDecalPreview(DecalLayer decalLayer, Vector2 scale, bool nonFlippable)
        {
            // Loads the decal's sprite into the brush and places it at the raw side's start
            // position with zero rotation and the given scale; the canvas camera and controller
            // are switched on even when no sprite is found.
            Tilable = decalLayer.TiledDecal;
            NonFlipable = nonFlippable;

            var sprite = GetDecalSprite(decalLayer);
            if (sprite)
            {
                SetDecal(sprite);

                if (!brushCursor.gameObject.activeSelf)
                {
                    brushCursor.gameObject.SetActive(true);
                }

                // Raw mode is used, so Back and Hood get their own start positions although they
                // paint on the Top layer.
                brushCursor.transform.localPosition = paintInitPositionList[PaintCameraModeRaw];
                brushCursor.transform.eulerAngles = Vector3.zero;
                brushCursor.transform.localScale = new Vector3(scale.x, scale.y, 1f);

                // Runs after the zero rotation above, so the Hood and Back rotations it sets are
                // kept.
                AdjustBrushFliping(PaintCameraModeRaw, brushCursor);

                if (decalLayer.TiledDecal)
                {
                    brushCursor.drawMode = SpriteDrawMode.Tiled;
                    // Tiled previews draw over a fixed 3.5 by 3.5 area instead of using scale.
                    brushCursor.size = Vector2.one * 3.5f;
                }
                else
                {
                    brushCursor.drawMode = SpriteDrawMode.Simple;
                }

                // E.g. layer id "Top" gives sorting layer "PaintLayerTop"; order 999 keeps the
                // preview above placed decals whose orders stay below it.
                brushCursor.sortingLayerName = $"PaintLayer{decalLayer.DecalLayerId}";
                brushCursor.sortingOrder = 999;
                brushCursor.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
            }
            
            Enable = true;
            m_TransformController.enabled = Enable;
        }

        public void PlaceDecal(DecalLayer decalLayer, bool forceRender = false)
        {
            // Places the given layer with the main brush; when the mirror cursor is visible it
            // also builds an opposite-side copy from the mirror cursor's world position, z
            // rotation, scale or tiled size, and flips.
            PlaceDecalInternal(decalLayer, brushCursor, forceRender);

            if (mirrorBrushCursor.gameObject.activeSelf)
            {
                var mirrorDecalLayer = decalLayer.Clone(decalLayer);
                var mirrorDecalTransform = mirrorBrushCursor.transform;
                // "Left" maps to "Right" and every other id, "Top" included, maps to "Left".
                var mirrorDecalLayerId = mirrorDecalLayer.DecalLayerId == PaintCameraMode.Left.ToString()
                    ? PaintCameraMode.Right.ToString()
                    : PaintCameraMode.Left.ToString();

                mirrorDecalLayer.DecalLayerId = mirrorDecalLayerId;
                var scale = mirrorDecalTransform.localScale;

                if (mirrorBrushCursor.drawMode == SpriteDrawMode.Tiled)
                {
                    // Tiled cursors store their tile area size as the scale, since TransformDecal
                    // applies DecalScale to size for tiled decals.
                    scale = mirrorBrushCursor.size;
                    mirrorDecalLayer.TiledDecal = true;
                }

                mirrorDecalLayer.SetTransform(mirrorDecalTransform.position, mirrorDecalTransform.eulerAngles.z, scale);
                mirrorDecalLayer.SetFlip(mirrorBrushCursor.flipX, mirrorBrushCursor.flipY);

                // Only the mirror copy is stored by this method.
                SetDecalLayer(mirrorDecalLayer);

                PlaceDecalInternal(mirrorDecalLayer, mirrorBrushCursor);
            } 
        }

        public void SetMirrorDecalPreview()
        {
            // Left mirrors to Right and every other mode mirrors to Left.
            var mirrorLayer = PaintCameraMode.Left;
            
            if (PaintCameraMode == PaintCameraMode.Left)
            {
                mirrorLayer = PaintCameraMode.Right;
            }


            mirrorBrushCursor.sortingLayerName = mirrorLayer == PaintCameraMode.Left ? "PaintLayerLeft" : "PaintLayerRight";
            mirrorBrushCursor.sortingOrder = 999;
            mirrorBrushCursor.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;

            var mirrorRot = mirrorBrushCursor.transform.eulerAngles;
            // Reflects the angle across the vertical axis, e.g. a main z angle of 30 gives 150.
            mirrorRot.z = 180f - brushCursor.transform.eulerAngles.z;
            mirrorBrushCursor.transform.eulerAngles = mirrorRot;

            mirrorBrushCursor.transform.localScale = brushCursor.transform.localScale;

            mirrorBrushCursor.gameObject.SetActive(true);
            mirrorBrushCursor.sprite = brushCursor.sprite;
            mirrorBrushCursor.color = brushCursor.color;
            
            Debug.Log(PaintCameraMode);
            var pos = brushCursor.transform.localPosition;
            // Taken from the mirror's localScale, just copied from the main brush, or from the
            // main brush's tile size when tiled.
            var scale = mirrorBrushCursor.transform.localScale;

            if (brushCursor.drawMode == SpriteDrawMode.Tiled)
            {
                scale = brushCursor.size;
            }
            
            // The negated local position is written in the mirror's current parent space;
            // SetParent with true then keeps that world position under the main cursor's parent.
            pos.y = -pos.y;
            mirrorBrushCursor.transform.localPosition = pos;
            mirrorBrushCursor.transform.SetParent(brushCursor.transform.parent, true);

            if (brushCursor.drawMode == SpriteDrawMode.Tiled)
            {
                // Tiled mirrors keep unit scale and carry the area in size, so it is not scaled
                // twice.
                mirrorBrushCursor.transform.localScale = Vector3.one;
                mirrorBrushCursor.drawMode = SpriteDrawMode.Tiled;
                mirrorBrushCursor.size = scale;
            }
            else
            {
                mirrorBrushCursor.drawMode = SpriteDrawMode.Simple;
                mirrorBrushCursor.transform.localScale = scale;
            }

            AdjustMirrorBrushFliping(mirrorLayer, mirrorBrushCursor, brushCursor);

            // Switches to the mirror side first, then back to the original raw side, which is
            // shown after a one second delay.
            var originalMode = PaintCameraModeRaw;
            SwitchCamera(mirrorLayer);

            SwitchCamera(originalMode, 1f);
        }

        public void FlipDecal()
        {
            // Only the main cursor flips; the mirror takes its flip from the main brush when
            // SetMirrorDecalPreview runs.
            brushCursor.flipX = !brushCursor.flipX;
        }

        /// <summary>
        /// Refresh and save run by default; DeleteAllUnPaidDecalLayers turns both off to do them
        /// once for a batch.
        /// </summary>
        public void DeleteDecalLayer(string layer, int index, bool forceCameraRender = true, bool saveData = true)
        {
            RemoveAndUnloadDecal(layer, index);

            if (forceCameraRender)
            {
                StartCoroutine("RefreshCameraRender");
            }

            if (saveData)
            {
                SaveData();
            }
        }

        private void RemoveAndUnloadDecal(string layer, int index)
        {
            // layer and index must be valid in both dictionaries, since the same index is removed
            // from decalLayerData and paintLayers.
            var decalLayer = decalLayerData[layer][index];
            var decalSource = decalLayerData[layer][index].DecalSource;
            
            decalLayerData[layer].RemoveAt(index);
            // Starts an asynchronous unload of assets with no remaining references.
            Resources.UnloadUnusedAssets();
            Destroy(paintLayers[layer][index]);           
            paintLayers[layer].RemoveAt(index);
        }

        public void SortDecalLayer(string layer, int sortIndex, int sortToIndex)
        {
            // Swaps two entries of one layer: their DecalLayerOrder values are exchanged and they
            // trade positions, and the renderers take the swapped sorting orders; e.g. index 0
            // with order 1 and index 2 with order 3 leave the old first entry at index 2 with
            // order 3.
            DecalLayer sortDecalLayer = new DecalLayer();
            DecalLayer sortToDecalLayer = new DecalLayer();

            sortDecalLayer = sortDecalLayer.Clone(decalLayerData[layer][sortIndex]);
            decalLayerData[layer][sortIndex] = null;
            
            sortToDecalLayer = sortToDecalLayer.Clone(decalLayerData[layer][sortToIndex]);
            decalLayerData[layer][sortToIndex] = null;

            var sortOrder = sortDecalLayer.DecalLayerOrder;
            var sortToOrder = sortToDecalLayer.DecalLayerOrder;

            sortDecalLayer.DecalLayerOrder = sortToOrder;
            sortToDecalLayer.DecalLayerOrder = sortOrder;

            decalLayerData[layer][sortToIndex] = sortDecalLayer;
            decalLayerData[layer][sortIndex] = sortToDecalLayer;

            var sortDecalSpriteRenderer = paintLayers[layer][sortIndex];
            var sortToDecalSpriteRenderer = paintLayers[layer][sortToIndex];
            
            sortDecalSpriteRenderer.sortingOrder = sortToOrder;
            sortToDecalSpriteRenderer.sortingOrder = sortOrder;

            // Renderer positions are swapped too, keeping both lists aligned.
            paintLayers[layer][sortIndex] = paintLayers[layer][sortToIndex];
            paintLayers[layer][sortToIndex] = sortDecalSpriteRenderer;

            StartCoroutine("RefreshCameraRender");

            SaveData();
        }

        private List<DecalLayer> GetAllDecalLayers()
        {
            List<DecalLayer> decalLayers = new List<DecalLayer>();
            
            foreach (KeyValuePair<string, List<DecalLayer>> pair in decalLayerData)
            {
                decalLayers.AddRange(pair.Value);
            }

            return decalLayers;
        }

        private void Init()
        {
            m_TransformController = GetComponent<CarPaintTransformController>();

            // The canvas x scale is copied to every axis, and orthographic size is half of it, so
            // the view height equals the canvas width; e.g. scale 10 gives size 5 and a
            // 10-unit-high view.
            m_CanvasScale = canvasBase.localScale.x;
            canvasBase.localScale = m_CanvasScale * Vector3.one;
            canvasCamera.orthographicSize = m_CanvasScale * 0.5f;
            
            // Resets paintLayers, dropping anything assigned before Start.
            paintLayers = new Dictionary<string, List<SpriteRenderer>>();

            CameraLayerModeEvent = new UnityEventString();
        }

        public void SetupNewCarData(CarPainter carPainter, Dictionary<string, List<DecalLayer>> paintData)
        {
            // Renderers are destroyed first; without a painter the previous start positions stay,
            // then the new data is loaded.
            ClearOldData();

            if (carPainter != null)
            {
                paintInitPositionList = carPainter.paintInitPositionList;
            }
            
            LoadData(paintData);
        }
        
        public void SetCanvasBaseColor(Color color)
        {
            // Alpha is forced to 1, so the canvas base is always opaque.
            color.a = 1f;
            m_CanvasBase.color = color;
            StartCoroutine("RefreshCameraRender");
        }

        public void ClearOldData()
        {
            // Destroys each renderer's GameObject and empties paintLayers; decalLayerData is left
            // for LoadData to replace.
            foreach (KeyValuePair<string, List<SpriteRenderer>> pair in paintLayers)
            {
                foreach (var spriteRenderer in pair.Value)
                {
                    Destroy(spriteRenderer.gameObject);
                }

                pair.Value.Clear();

            }

            paintLayers.Clear();
        }

        private void SetDecal(Sprite decalSprite)
        {
            
            brushCursor.sprite = decalSprite;
        }

        private void AdjustBrushFliping(PaintCameraMode layer, SpriteRenderer mainBrush)
        {
            // Both flips are reset, then Right flips both axes, Left flips X unless NonFlipable,
            // and Top, Hood and Back set only the z rotation to 0, 270 and 90.
            mainBrush.flipX = mainBrush.flipY = false;
            switch (layer)
            {
                case PaintCameraMode.Right:
                    mainBrush.flipX = mainBrush.flipY = true;
                    break;
                case PaintCameraMode.Left:
                    mainBrush.flipX = !NonFlipable;
                    break;
                case PaintCameraMode.Top:
                    mainBrush.transform.eulerAngles = new Vector3(0f, 0f, 0f);
                    break;
                case PaintCameraMode.Hood:
                    mainBrush.transform.eulerAngles = new Vector3(0f, 0f, 270f);
                    break;
                case PaintCameraMode.Back:
                    mainBrush.transform.eulerAngles = new Vector3(0f, 0f, 90f);
                    break;
            }
        }

        private void AdjustMirrorBrushFliping(PaintCameraMode layer, SpriteRenderer mirrorBrush, SpriteRenderer mainBrush)
        {
            // Only Right and Left are handled below, and SetMirrorDecalPreview passes only those,
            // so this initial inverted X is always overwritten there; NonFlipable forces X to
            // false for Right and true for Left.
            mirrorBrush.flipX = !mainBrush.flipX;
            switch (layer)
            {
                case PaintCameraMode.Right:
                    mirrorBrush.flipX = NonFlipable? false : !mainBrush.flipX;
                    mirrorBrush.flipY = false;
                    break;
                case PaintCameraMode.Left:
                    mirrorBrush.flipX = NonFlipable? true : !mainBrush.flipX;
                    mirrorBrush.flipY = true;
                    break;
            }
        }
        
        private void ResetBrushTransforms()
        {
            brushCursor.transform.localPosition = Vector3.zero;
            mirrorBrushCursor.transform.localPosition = Vector3.zero;
            
            brushCursor.transform.localEulerAngles = Vector3.zero;
            mirrorBrushCursor.transform.localEulerAngles = Vector3.zero;
            
            brushCursor.transform.localScale = Vector3.one;
            mirrorBrushCursor.transform.localScale = Vector3.one;
        }

        private Sprite GetDecalSprite(DecalLayer decalLayer)
        {
            // Returns null when the pack or the decal id is not found; the load path joins the
            // pack's resourcePath and decalName with no separator inserted.
            var decalPack = decalData.GetDecalPackById(decalLayer.DecalPackId);

            if (decalPack)
            {
                var decal = decalPack.GetDecalById(decalLayer.DecalId);
            
                // The empty property pattern is a plain null check.
                if (decal is { })
                {
                    return Resources.Load<Sprite>($"{decalPack.resourcePath}{decal.decalName}");
                }
            }

            return null;
        }
        
        private void PlaceDecalInternal(DecalLayer decalLayer, SpriteRenderer brush, bool forceRender = false)
        {
            // Unloads the brush's preview sprite unless a stored layer uses the same path; the new
            // decal loads its own sprite from DecalPath.
            if (!loadedResources.Contains(decalLayer.DecalPath))
            {
                Resources.UnloadAsset(brush.sprite);
            }
            // Named from id and order, e.g. "Decal - Top - 3"; sprite, scale, flips, sorting and
            // color follow in TransformDecal once loading ends.
            var decal = new GameObject($"Decal - {decalLayer.DecalLayerId} - {decalLayer.DecalLayerOrder}");
            var decalSpriteRenderer = decal.AddComponent<SpriteRenderer>();
            
            decal.transform.position = decalLayer.DecalPos;
            decal.transform.eulerAngles = new Vector3(0f, 0f, decalLayer.DecalAngle);

            StartCoroutine(LoadSprite(decalLayer, decalSpriteRenderer, forceRender));
        }

        private void TransformDecal(DecalLayer decalLayer, SpriteRenderer spriteRenderer)
        {
            // Tiled decals put DecalScale into size and keep unit scale; others use it as
            // localScale.
            if (decalLayer.TiledDecal)
            {
                spriteRenderer.drawMode = SpriteDrawMode.Tiled;
                spriteRenderer.size = new Vector2(decalLayer.DecalScale.x, decalLayer.DecalScale.y);
            }
            else
            {
                spriteRenderer.drawMode = SpriteDrawMode.Simple;
                spriteRenderer.transform.localScale = new Vector3(decalLayer.DecalScale.x, decalLayer.DecalScale.y, 1f);
            }
            
            spriteRenderer.flipX = decalLayer.FlipX;
            spriteRenderer.flipY = decalLayer.FlipY;

            // SetParent without a flag keeps world position, so DecalPos stays a world position
            // under the paint layer.
            spriteRenderer.transform.SetParent(paintLayer.transform);
            if (!paintLayers.ContainsKey(decalLayer.DecalLayerId))
            {
                paintLayers.Add(decalLayer.DecalLayerId, new List<SpriteRenderer>());
            }
            
            spriteRenderer.sortingLayerName = $"PaintLayer{decalLayer.DecalLayerId}";
            spriteRenderer.sortingOrder = decalLayer.DecalLayerOrder;
            
            spriteRenderer.maskInteraction = SpriteMaskInteraction.VisibleInsideMask;
            
            ColorUtility.TryParseHtmlString(decalLayer.DecalColor, out Color newColor);

            spriteRenderer.color = newColor;
            // Appended when the load finishes, fixing the index that delete and sort use later.
            paintLayers[decalLayer.DecalLayerId].Add(spriteRenderer);

            // Placing ends the session: the canvas camera and controller go off and both cursors
            // are hidden and cleared at the end of this frame.
            Enable = false;
            StartCoroutine(DisableBrush());
            m_TransformController.enabled = Enable;
        }

        public void SaveData()
        {
            // Hands the whole layer dictionary to DataManager's car configuration.
            var decalDataJson = JsonConvert.SerializeObject(decalLayerData);
            DataManager.Instance.CarConfig.CarPaintData = decalLayerData;
        }

        IEnumerator LoadSprite(DecalLayer decalLayer, SpriteRenderer spriteRenderer, bool forceRender = false)
        {
            // Waits for the asynchronous load, then assigns the sprite, which is null when the
            // path does not resolve, and finishes setup in TransformDecal.
            var handle = Resources.LoadAsync<Sprite>(decalLayer.DecalPath);
            yield return handle;

            spriteRenderer.sprite = (Sprite)handle.asset;
            TransformDecal(decalLayer, spriteRenderer);
            
            if (forceRender)
            {
                StartCoroutine("RefreshCameraRender");
            }
        }
        
        

        IEnumerator DisableBrush()
        {
            // Waits until after this frame's rendering before hiding and clearing both cursors.
            yield return new WaitForEndOfFrame();
            brushCursor.gameObject.SetActive(false);
            brushCursor.sprite = null;
            mirrorBrushCursor.gameObject.SetActive(false);
            mirrorBrushCursor.sprite = null;
        }

        IEnumerator RefreshCameraRender()
        {
            // The Enable setter renders at once, the camera stays on for the rest of the frame and
            // is then turned off, giving one canvas refresh per call.
            Enable = true;
            yield return new WaitForEndOfFrame();
            Enable = false;
        }

        IEnumerator WaitAndSwitchCamera(float delay, PaintCameraMode cameraMode)
        {
            // A zero delay still yields, so the showcase camera moves no earlier than the next
            // frame; SetMirrorDecalPreview relies on this ordering to show the mirror side before
            // returning after one second.
            yield return new WaitForSeconds(delay);
            UIManager.Instance.carShowcaseCamera.SetCameraToSpecificCarSideForPaint(cameraMode);
        }
    }
}
