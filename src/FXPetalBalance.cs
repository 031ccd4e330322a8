/*
 * Holds shared tuning values and one global Wind vector for falling petals. The samplers draw
 * mass, drag and start velocity through Sample helpers.
 */
using UnityEngine;

namespace Solitaire {
public static class FXPetalBalance {
  public const float Gravity = -9.8f;
  public const float MassBase = 0.015f;
  public const float MassVariance = 0.01f;
  public const float DragBase = 0.1f;
  public const float DragVariance = 0.2f;
  public const float AngularVelocityVariance = 3f;
  public const float AngularVelocityInitRange = 60f;

  public static readonly Vector2 VelocityMax = new Vector2(2, 3f);
  public static readonly Vector2 VelocityInitRange = new Vector2(2, 1);
  public static readonly Vector2 WindMax = new Vector2(1, 1);
  public static readonly Vector2 WindVariance = new Vector2(0.15f, 0.01f);
  /// <summary>
  /// Unlike the constants, these limits are mutable statics.
  /// </summary>
  public static float WorldGroundY = -5f;
  public static float DestroyX = 8f;

  /// <summary>
  /// Shared by all petals, so UpdateWind changes the wind for every petal at once.
  /// </summary>
  public static Vector2 Wind;

  public static void UpdateWind() {
    // A random walk: each call nudges the wind, mostly along X, and LimitAbsolute then keeps it
    // within WindMax.
    Wind += Sample.HalfSigned(WindVariance);
    Wind = Wind.LimitAbsolute(WindMax);
  }

  public static float SampleMass() {
    return Sample.IntervalFrom(MassBase, MassVariance);
  }

  public static float SampleDrag() {
    return Sample.IntervalFrom(DragBase, DragVariance);
  }

  public static Vector2 SampleVelocity() {
    return Sample.HalfSigned(VelocityInitRange);
  }
}
}
