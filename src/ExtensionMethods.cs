/*
 * Small helpers over the game's enums and piles: draw-rule checks, integer conversion of index
 * enums, a test for placing a card on a tableau pile, and a card total over the tableau.
 */
using System;

namespace Solitaire
{
  public static class ExtensionMethods
  {
    public static bool Is1(this DrawRule thiz) => thiz == DrawRule.One;

    public static bool Is3(this DrawRule thiz) => thiz == DrawRule.Three;

    public static int ToValue(this FoundIdx thiz) => (int)thiz;

    public static int ToValue(this PileIdx thiz) => (int)thiz;

    public static bool IsValid(this PileIdx thiz) => thiz != PileIdx.Invalid;

    /// <summary>
    /// 対象のPileの一番上に置けるかどうかを判定します。
    /// </summary>
    /// <param name="thiz"></param>
    /// <param name="cardKey"></param>
    /// <returns></returns>
    public static bool CanPutOnTopInTableau(this Pile thiz, CardKey cardKey)
    {
      // An empty pile takes only a king, and this check comes first so that Top().Key below is
      // never read on an empty pile.
      if (thiz.Empty)
        return cardKey.Rank.IsK();

      if (!CardHelper.CanPutOnInTableau(thiz.Top().Key, cardKey))
        return false;

      // すでに含まれている場合、そこには置けない
      if (thiz.Contains(cardKey))
        return false;

      return true;
    }

    public static int ToValue(this TableauIdx thiz) => (int)thiz;

    public static int CalNumOfCards(this Tableau thiz)
    {
      var total = 0;
      // The pile count is fixed at seven, so the loop reads TableauIdx values 0 through 6.
      for (int i = 0; i != 7; i++)
      {
        var pile = thiz[(TableauIdx)i];
        total += pile.Count;
      }
      return total;
    }
  }
}
