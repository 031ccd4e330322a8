namespace Solitaire
{
    public static class HashHelper
    {
        public static int Hash(this string thiz)
        {
            int hash = (int)Djb2.Hash(thiz);
            return hash;
        }
    }
}
