/*
 * Levels of car streaming, ordered None, Input, TransformPos, then All.
 */
namespace FenteRel
{
    public enum CarStreamLevel
    {
        None, Input, TransformPos, All
    }
}
