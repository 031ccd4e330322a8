/*
 * Exposes Djb2.Hash as a string extension; unlike EnumHelper.Hash, the sign bit is not masked.
 */
namespace Solitaire
{
    public static class HashHelper
    {
        public static int Hash(this string thiz)
        {
            return (int)Djb2.Hash(thiz);
        }
    }
}
