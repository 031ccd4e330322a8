/*
 * When its FXPetal reports a ground hit, spawns a wave beside the petal, fades the petal and
 * removes both.
 */
using DG.Tweening;
using UnityEngine;

namespace Solitaire {
public class FXDeckFlowerPetal : MonoBehaviour {
  public FXPetal Movement;
  public GameObject WavePrefab;

  public Vector2 WaveOffset;

  void Start() {
    Movement.OnHitGround += OnHitGround;
  }

  void OnHitGround() {
    GameObject wave = WavePrefab.InstantiateToParent(transform.parent);
    wave.transform.localPosition = transform.localPosition + (Vector3)WaveOffset;
    Destroy(wave, 2f);

    var sr = Movement.GetComponent<SpriteRenderer>();
    sr.DOFade(0, 0.8f).SetDelay(0.8f);

    // Removes the petal after 1.6 s, which is the 0.8 s delay plus the 0.8 s fade.
    Destroy(gameObject, 1.6f);
  }
}
}
