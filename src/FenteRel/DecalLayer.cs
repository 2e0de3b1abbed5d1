/*
 * Holds one decal placed on a car layer: which decal of which pack, its source, resource path,
 * position, angle, scale, order, tiling, colour string, flip flags and paid flag. Newtonsoft.Json
 * writes the short fields marked JsonProperty, both private and public, while the readable
 * properties wrapping them are JsonIgnore, so each value is stored once under its short name. The
 * constructors and Set fill in the decal identity, SetTransform and SetFlip fill in the placement,
 * and Clone builds a new layer from another one.
 */
using Newtonsoft.Json;
using UnityEngine;

namespace FenteRel
{
    [System.Serializable]
    public class DecalLayer
    {
        /// <summary>
        /// The layer id is kept out of JSON, so a deserialized layer has a null id until Set or
        /// DecalLayerId assigns one.
        /// </summary>
        [JsonIgnore]
        private string lId;
        [JsonProperty]
        private int pId;
        [JsonProperty]
        public int dId;
        [JsonProperty]
        public DecalSource dSrc;
        [JsonProperty]
        private Vector2 dPos;
        [JsonProperty]
        private float dAng;
        [JsonProperty]
        private Vector2 dScl;
        [JsonProperty]
        public int lOrd;
        [JsonProperty]
        private string dPath;
        [JsonProperty]
        private bool tile;
        [JsonProperty]
        private string clr;
        [JsonProperty]
        public bool fx;
        [JsonProperty]
        public bool fy;
        [JsonProperty]
        private bool paid;
        /// <summary>
        /// Parameterless constructor used by Clone; every field keeps its default, so the scale is
        /// (0,0) until SetTransform runs.
        /// </summary>
        public DecalLayer()
        {}
        /// <summary>
        /// Sets only pack, decal and position; angle, scale, order and path stay at their defaults,
        /// so a caller still needs SetTransform to get a non-zero scale.
        /// </summary>
        public DecalLayer(int decalPackId, int decalId, Vector2 decalPos)
        {
            pId = decalPackId;
            dId = decalId;
            dPos = decalPos;
        }
        /// <summary>
        /// Sets identity, path and order but not the position, which stays at (0,0).
        /// </summary>
        public DecalLayer(int decalPackId, int decalId, string decalPath, int layerOrder)
        {
            pId = decalPackId;
            dId = decalId;
            dPath = decalPath;
            lOrd = layerOrder;
        }
        /// <summary>
        /// Replaces the decal identity, layer id, path and tiling; placement, order, flips, colour
        /// and paid flag keep the values they already had.
        /// </summary>
        public void Set(int decalPackId, int decalId, string layerId, string decalPath, bool tiled)
        {
            pId = decalPackId;
            dId = decalId;
            lId = layerId;
            dPath = decalPath;
            tile = tiled;
        }

        public void SetTransform(Vector2 position, float angle, Vector2 scale)
        {
            dPos   = position;
            dAng   = angle;
            dScl = scale;
        }

        public void SetFlip(bool flipX, bool flipY)
        {
            fx = flipX;
            fy = flipY;
        }

        /// <summary>
        /// Reads every field from the argument, not from this instance, so the receiver only serves
        /// as something to call it on; dSrc is assigned as it is.
        /// </summary>
        public DecalLayer Clone(DecalLayer layer)
        {
            DecalLayer decalLayer = new DecalLayer();
            decalLayer.lId  = layer.lId;
            decalLayer.pId  = layer.pId;
            decalLayer.dId  = layer.dId;
            decalLayer.dPos = layer.dPos;
            decalLayer.dAng = layer.dAng;
            decalLayer.dScl = layer.dScl;
            decalLayer.lOrd = layer.lOrd;
            decalLayer.dPath = layer.dPath;
            decalLayer.tile = layer.tile;
            decalLayer.clr = layer.clr;
            decalLayer.fx = layer.fx;
            decalLayer.fy = layer.fy;
            decalLayer.paid = layer.paid;
            decalLayer.dSrc = layer.dSrc;
            return decalLayer;
        }

        [JsonIgnore]
        public string DecalLayerId
        {
            get{return lId;}
            set{lId = value;}
        }

        [JsonIgnore]
        public int DecalPackId
        {
            get{return pId;}
            set{pId = value;}
        }

        [JsonIgnore]
        public int DecalId
        {
            get{return dId;}
            set{dId = value;}
        }

        [JsonIgnore]
        public DecalSource DecalSource
        {
            get{return dSrc;}
            set{dSrc = value;}
        }

        [JsonIgnore]
        public Vector2 DecalPos
        {
            get{return dPos;}
            set{dPos = value;}
        }

        [JsonIgnore]
        public float DecalAngle
        {
            get{return dAng;}
            set{dAng = value;}
        }

        [JsonIgnore]
        public Vector2 DecalScale
        {
            get{return dScl;}
            set{dScl = value;}
        }

        [JsonIgnore]
        public int DecalLayerOrder
        {
            get{return lOrd;}
            set{lOrd = value;}
        }

        [JsonIgnore]
        public string DecalPath
        {
            get{return dPath;}
            set{dPath = value;}
        }

        [JsonIgnore]
        public bool TiledDecal
        {
            get{return tile;}
            set{tile = value;}
        }

        [JsonIgnore]
        public string DecalColor
        {
            get{return clr;}
            set{clr = value;}
        }

        [JsonIgnore]
        public bool FlipX
        {
            get{return fx;}
            set{fx = value;}
        }

        [JsonIgnore]
        public bool FlipY
        {
            get{return fy;}
            set{fy = value;}
        }

        [JsonIgnore]
        public bool IsPaid
        {
            get{return paid;}
            set{paid = value;}
        }
    }
}
