/*
 * Ways of scaling: uniformly, only horizontally or only vertically.
 */
namespace FenteRel
{
    public enum ScaleMode
    {
        Uniform, Horizontal, Vertical
    }
}
