/*
 * Derives a DealGroup from a group name by hashing it.
 */
namespace Solitaire
{
    public static class DealHelper
    {
        public static DealGroup MakeGroup(string group)
        {
            return (DealGroup)HashHelper.Hash(group);
        }
    }
}
