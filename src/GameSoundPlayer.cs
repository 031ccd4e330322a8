/*
 * Chooses and plays in-game sound effects and tracks two sequences for the foundation sound. In
 * normal play each foundation move steps a combo index, which resets once UpdateCombo has counted
 * down 10 s with no further foundation move. During auto-complete the index follows a fixed melody
 * table and ends on a two-note finale. After SetUpToFoundAsAutoComplete, the move, recycle and
 * combo-timer calls stay silent, and no member leaves that mode.
 */
using UnityEngine;

namespace Solitaire {
public class GameSoundPlayer {

	const float _foundComboTimeAlive = 10f;

	int _moveRoundRobin;
	int _foundCombo;
	float _foundComboTimeLeft;
	bool _isAutoCompleting;
	int _foundAutoCompleteIdx;
	int _foundCardLeft;
	bool _shouldPlay89FinalSeq;

	int[] _foundAutoCompleteMelody = new int[] {
		0, 1, 2, 3, 4, 5, 6, 7, 
		1, 2, 3, 4, 5, 6, 7, 8, 
		2, 3, 4, 5, 6, 7, 8, 9,
	};

	public void UpdateCombo () {
		if (_isAutoCompleting)
			return;
		if (_foundCombo != 0 && _foundComboTimeLeft > 0f) {
			_foundComboTimeLeft -= Time.deltaTime;
			if (_foundComboTimeLeft <= 0f) {
				_foundCombo = 0;
				_foundComboTimeLeft = 0f;
			}
		}
	}

	public void PlayError () {
		SoundPlayer.PlaySE(R.InGameSound.Error, 1f);
	}

	public void PlayNewGame () {
		SoundPlayer.PlayMusic(R.InGameSound.NewGame, 1f);
	}

	public void PlayMove () {
		if (_isAutoCompleting)
			return;
		var hash = R.InGameSound.Moves.Repeat(_moveRoundRobin++);
		SoundPlayer.PlaySE(hash, 0.8f);
	}

	public void PlayUndoMove () {
		SoundPlayer.PlaySE(R.InGameSound.UndoMove, 1f);
	}

	public void SetUpToFoundAsAutoComplete (int cardLeft) {
		_isAutoCompleting = true;
		_foundAutoCompleteIdx = 0;
		_foundCardLeft = cardLeft;
		if (cardLeft > 1) {
			// Uses the melody entry at index cardLeft - 2. For example, cardLeft 8 reads 6, so the
			// finale plays 8 then 9 instead of 6 then 7.
			var fa = _foundAutoCompleteMelody.Repeat(cardLeft - 2);
			_shouldPlay89FinalSeq = fa == 6;
		}
	}

	int UpdateUpToFoundIdx () {
		if (_isAutoCompleting) {
			// Each call consumes one card: the last two calls return the finale notes, and earlier
			// calls walk the melody.
			_foundCardLeft--;
			if (_foundCardLeft == 1)
				return _shouldPlay89FinalSeq ? 8 : 6;
			if (_foundCardLeft == 0)
				return _shouldPlay89FinalSeq ? 9 : 7;
			return _foundAutoCompleteMelody.Repeat(_foundAutoCompleteIdx++);
		}
		_foundComboTimeLeft = _foundComboTimeAlive;
		var prev = _foundCombo;
		// Returns the pre-increment index, so the first move of a combo plays UpToFounds[0], and
		// each call refreshes the 10 s window.
		_foundCombo = _foundCombo.IncRepeat(R.InGameSound.UpToFounds.Length);
		return prev;
	}

	public void PlayUpToFound () {
		var hash = R.InGameSound.UpToFounds[UpdateUpToFoundIdx()];
		SoundPlayer.PlaySE(hash, 0.9f);
	}

	public void PlayRecycle () {
		if (_isAutoCompleting)
			return;
		SoundPlayer.PlaySE(R.InGameSound.Recycle, 1f);
	}
}

}
