/*
 * Turns a 32-bit seed into a repeatable 52-card deal. A private pseudo-random generator drives
 * swaps over the values 1 to 52, and Reorder then splits the shuffled array into a 24-card stock
 * followed by 28 tableau cards.
 */
namespace Solitaire
{
    /// <summary>
    /// シードから配られるカードの並びを生成
    /// </summary>
    public static class DealGenerator
    {
        public static byte[] Generate(uint seed)
        {
            var cards  = new byte[52];
            var random = new Random(seed);

            for (byte i = 0; i < 52; i++) {
                cards[i] = (byte)(i + 1);
            }

            for (var i = 0; i < 269; i++) {
                // Next1 is never negative, so the modulo gives indexes 0 to 51; when from equals
                // to, the swap changes nothing.
                var from = random.Next1() % 52u;
                var to   = random.Next1() % 52u;
                var tmp   = cards[from];
                cards[from] = cards[to];
                cards[to]   = tmp;
            }

            return Reorder(cards);
        }

        /// <summary>
        /// 山札と場札の並びに組み替える
        /// </summary>
        private static byte[] Reorder(byte[] org)
        {
            var result = new byte[52];

            // 山札
            for (var i = 28; i != 52; i++) {
                // Reverses the last 24 shuffled cards: result[0] takes org[51] and result[23]
                // takes org[28].
                result[i - 28] = org[79 - i];
            }

            // 場札
            for (var row = 0; row != 7; row++) {
                for (var col = 0; col <= row; col++) {
                    var rest = 7 - col;
                    // The first 28 shuffled cards are read column by column, with column c owning
                    // 7 - c consecutive cards, and written row by row; for row 2, col 1: src = 7 +
                    // 1 = 8 and dst = 3 + 1 = 4, so result[28] = org[8].
                    var src  = 28 - (rest + 1) * rest / 2 + (row - col);
                    var dst  = (row + 1) * row / 2 + col;
                    result[dst + 24] = org[src];
                }
            }

            return result;
        }

        /// <summary>
        /// Next1 mutates this struct, so it advances only when called on the variable itself, as
        /// Generate does with its local.
        /// </summary>
        private struct Random
        {
            private int value;
            private int mix;
            private int twist;

            public Random(uint seed)
            {
                mix   = 51651237;
                twist = 895213268;
                value = (int)seed;

                for (var i = 0; i < 50; i++) {
                    CalculateNext();
                }

                seed ^= seed >> 15;
                value = -1810386001 ^ (int)seed;

                for (var i = 0; i < 950; i++) {
                    CalculateNext();
                }
            }

            private void CalculateNext()
            {
                var tmp = value ^ (twist - mix) ^ value;
                tmp   ^= twist ^ value ^ mix;
                mix   ^= twist ^ value;
                value ^= twist - mix;
                twist ^= value ^ tmp;
                // Relies on int wraparound and sign-propagating >>, so changing these fields to
                // uint would change every deal.
                value ^= (twist << 7) ^ (mix >> 16) ^ (tmp << 8);
            }

            public uint Next1()
            {
                CalculateNext();
                return (uint)(value & int.MaxValue);
            }
        }
    }
}
