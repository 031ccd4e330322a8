/*
 * Enumerates the seven tableau indices, 0 through 6, in order.
 */
using System.Collections.Generic;

namespace Solitaire {
public static class Range {
  public static IEnumerable<TableauIdx> EachTableau() {
    for (int i = 0; i < 7; ++i) { yield return (TableauIdx)i; }
  }
}
}
