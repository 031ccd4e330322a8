/*
 * An int-backed enum with no named members; values come only from casts.
 */
namespace Solitaire.FriendsCode
{
    public enum Code : int
    {
    }
}
