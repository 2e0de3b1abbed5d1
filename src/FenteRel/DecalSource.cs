/*
 * An enum that declares no members; it has only its default zero value.
 */
namespace FenteRel
{
    public enum DecalSource
    {
    }
}
