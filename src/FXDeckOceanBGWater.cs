/*
 * Lays out an ocean background strip, shows side gradation sprites on wide screens and plays
 * twinkle animations at random spots. Start starts one twinkle loop per sprite and applies the
 * current aspect. OnScreenRotated can run again at any time and uses two ceremony flags to pick
 * the start or end position and to decide whether the gradations show. OnCeremonyStart and
 * OnCeremonyEnd set those flags and fade the gradations.
 */
namespace Solitaire {
using UnityEngine;
using System.Collections;
using DG.Tweening;
public class FXDeckOceanBGWater : MonoBehaviour {
    public SpriteRenderer Water;
    public SpriteRenderer GradationL;
    public SpriteRenderer GradationR;
    public SpriteAnimation[] Twinkles;
    bool _isCeremonyStarted;
    bool _isCeremonyEnded;

    void Start() {
        foreach (var twinkle in Twinkles) {
            StartCoroutine(LoopTwinkle(twinkle));
        }
        OnScreenRotated(ScreenAspectHandler.Cur);
    }

    public void OnScreenRotated(ScreenAspect aspect) {
        var isWide = aspect.IsWide();
        // The doubled value sets both the water's X scale and the gradation offsets; if it is 10,
        // the water scale becomes 1000 and the gradations sit at -5 and 5.
        var orthoWidth = GameCameras.World.OrthoWidth() * 2;
        var pos = _isCeremonyEnded ? FXGround.GetEndPos(aspect) : FXGround.GetStartPos(aspect);
        if (isWide) {
            pos.y += 0.6f;
        }
        // Any tween on this transform is stopped first, so it cannot keep moving the object away
        // from the position set next.
        transform.DOKill();
        transform.SetLocalPosXY(pos);
        var horiScale = orthoWidth * 100f;
        Water.transform.SetLocalScaleX(horiScale);
        // Once the ceremony has started, the gradations stay hidden even if the screen rotates
        // back to wide.
        var gradationActive = !_isCeremonyStarted && isWide;
        GradationL.SetGOActive(gradationActive);
        GradationR.SetGOActive(gradationActive);
        if (gradationActive) {
            GradationL.transform.SetLocalPosX(-orthoWidth / 2);
            GradationR.transform.SetLocalPosX(orthoWidth / 2);
        }
    }

    public void OnCeremonyStart() {
        _isCeremonyStarted = true;
        if (ScreenAspectHandler.IsWide()) {
            GradationL.DOFadeOut(1f);
            GradationR.DOFadeOut(1f);
        }
    }

    public void OnCeremonyEnd() {
        // Repeated calls are ignored, so the result move and the 4-second fades run only once.
        if (_isCeremonyEnded) return;
        _isCeremonyEnded = true;
        var pos = FXGround.GetEndPos(ScreenAspectHandler.Cur);
        FXGround.TweenForResult(transform, pos);
        const float GradationDuration = 4f;
        GradationL.DOFadeOut(GradationDuration);
        GradationR.DOFadeOut(GradationDuration);
    }

    IEnumerator LoopTwinkle(SpriteAnimation anim) {
        var t = anim.transform;
        for (;;) {
            // The wait covers the animation's own length plus a 3–10 s gap, so a twinkle is not
            // restarted mid-play; a 1 s animation with a sampled gap of 4 s waits 5 s.
            var delay = anim.EstimatedDuration + SampleTwinkleDelay();
            yield return new WaitForSeconds(delay);
            anim.SetGOActive(true);
            t.localPosition = SampleTwinklePos();
            anim.Play(0);
        }
    }

    static Vector2 SampleTwinklePos() {
        return Sample.VectorInRectFromCenter(0f, 1.1f, 1.5f, 0.15f);
    }

    static float SampleTwinkleDelay() {
        return Random.Range(3f, 10f);
    }
}
}
