/*
 * Runs five staggered loops, each spawning one firework clip under this transform and replaying it
 * at random spots in the upper half of the board. Stop only sets a flag, so each loop ends after
 * its current wait and leaves its clip in place.
 */
using GAFInternal.Core;
using System.Collections;
using UnityEngine;

namespace Solitaire {

public class FXFirework : MonoBehaviour {

	public GAFBaseClip PrefabFirework1;
	public GAFBaseClip PrefabFirework2;
	public GAFBaseClip PrefabFirework3;

	bool _isStop;

	void Start () {
		StartCoroutine(Play(PrefabFirework1, 0f));
		StartCoroutine(Play(PrefabFirework2, 0.3f));
		StartCoroutine(Play(PrefabFirework2, 0.5f));
		StartCoroutine(Play(PrefabFirework3, 0.7f));
		StartCoroutine(Play(PrefabFirework3, 1f));
	}

	IEnumerator Play (GAFBaseClip prefab, float waitTime) {
		yield return new WaitForSeconds(waitTime);
		GAFBaseClip firework = prefab.InstantiateToParent<GAFBaseClip>(transform);
		// Clip length is frame count over fps. For example, 30 frames at 24 fps gives 1.25 s, so
		// the clip replays every 1.45 s.
		float duration = (float)firework.asset.getFramesCount(0) / firework.asset.fps;
		float delay = duration + 0.2f;
		while (true) {
			float posX = Random.Range(GameBoardBound.Left + 1f, GameBoardBound.Right - 1f);
			float posY = Random.Range(GameBoardBound.CenterY, GameBoardBound.Top - 1f);
			firework.transform.SetLocalPosXY(posX, posY);
			firework.ToMovie().gotoAndPlay(0);
			yield return new WaitForSeconds(delay);
			if (_isStop)
				yield break;
		}
	}

	public void Stop () {
		_isStop = true;
	}
}

}
