namespace Solitaire
{
    public static class HashHelper
    {
        public static int Hash(this string thiz)
        {
            int hash = thiz.GetHashCode();
            return hash;
        }
    }
}
