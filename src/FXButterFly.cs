/*
 * Animates a butterfly that flies in a wobbling path toward a target, drops trail sprites as it
 * moves, and can land there or destroy itself. HeadTo starts a flight: it records the start point,
 * switches to the "fly" sequence and flattens the shadow. Each frame, Update advances the flight
 * or handles arrival. Sit switches to the "sit" sequence, restores the shadow and fires OnSit. The
 * optional ShadowClip mirrors every sequence change and fade of Clip.
 */
using DG.Tweening;
using GAFInternal.Core;
using System;
using UnityEngine;

namespace Solitaire {
public class FXButterfly : MonoBehaviour {
  const float _speed = 1.5f;
  const float _biasBaseAmplitude = 0.15f;
  const float _biasFrequencyCoef = 2f;
  const float _trailInterval = 0.3f;

  public GAFBaseClip Clip;
  public GAFBaseClip ShadowClip;
  public bool DestroyAfterReach;
  public Action OnSit;

  /// <summary>
  /// Distance left before the next trail sprite, in local units; it carries over between frames.
  /// </summary>
  float _nextTrailLeft = _trailInterval;

  State _state;
  Vector2 _destination;
  bool _sitAfterReach;

  /// <summary>
  /// The point on the straight line to the destination; the visible position is this point plus a
  /// sideways wobble.
  /// </summary>
  Vector2 _positionOrigin;
  float _positionBiasBasedOnTime;

  void Update() {
    // Only Heading moves anything; the default Idle and Sitting leave the object still.
    if (_state != State.Heading) { return; }

    // On arrival with neither flag set, the state stays Heading, so each later frame repeats this
    // test and does nothing.
    if (_destination.InsideSquare(transform.localPosition, 0.1f)) {
      if (_sitAfterReach) { Sit(); }
      if (DestroyAfterReach) { this.DestroyGO(); }
    } else {
      StepFlyToDestination();
    }

    if(ShadowClip != null) {
      // The shadow follows Clip in world space, offset right, down and back.
      Vector3 shadowPos = Clip.transform.position + new Vector3(0.05f, -0.05f, 0.1f);
      ShadowClip.transform.position = shadowPos;
    }
  }

  public void HeadTo(Vector2 destination, bool rotateImmediate, bool sitAfterReach) {
    _state = State.Heading;
    _destination = destination;
    _sitAfterReach = sitAfterReach;
    // Each flight restarts from the current position, but the wobble time is not reset, so its
    // phase carries on.
    _positionOrigin = transform.localPosition;

    if (rotateImmediate) {
      Vector2 movement = _destination - _positionOrigin;
      transform.SetLocalAngle(movement.EularAngleAsDeg());
    }

    if(ShadowClip != null) { ShadowClip.transform.SetLocalScaleY(0f); }
    SetClipSequence("fly");
  }

  void StepFlyToDestination() {
    Vector2 direction = _destination - _positionOrigin;
    float length = direction.magnitude;
    // Advances 1.5 units per second along the line; direction is measured before this step.
    _positionOrigin += (_speed * Time.deltaTime) * direction.normalized;
    _positionBiasBasedOnTime += Time.deltaTime;

    // The sine offset has amplitude 0.15, and its period is 2π/2 ≈ 3.14 s.
    float bias = Mathf.Sin(_positionBiasBasedOnTime * _biasFrequencyCoef) * _biasBaseAmplitude;
    Vector2 perpendicular = direction.Perpendicular().normalized;
    Vector2 positionBias = perpendicular * bias;

    // Damps the wobble over the last 2 units. For example, at distance 1 the factor is 0.5, so the
    // peak offset is 0.075, and the path converges on the destination.
    float originFactor = Mathf.Min(length / 2, 1f);
    Vector2 prevPos = transform.localPosition;
    Vector2 nextPos = _positionOrigin + (positionBias * originFactor);
    transform.SetLocalPosXY(nextPos);

    var ang = (nextPos - prevPos).EularAngleAsDeg();
    // Eases the heading toward the movement direction instead of snapping to it.
    var realAng = Mathf.LerpAngle(transform.GetLocalAngle(), ang, Time.deltaTime * 10);
    transform.SetLocalAngle(realAng);
    transform.SetLocalScaleY(!realAng.CheckDirectionRightByDeg() ? -1 : 1);

    UpdateTrail((nextPos - prevPos).magnitude);
  }

  void UpdateTrail(float move) {
    _nextTrailLeft -= move;
    if(_nextTrailLeft >= 0) { return; }

    // Adds the interval only once, so a frame emits at most one trail. For example, with 0.05 left
    // and a move of 0.12: 0.05 − 0.12 = −0.07, then −0.07 + 0.3 = 0.23.
    _nextTrailLeft += _trailInterval;
    LeaveTrail();
  }

  void LeaveTrail() {
    var trailSpr = R.DeckLoad.CardAtlas(DeckId.Flower)["trail"];
    SpriteRenderer trailSr = trailSpr.CreateGO("trail");
    trailSr.SetAlpha(0.7f);
    trailSr.DOFade(0, 2.0f);
    Transform trailT = trailSr.transform;
    // Parenting to the butterfly's parent keeps the trail where it was dropped.
    trailT.SetParent(transform.parent, false);
    trailT.position = transform.TransformPoint(new Vector2(-0.15f, 0));
    trailT.SetLocalAngle(Sample.Deg());
    trailT.DOScale0(2f).SetEase(Ease.InSine);
    // Destruction matches the 2 s fade and scale tweens.
    trailSr.DestroyGO(2f);
  }

  void Sit() {
    _state = State.Sitting;
    if(ShadowClip != null) { ShadowClip.transform.SetLocalScaleY(1); }
    SetClipSequence("sit");
    OnSit.CheckAndCall();
  }

  void SetClipSequence(string name) {
    Clip.ToMovie().setSequence(name, true);
    // shadow clip
    if(ShadowClip != null) {
      ShadowClip.ToMovie().setSequence(name, true);
    }
  }

  public void FadeOut(float duration) {
    DOTweenHelper.DOFadeOut(Clip, duration);
    if(ShadowClip != null) {
      DOTweenHelper.DOFadeOut(ShadowClip, duration);
    }
  }

  enum State { Idle, Heading, Sitting, }
}
}
