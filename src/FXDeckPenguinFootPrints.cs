/*
 * Moves a walker toward a sequence of path points and leaves alternating left and right footprint
 * sprites that fade out and go back to a pool. Play resets the walk state and starts the imprint
 * coroutine. Update then advances the position at Vel per second and turns the heading toward the
 * current point. It moves to the next point once the position crosses that point's end region. The
 * component's enabled flag doubles as the playing flag: Stop disables it, and OnDisable ends the
 * coroutine. Root, ConvertPos and ConvertAngle are used by every imprint, so they must be set
 * before Play.
 */
namespace Solitaire {
using UnityEngine;
using DG.Tweening;
using System;
using System.Linq;
using System.Collections;
using Random = UnityEngine.Random;

public class FXDeckPenguinFootPrints : MonoBehaviour {
    [Serializable]
    public struct Def {
        public Vector2 StartPos;
        public float StartDir; // unitys radian.
        public PathPoint[] PathPoints;
    }

    /// <summary>
    /// Values start at 1, so a zero EndRegion reaches the default branch of CheckInsideEndRegion,
    /// which logs an error and never reports arrival.
    /// </summary>
    public enum Dir {
        L = 1,
        R, D, U,
    }

    [Serializable]
    public struct PathPoint {
        public Vector2 Point;
        public Dir EndRegion; // from rock will be L.
    }

    public float Vel, DirLerp;
    public float ImprintPeriod,ImprintPeriodNoise;
    public float FootDistance, FootAngle;
    public float FootFadeDuration, FootFadeDelay;

    public SpriteRenderer PrefabFootPrint;
    [NonSerialized]
    public Transform Root;
    public Transform PoolRoot;
    public Func<Vector2, Vector2> ConvertPos;
    public Func<float, float> ConvertAngle;

    Vector2 _curPos;
    float _curDir;
    int _curPathPoint;
    PathPoint[] _pathPoints;
    bool _willBeLeft;
    MiniGOPool<SpriteRenderer> _pool;

    void Awake() {
        _pool = new MiniGOPool<SpriteRenderer>(30, PoolRoot, () => PrefabFootPrint.Instantiate());
    }

    /// <summary>
    /// Playing is only possible while the component is disabled, so it must start disabled for the
    /// first Play to go through.
    /// </summary>
    public bool CanPlay() {
        return !enabled;
    }

    public void Play(Def def) {
        if (!CanPlay()) {
            Debug.LogError("already playing");
            return;
        }
        enabled = true;
        _curPos = def.StartPos;
        _curDir = def.StartDir;
        _curPathPoint = 0;
        _pathPoints = def.PathPoints;
        StartCoroutine(CoroutineImprint());
    }

    public void Stop() {
        enabled = false;
    }


    void OnDisable() {
        StopAllCoroutines();
    }

    void Update() {
        if (_pathPoints == null || _pathPoints.Empty()) {
            Debug.LogError("path points are null or empty");
            Stop();
            return;
        }
        var dir = CurDirAsVector();
        _curPos += dir * Vel * Time.deltaTime;
        var pathPoint = _pathPoints[_curPathPoint];
        // Only one axis is tested: with Dir.L and a point at x = 2, the region counts as reached
        // as soon as x < 2, whatever y is.
        if (CheckInsideEndRegion(_curPos, pathPoint)) {
            if (++_curPathPoint >= _pathPoints.Length) {
                Stop();
                return;
            }
        }
        // In the frame the index advances, pathPoint still holds the point just passed, so the
        // heading aims at the new point only from the next frame.
        var pointVector = pathPoint.Point;
        var nextDir = (pointVector - _curPos).EularAngleAsRad();
        // The turn per frame is the fraction deltaTime * DirLerp of the remaining angle; a larger
        // DirLerp gives tighter turns.
        _curDir = _curDir.LerpAngleAsRad(nextDir, Time.deltaTime * DirLerp);
    }

    static bool CheckInsideEndRegion(Vector2 pos, PathPoint pathPoint) {
        var endPoint = pathPoint.Point;
        switch (pathPoint.EndRegion) {
        case Dir.L: return pos.x < endPoint.x;
        case Dir.R: return pos.x > endPoint.x;
        case Dir.D: return pos.y < endPoint.y;
        case Dir.U: return pos.y > endPoint.y;
        default:
            Debug.LogError("unhandled direction: " + pathPoint.EndRegion);
            return false;
        }
    }

    Vector2 CurDirAsVector() {
        return _curDir.RadTo2();
    }

    IEnumerator CoroutineImprint() {
        for (;;) {
            Imprint();
            // The interval between prints is ImprintPeriod plus a uniform extra in [0,
            // ImprintPeriodNoise].
            var noise = Random.value * ImprintPeriodNoise;
            yield return new WaitForSeconds(ImprintPeriod + noise);
        }
    }

    void Imprint() {
        // Feet alternate on each call, starting with the right foot because the flag begins false.
        var isLeft = _willBeLeft;
        _willBeLeft = !_willBeLeft;
        var dir = CurDirAsVector();
        var dirSide = dir.Perpendicular();
        var footPrint = _pool.PullOrCreate();
        footPrint.SetAlpha(1);
        var tr = footPrint.transform;
        // Each foot is offset sideways along the perpendicular of the heading, negative for the
        // left foot, by FootDistance.
        var foot = _curPos + dirSide * (isLeft ? -1 : 1) * FootDistance;
        tr.SetParentAndPos(Root, ConvertPos(foot).To3(51));
        // _curDir is a radian but setAngle uses unity's angle.
        var angle = Mathf.Rad2Deg * _curDir - 90;
        // The left foot is turned by -FootAngle and the right by +FootAngle; a heading of 0 rad
        // gives -90 - FootAngle degrees for the left foot.
        angle += isLeft ? -FootAngle : FootAngle;
        tr.SetAngle(ConvertAngle(angle));
        // The print goes back to the pool only after the delay and the fade have both finished.
        footPrint.DOFadeOut(FootFadeDuration).SetDelay(FootFadeDelay).OnComplete(() => {
            _pool.PushOrDestroy(footPrint);
        });
    }
}
}
