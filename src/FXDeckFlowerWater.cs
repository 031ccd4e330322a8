/*
 * Stretches the water backdrop across the board width and, on request, shows leaves that sway
 * endlessly. Leaves stay hidden until ShowAndMoveLeaves is called.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace Solitaire {
public class FXDeckFlowerWater : MonoBehaviour {
  public SpriteRenderer BG;
  public Transform TwinkleWater;
  public GameObject LeavesRoot;
  public GameObject[] Leaves;

  bool _showLeaves;

  void Start() {
    OnScreenRotated(ScreenAspectHandler.Cur);
    LeavesRoot.SetActive(_showLeaves);
  }

  public void ShowAndMoveLeaves() {
    _showLeaves = true;
    LeavesRoot.SetActive(_showLeaves);

    foreach(var leaf in Leaves) {
      float delay = UnityEngine.Random.Range(0f, 2f);
      float xOffset = Sample.FlipACoin() ? -0.1f : 0.1f;
      float duration = UnityEngine.Random.Range(2f, 4f);
      // Each leaf moves 0.1 units left or right and back, forever, with its own random delay and
      // duration so the leaves drift out of step.
      leaf.transform.DOLocalMoveX(xOffset, duration).SetRelative().SetEaseLinear().SetDelay(delay).SetLoops(-1, LoopType.Yoyo);
    }
  }

  void Reposition() {
    // Without BG, TwinkleWater is not placed either.
    if(BG == null) { return; }

    var t = BG.transform;
    // For example, a board width of 10 and a sprite BoundWidth of 4 give (10+10)/4 = 5.
    float whScale = (GameBoardBound.Width + 10) / BG.sprite.BoundWidth();
    t.localScale = new Vector3(whScale, 3f, 1);
    t.SetLocalPosY(0.5f);

    TwinkleWater.localPosition = new Vector3(0, 1.5f, 0.1f);
  }

  public void OnScreenRotated(ScreenAspect aspect) {
    Reposition();
  }
}
}
