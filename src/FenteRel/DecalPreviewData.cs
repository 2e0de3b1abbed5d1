/*
 * Holds a decal's display name and its resource path, both strings.
 */
namespace FenteRel
{
    public class DecalPreviewData
    {
        public string name;
        public string resourcePath;
    }
}
