/*
 * Encodes textures as JPEG and posts them to one of two upload endpoints as base64 form fields
 * with the player's PlayFab id and an Authorization header. The paint path copies the car paint
 * canvas render texture and gives its result only through the uploadPaintTextureLink field. The
 * avatar path reports through a caller-supplied callback instead. Both coroutines parse the reply
 * as a JSON object and take the upload result from its "url" key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;
using FenteRel;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2.DataApi
{
    public class DataApiManager : MonoBehaviour
    {
        public static DataApiManager instance;
        
        // Base links for upload
        private readonly ObscuredString m_UploadPaintTextureUrl = "https://api.example/csd/upload-paint-texture";
        private readonly ObscuredString m_UploadAvatarTextureUrl = "https://api.example/csd/upload-avatar";
        
        // Header
        private readonly ObscuredString m_HeaderAuthorization = "YOUR_AUTHORIZATION_TOKEN";


        /// <summary>
        /// Empty while a paint upload is pending, after a transport error, or after a reply without
        /// a "url" key; holds the returned url on success, or "Failed" when the url value is an
        /// empty string.
        /// </summary>
        public string uploadPaintTextureLink;

        void Awake()
        {
            instance = this;
        }

        public void UploadCarPaintTexture()
        {
            // Cleared first so a link left from an earlier upload is not taken for this upload's
            // result.
            uploadPaintTextureLink = string.Empty;
            Texture2D screenTextureRenderTexture = ToTexture2D(CarPaintManager.Instance.canvasTexture);
            // The coroutine runs over later frames, so the field is still empty when this method
            // returns.
            StartCoroutine(UploadPaintTextureAPI(screenTextureRenderTexture, PlayfabManager.Instance.PlayfabID));
        }

        /// <summary>
        /// uploadAction receives (true, url) on success and (false, "FAILED") on each failure path
        /// the coroutine handles: transport error, unparsable reply, missing key or empty url.
        /// </summary>
        public void UploadAvtarTexture(Texture2D texture, Action<bool,string> uploadAction)
        {
            
            StartCoroutine(UploadAvatarTextureAPI(texture,PlayfabManager.Instance.PlayfabID, uploadAction));
        }

        /// <summary>
        /// ReadPixels copies from RenderTexture.active, so rTex is made active before reading the
        /// full rectangle; Apply uploads the copied pixels. RGB24 with no mipmaps keeps only
        /// colour, without alpha.
        /// </summary>
        public Texture2D ToTexture2D(RenderTexture rTex)
        {
            Texture2D tex = new Texture2D(rTex.width, rTex.height, TextureFormat.RGB24, false);
            RenderTexture.active = rTex;
            tex.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0);
            tex.Apply();
            return tex;
        }

        IEnumerator UploadPaintTextureAPI(Texture2D texture, string id)
        {
            // The JPEG bytes are turned into base64 text so they can travel as an ordinary form
            // field.
            byte[] screenshot = texture.EncodeToJPG();

            WWWForm form = new WWWForm();
            form.AddField("id", id);
            form.AddField("texture", Convert.ToBase64String(screenshot));

            var header = new Dictionary<string, string>();
            header.Add("Authorization", m_HeaderAuthorization.ToString());
            
            // Yielding the WWW object suspends the coroutine until the request has finished or
            // failed.
            var w = new WWW(m_UploadPaintTextureUrl, form.data, header);
            yield return w;
            // A null error only means the transport succeeded; the body still has to contain a
            // usable url.
            if (w.error == null)
            {
                Debug.LogError("Paint Uplodad : " + w.text);
                var result = JsonConvert.DeserializeObject<Dictionary<string, object>>(w.text);
                // A reply without a "url" key leaves the link empty, the same as a transport
                // error, so an empty link means either pending or failed.
                if (result != null && result.ContainsKey("url"))
                {
                    var path = result["url"].ToString();

                    if (!string.IsNullOrEmpty(path))
                    {
                        uploadPaintTextureLink = path;
                    }
                    else
                    {
                        uploadPaintTextureLink = "Failed";
                    }
                }
            }
            else
            {
                Debug.LogError("Error in upload : " + w.error);
            }
        }

        IEnumerator UploadAvatarTextureAPI(Texture2D texture, string id, Action<bool, string> action)
        {
            byte[] screenshot = texture.EncodeToJPG();

            WWWForm form = new WWWForm();
            form.AddField("id", id);
            form.AddField("type", "jpg");
            form.AddField("avatar", Convert.ToBase64String(screenshot));

            var header = new Dictionary<string, string>();
            header.Add("Authorization", m_HeaderAuthorization.ToString());

            var w = new WWW(m_UploadAvatarTextureUrl, form.data, header);
            yield return w;
            if (w.error == null)
            {
                Debug.LogError("Avatar texture Uplodad : " + w.text);
                Dictionary<string, object> result = null;
                // Catching JsonException keeps a malformed reply from ending the coroutine before
                // the callback below is reached.
                try
                {
                    result = JsonConvert.DeserializeObject<Dictionary<string, object>>(w.text);
                }
                catch (JsonException e)
                {
                    Debug.LogError("Error in upload reply : " + e.Message);
                }
                // If the reply does not parse or has no "url" key, the action reports failure.
                if (result != null && result.ContainsKey("url"))
                {
                    var path = result["url"].ToString();
                    if (!string.IsNullOrEmpty(path))
                    {
                        action.Invoke(true, path);
                    }
                    else
                    {
                        action.Invoke(false, "FAILED");
                    }
                }
                else
                {
                    action.Invoke(false, "FAILED");
                }
            }
            else
            {
                Debug.LogError("Error in upload : " + w.error);
                action.Invoke(false, "FAILED");
            }
        }
    }
}
