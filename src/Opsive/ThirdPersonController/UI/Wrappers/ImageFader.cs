using UnityEngine;
using UnityEngine.UI;
using Opsive.ThirdPersonController.UI.Wrappers;

namespace Opsive.ThirdPersonController.UI.Wrappers
{
    /// <summary>
    /// Fades in/out of an image. Both start delay time, hold time and fade time variables are required to be fully implemented.
    /// Color can be any of the unity.Color suported values: yellow, red, green, etc.
    /// </summary>
    public class ImageFader : Opsive.ThirdPersonController.UI.ImageFader
    {
    }
}
