/*
 * Swings the frame anchor in a damped sine with a 1s period. `ResetAndGo` starts the swing, and
 * `Update` must be called every frame to advance it.
 */
using UnityEngine;


namespace Solitaire {


public class GalleryPopupFX_FrameRotate {
  private readonly Transform _frameAnchor;
  private float _amplitude;
  private bool _clockwise;
  private float _elapsedTime;

  public GalleryPopupFX_FrameRotate(Transform frameAnchor) {
    _frameAnchor = frameAnchor;
  }

  public void Update() {
    // Zero amplitude means the swing is idle.
    if (_amplitude == 0f) return;

    if (_amplitude < 0.1f) {
      _amplitude = 0f;
      _elapsedTime = 0f;
      _frameAnchor.SetLocalAngle(0f);
      return;
    }

    float delta = Time.deltaTime;
    _elapsedTime += delta;

    int sign = _clockwise ? -1 : 1;
    const float dampRatio = 1.2f;
    const int halfPeriod = 1;
    float omega = sign * 2 * Mathf.PI / halfPeriod;
    float currentAngle = _amplitude * Mathf.Sin(omega * (_elapsedTime / halfPeriod));
    _frameAnchor.SetLocalAngle(currentAngle);

    // Each frame, the amplitude loses 1.2×deltaTime of itself; at 60fps that is about 2% per
    // frame. Once it drops below 0.1, the swing snaps back to angle 0 and stops.
    _amplitude -= _amplitude * dampRatio * delta;
  }

  public void ResetAndGo(float amplitude, bool clockwise) {
    _amplitude = amplitude;
    _clockwise = clockwise;
    _elapsedTime = 0f;
  }
}


} // end namespace Solitaire
