/*
 * Car parts a colour picker edits, tagging ColorSettingsView's events.
 */
namespace FenteRel.PaintSystem
{
    public enum ColorPickerType
    {
        Body, WindShield, Rims, Decal
    }
}
