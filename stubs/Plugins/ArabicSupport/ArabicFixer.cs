// Stand-in for the ArabicSupport package's ArabicFixer: the text is shown as it is, without reshaping.
namespace ArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string str) => str;
    }
}
