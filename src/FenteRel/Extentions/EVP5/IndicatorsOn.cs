/*
 * Which indicators are on: off, left, right, or all.
 */
namespace FenteRel.Extentions.EVP5
{
    public enum IndicatorsOn
    {
        Off, Left, Right, All
    }
}
