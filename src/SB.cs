/*
 * Shares one reusable StringBuilder, and every Inst read empties it, so finish with one builder
 * before reading Inst again.
 */
using System.Text;

namespace Solitaire
{
    public static class SB
    {
        static readonly StringBuilder _inst = new StringBuilder(1024);

        public static StringBuilder Inst
        {
            get
            {
                _inst.Length = 0;
                return _inst;
            }
        }
    }
}
