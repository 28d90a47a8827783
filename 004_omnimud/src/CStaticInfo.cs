/*
 * Holds a single CCharacterCollection, created once and shared process-wide through the read-only
 * CharactersInUse property.
 */
namespace omnimud
{
    public static class CStaticInfo
    {
        private static CCharacterCollection _char_col = new CCharacterCollection();
        public static CCharacterCollection CharactersInUse { get { return _char_col; } }
    }
}
