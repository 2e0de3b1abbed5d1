/*
 * Opens the native gallery picker through a Unimgpicker component, loads the chosen file from
 * disk, scales it down so its governing side is at most 512 pixels, and hands the texture to a
 * caller-supplied callback. LoadImageFromGallery stores that callback in one field shared by the
 * Completed and Failed handlers, so a new request replaces the callback of an unfinished one. The
 * picker events are subscribed only while the component is enabled.
 */
using System;
using System.Collections;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public class GalleryImagePicker : MonoBehaviour
    {
        public static GalleryImagePicker Instance;
        [SerializeField] private Kakera.Unimgpicker imagePicker;
        
        private Action<bool, Texture2D> loadImageAction;

        private void Awake()
        {
            Instance = this;
        }

        private void OnEnable()
        {
            imagePicker.Completed += ImagePickerOnCompleted;
            imagePicker.Failed += ImagePickerOnFailed;
        }

        private void OnDisable()
        {
            imagePicker.Completed -= ImagePickerOnCompleted;
            imagePicker.Failed -= ImagePickerOnFailed;
        }

        void ImagePickerOnFailed(string message)
        {
            Debug.Log("Failed to Pick Image : " + message);
            loadImageAction(false, null);
        }

        void ImagePickerOnCompleted(string path)
        {
            Debug.Log("ImagePickerOnCompleted Path : " + path);
            StartCoroutine(LoadImage(path));
        }
        public void LoadImageFromGallery(Action<bool,Texture2D> loadImageAction)
        {
            this.loadImageAction = loadImageAction;
            imagePicker.Show("Select Image", "unimgpicker", 512);
        }
        
        /// <summary>
        /// The landscape case is governed by width, and portrait and square images by height. The
        /// factor is that side divided by size, and both sides are divided by it.
        /// </summary>
        public void CompressTexture(Texture2D tex,float size = 256f)
        {
            bool isLandScape = tex.width > tex.height;

            float compressionFactor = 1f;
            if (isLandScape)
            {
                if (tex.width > size)
                {
                    // Float division keeps the fraction: a 1024 by 768 image with size 512 gives a
                    // factor of 2 and a target of 512 by 384.
                    compressionFactor = tex.width / size;
                }
            }
            else
            {
                if (tex.height > size)
                {
                    // A 600 by 900 image with size 512 gives 1.7578125, and truncation yields a
                    // target of 341 by 512.
                    compressionFactor = tex.height / size;
                }
            }
            
            // The factor stays 1 when the governing side already fits, so smaller images are never
            // enlarged or resampled.
            if(compressionFactor > 1)
                TextureScale.Point(tex, (int)(tex.width / compressionFactor), (int)(tex.height / compressionFactor));
        }

        IEnumerator LoadImage(string path)
        {
            string url = "file://" + path;
            WWW www = new WWW(url);
            yield return www;
            Texture2D compressedTexture = null;
            if (string.IsNullOrEmpty(www.error))
            {
                // The 2 by 2 size is only a starting size; LoadImage replaces it with the decoded
                // image's dimensions and returns false when the bytes are not a PNG or JPEG it can
                // decode.
                compressedTexture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                if (!compressedTexture.LoadImage(www.bytes))
                    compressedTexture = null;
            }
            
            if (compressedTexture != null)
                CompressTexture(compressedTexture,512);
            
            // A failed read and a failed decode both arrive here as null and give a single failure
            // callback.
            if (compressedTexture == null)
            {
                Debug.LogError("Failed to load texture url:" + url);
                loadImageAction(false, null);
            }
            else
            {
                Debug.LogError("Image Loaded from url:" + url);
                loadImageAction(true, compressedTexture);
            }
        }
    }
}
