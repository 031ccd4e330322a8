/*
 * DealKey pairs a group with a seed to name one deal, and Deal binds such a key to the card array
 * it was given.
 */
namespace Solitaire
{
    public struct DealKey
    {
        public DealGroup Group;
        public DealSeed  Seed;

        public DealKey(DealGroup group, DealSeed seed)
        {
            Group = group;
            Seed  = seed;
        }

        /// <summary>
        /// A key counts as set unless both parts are zero, so default(DealKey) is not valid.
        /// </summary>
        public bool Valid() => Group != 0 || Seed != 0;

        public override string ToString()
        {
            return SB.Inst
                .Append(Group.ToString()).Append(':')
                .Append(Seed.ToString()).ToString();
        }
    }
    
    public class Deal
    {
        public readonly DealKey Key;
        public readonly byte[]  Cards;

        public Deal(DealKey key, byte[] cards)
        {
            Key   = key;
            Cards = cards;
        }
    }
}
