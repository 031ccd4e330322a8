/*
 * Looks up every card and slot sprite in a UI sprite atlas once, by fixed names, and hands them
 * out as CardModel bundles per card and SlotModel bundles per location. The constructor fills all
 * the cached fields, so the private helpers and the New* methods read arrays and fields without
 * further atlas lookups; only the string indexer goes back to the atlas. The suit, rank and face
 * tables are indexed by the Index() values of a card's suit, rank and color, so those values must
 * stay within each array's bounds.
 */
using UnityEngine;
using System;
using AtlasSprites = UIAtlas;
using Sprite = UnityEngine.Sprite;

namespace Solitaire
{
    public class CardAtlas
    {
        private readonly AtlasSprites _atlas;

        private readonly Sprite _front;
        private readonly Sprite _back;
        private readonly Sprite _shadowTop;
        private readonly Sprite _shadowLeft;

        private readonly Sprite _slotBG;
        private readonly Sprite _slotHighlight;
        private readonly Sprite _slotShadow;

        private readonly Sprite _slotA;
        private readonly Sprite _slotK;
        private readonly Sprite _slotRecycle;
        private readonly Sprite _slotAShadow;
        private readonly Sprite _slotKShadow;
        private readonly Sprite _slotRecycleShadow;

        /// <summary>
        /// Entries follow the order of the atlas name suffixes; a suit's Index() picks one, so it
        /// must run 0..3 in that same order for both size tables.
        /// </summary>
        private readonly Sprite[] _bigSuits;
        private readonly Sprite[] _smallSuits;
        /// <summary>
        /// Thirteen rank sprites; a rank's Index() of 0..12 selects one, e.g. index 0 gives the
        /// rank_01 sprite.
        /// </summary>
        private readonly Sprite[] _ranks;
        /// <summary>
        /// Two rows by three columns: the row comes from the card color's Index() (0 or 1) and the
        /// column from the rank's Index() minus 10.
        /// </summary>
        private readonly Sprite[,] _faces;

        public CardAtlas(AtlasSprites atlas)
        {
            _atlas = atlas;

            _front = atlas["card_front"];
            _back = atlas["card_back"];
            _shadowTop = atlas["card_shadow-top"];
            _shadowLeft = atlas["card_shadow-left"];

            _slotBG = atlas["card_slot_bg"];
            _slotHighlight = atlas["card_slot_highlight"];
            _slotShadow = atlas["card_slot_shadow"];

            _slotA = atlas["card_slot_A"];
            _slotK = atlas["card_slot_K"];
            _slotRecycle = atlas["card_slot_RE"];
            _slotAShadow = atlas["card_slot_A_shadow"];
            _slotKShadow = atlas["card_slot_K_shadow"];
            _slotRecycleShadow = atlas["card_slot_RE_shadow"];

            _bigSuits = new[]
            {
                atlas["suit_big-c"],
                atlas["suit_big-d"],
                atlas["suit_big-s"],
                atlas["suit_big-h"],
            };
            _smallSuits = new[]
            {
                atlas["suit_small-c"],
                atlas["suit_small-d"],
                atlas["suit_small-s"],
                atlas["suit_small-h"],
            };
            _ranks = new[]
            {
                atlas["rank_01"],
                atlas["rank_02"],
                atlas["rank_03"],
                atlas["rank_04"],
                atlas["rank_05"],
                atlas["rank_06"],
                atlas["rank_07"],
                atlas["rank_08"],
                atlas["rank_09"],
                atlas["rank_10"],
                atlas["rank_11"],
                atlas["rank_12"],
                atlas["rank_13"],
            };

            _faces = new[,]
            {
                { atlas["card_b-j"], atlas["card_b-q"], atlas["card_b-k"] },
                { atlas["card_r-j"], atlas["card_r-q"], atlas["card_r-k"] },
            };
        }

        /// <summary>
        /// Passes any other sprite name straight to the atlas, uncached, for sprites outside the
        /// fixed set.
        /// </summary>
        public Sprite this[string name] { get { return _atlas[name]; } }

        private Sprite BigSuit(CardSuit s) { return _bigSuits[s.Index()]; }
        private Sprite SmallSuit(CardSuit s) { return _smallSuits[s.Index()]; }
        private Sprite Rank(CardRank rank) { return _ranks[rank.Index()]; }
        /// <summary>
        /// Valid only for ranks whose Index() is 10, 11 or 12, which map to columns 0, 1 and 2; for
        /// example, rank Index() 11 with color Index() 1 reads row 1, column 1 (card_r-q).
        /// </summary>
        private Sprite Face(CardKey cardKey) { return _faces[cardKey.Color.Index(), cardKey.Rank.Index() - 10]; }

        /// <summary>
        /// Cards for which IsJQK() holds get their face picture in the big-suit spot instead of a
        /// suit symbol, and every other card gets the large suit sprite; within this class, Face is
        /// reached only through this check.
        /// </summary>
        private Sprite ResolveBigSuit(CardKey cardKey)
        {
            if (cardKey.IsJQK()) return Face(cardKey);
            return BigSuit(cardKey.Suit);
        }

        /// <summary>
        /// Checks foundation, then tableau, then stock; any other location logs a message and falls
        /// back to the foundation symbol rather than returning null.
        /// </summary>
        private Sprite SlotSymbol(CardLoc loc)
        {
            if (loc.IsFound())
            {
                return _slotA;
            }
            if (loc.IsTableau())
            {
                return _slotK;
            }
            if (loc.IsStock())
            {
                return _slotRecycle;
            }

            Debug.Log("unhandled CardLoc");
            return _slotA;
        }

        /// <summary>
        /// Mirrors SlotSymbol case for case, so a symbol and its shadow always come from the same
        /// location kind.
        /// </summary>
        private Sprite SlotSymbolShadow(CardLoc loc)
        {
            if (loc.IsFound())
            {
                return _slotAShadow;
            }
            if (loc.IsTableau())
            {
                return _slotKShadow;
            }
            if (loc.IsStock())
            {
                return _slotRecycleShadow;
            }

            Debug.Log("unhandled CardLoc");
            return _slotAShadow;
        }

        /// <summary>
        /// Builds a new model on every call, but all models share the same cached front, back and
        /// shadow sprites; only the suit, rank and big-suit sprites vary with the card.
        /// </summary>
        public CardModel NewCardModel(CardKey c)
        {
            var model = new CardModel();
            model.Rank = c.Rank;
            model.Suit = c.Suit;
            model.BigSuit = ResolveBigSuit(c);
            model.SmallSuit = SmallSuit(c.Suit);
            model.RankSprite = Rank(c.Rank);
            model.Front = _front;
            model.Back = _back;
            model.ShadowTop = _shadowTop;
            model.ShadowLeft = _shadowLeft;
            return model;
        }

        /// <summary>
        /// Background, shadow and highlight are the same for every slot; only the symbol pair
        /// depends on the location.
        /// </summary>
        public SlotModel NewSlotModel(CardLoc loc)
        {
            var model = new SlotModel();
            model.BG = _slotBG;
            model.Shadow = _slotShadow;
            model.Highlight = _slotHighlight;
            model.Symbol = SlotSymbol(loc);
            model.SymbolShadow = SlotSymbolShadow(loc);
            return model;
        }
    }
}
