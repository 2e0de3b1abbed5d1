/*
 * A colour settings panel for one car part at a time. ShowView records which part the panel edits,
 * and picked colours and glossiness values go out through static events tagged with a
 * ColorPickerType. Listeners subscribe to the static events and tell the parts apart by that tag.
 */
using UnityEngine;

namespace FenteRel.PaintSystem
{
    public class ColorSettingsView : MonoBehaviour
    {
        public delegate void OnColorChange(Color color, ColorPickerType colorPickerType);
        /// <summary>
        /// Static, so every listener hears colours from every view and has to filter by the picker
        /// type passed along.
        /// </summary>
        public static event OnColorChange onColorChange;

        public delegate void OnGlossyPick(float value, Color reflectColor, ColorPickerType colorPickerType);
        public static event OnGlossyPick onGlossyPick;

        public ColorPickerType colorPickerType;
        public Color currentColor = Color.white;

        /// <summary>
        /// Static, so the caller passes the picker type itself instead of using a view's
        /// colorPickerType field.
        /// </summary>
        public static void OnGlossynessChange(float value, Color reflectColor, ColorPickerType colorPickerType)
        {
            if (onGlossyPick != null)
            {
                onGlossyPick(value, reflectColor, colorPickerType);
            }
        }

        /// <summary>
        /// The type is stored before the view shows, because later colour events carry it.
        /// </summary>
        public void ShowView(ColorPickerType type)
        {
            colorPickerType = type;
            gameObject.SetActive(true);
        }

        public void HideView()
        {
            gameObject.SetActive(false);
        }

        // A picked colour (palette, picker or a saved one) is applied to the part being edited.
        public void SetCustomColor(Color color)
        {
            currentColor = color;
            // The null check skips invoking an event that has no subscribers.
            if (onColorChange != null)
            {
                onColorChange(color, colorPickerType);
            }
        }
    }
}
