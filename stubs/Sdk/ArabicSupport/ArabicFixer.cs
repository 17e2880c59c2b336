// Stand-in for the ArabicSupport plug-in's ArabicFixer: hands the text back unchanged. Its one caller (ProfileUserInfo) only puts the result in a label, and shaping Arabic letters for display is drawing, which the engine stand-in does not do.
namespace ArabicSupport
{
    public static class ArabicFixer
    {
        public static string Fix(string text)
        {
            return text;
        }
    }
}
