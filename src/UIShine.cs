/*
 * Custom NGUI widget that fills a diagonal band clipped to its rectangle. The band lies between
 * the lines y = Slope·x + YBase and y = Slope·x + YBase + YDelta. `OnFill` builds the clipped
 * polygon of up to six corners and splits it into quads, with zero UVs and the widget colour.
 * `OnUpdate` redraws only when a parameter differs from the values recorded at the last fill.
 */
using UnityEngine;
using System.Collections.Generic;


public class UIShine : UIWidget {
  [SerializeField] private Material _mat;
  /// <summary>
  /// Shared scratch list holding at most six polygon corners.
  /// </summary>
  private static readonly List<Vector2> _vertsBuf = new List<Vector2>(6);
  
  public float Slope;
  public float YBase, YDelta;

  private float _lastSlope, _lastYBase, _lastYDelta;
 

  public override Material material {
    get { return _mat; }
  }

  protected override void OnUpdate() {
    base.OnUpdate();

    if (Slope != _lastSlope ||
        YBase != _lastYBase ||
        YDelta != _lastYDelta) {
      Invalidate(false);
    }
  }

  public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs,
      BetterList<Color> cols) {
    _lastSlope = Slope;
    _lastYBase = YBase;
    _lastYDelta = YDelta;

    // A zero slope draws nothing. The parameters are still recorded above, so `OnUpdate` stops
    // invalidating.
    if (Slope == 0f) return;

    _vertsBuf.Clear();
    int w = width, h = height;
    float yIntercept1 = YBase + YDelta;
    float yIntercept2 = YBase;
    bool oppositeBegin = IsOppositeBegin(yIntercept1, yIntercept2);
    bool oppositeEnd = IsOppositeEnd(Slope, yIntercept1, yIntercept2, w, h);
    _vertsBuf.Add(GetIntersectionBL(Slope, yIntercept1, w, h));
    _vertsBuf.Add(GetIntersectionTR(Slope, yIntercept1, w, h));
    if (oppositeEnd) {
      _vertsBuf.Add(new Vector2(w, h));
    }
    _vertsBuf.Add(GetIntersectionTR(Slope, yIntercept2, w, h));
    _vertsBuf.Add(GetIntersectionBL(Slope, yIntercept2, w, h));
    if (oppositeBegin) {
      _vertsBuf.Add(Vector2.zero);
    }

    // Shifts from 0..w, 0..h coordinates to coordinates centred on the widget.
    Vector2 half = new Vector2(-w / 2, -h / 2);
    int i = 0;
    // NGUI draws every four vertices as a quad. Repeating each fourth corner and then padding with
    // corner 0 turns a six-corner polygon into the quads [0,1,2,3] and [3,4,5,0]. With fewer
    // corners, the second quad collapses into a triangle or a degenerate quad.
    foreach (Vector2 v in _vertsBuf) {
      verts.Add(v + half);
      ++i;

      if (i % 4 == 0) {
        verts.Add(v + half);
        ++i;
      }
    }

    for (; i % 4 != 0; ++i) {
      verts.Add(_vertsBuf[0] + half);
    }

    AddN(uvs, Vector2.zero, i);

    AddN(cols, mColor, i);

    if (onPostFill != null) {
      onPostFill(this, 0, verts, uvs, cols);
    }
  }

  /// <summary>
  /// Returns where the line enters the rectangle on the left or bottom edge. For example, with
  /// slope 1, w=100, h=50 and intercept −20, it returns (20,0) on the bottom edge.
  /// </summary>
  private static Vector2 GetIntersectionBL(float slope, float yIntercept, float w, float h) {
    if (yIntercept > h) return new Vector2(0, h);
    if (yIntercept >= 0) return new Vector2(0, yIntercept);
    if (yIntercept >= -slope * w) return new Vector2(-yIntercept/slope, 0);
    return new Vector2(w, 0);
  }

  /// <summary>
  /// Returns where the line leaves the rectangle on the top or right edge. With the same numbers, y
  /// = x − 20 reaches y=50 at x=70, giving (70,50).
  /// </summary>
  private static Vector2 GetIntersectionTR(float slope, float yIntercept, float w, float h) {
    if (yIntercept > h) return new Vector2(0, h);
    if (yIntercept >= h - slope * w) return new Vector2((h - yIntercept)/slope, h);
    if (yIntercept >= -slope * w) return new Vector2(w, slope * w + yIntercept);
    return new Vector2(w, 0);
  }

  /// <summary>
  /// True when one intercept is above 0 and the other is not, which is the case where the corner
  /// (0,0) is added to the polygon.
  /// </summary>
  private static bool IsOppositeBegin(float yIntercept1, float yIntercept2) {
    return !((yIntercept1 > 0) == (yIntercept2 > 0));
  }

  private static bool IsOppositeEnd(float slope, float yIntercept1, float yIntercept2,
      float w, float h) {
    // `cy` is the intercept of the line with this slope that passes through (w,h). The intercepts
    // falling on opposite sides of it is the case where the corner (w,h) is added to the polygon.
    float cy = h - slope * w;
    return !((yIntercept1 > cy) == (yIntercept2 > cy));
  }

  private static void AddN<T>(BetterList<T> l, T value, int count) {
    for (int i = 0; i != count; ++i) {
      l.Add(value);
    }
  }
}
