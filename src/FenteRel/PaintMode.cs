/*
 * Paint modes; Decal is the only one defined here.
 */
namespace FenteRel
{
    public enum PaintMode
    {
        Decal
    }
}
