/*
 * Menu bar that binds its buttons in `Start` to the `GameManager` current at that moment. Every
 * handler does nothing if that manager was null. The pause button is optional, and exactly one of
 * the undo and auto-complete buttons is kept visible through the two swap methods.
 */
using UnityEngine;


namespace Solitaire {
public class GameMenuBar : MonoBehaviour {
  private GameManager _gm;

  public UIWidget SettingsButton;
  public UIWidget ChallengeButton, CollectionButton;
  public UIWidget HintButton, UndoButton, AutoCompleteButton;
  public UIWidget PauseButton;

  void Start() {
    _gm = GameManager.Cur;

    SettingsButton.SetOnClick(OnClickSettings);
    CollectionButton.SetOnClick(OnClickCollection);
    ChallengeButton.SetOnClick(OnClickChallenge);
    HintButton.SetOnClick(OnClickHint);
    UndoButton.SetOnClick(OnClickUndo);
    AutoCompleteButton.SetOnClick(OnClickAutoComplete);

    // The pause button may be left unassigned, and it is bound through `NGUIHelper` rather than
    // `SetOnClick`.
    if (PauseButton != null) {
      NGUIHelper.AddOnClick(PauseButton, OnClickPause);
    }
  }

  private void OnClickSettings() {
    if (_gm != null) _gm.OnClickSettingsButton();
  }

  private void OnClickCollection() {
    if (_gm != null) _gm.OnClickCollectionButton();
  }

  private void OnClickChallenge() {
    if (_gm == null) return;
    _gm.OnClickChallenge();
  }

  private void OnClickHint() {
    if (_gm == null) return;
    _gm.OnClickHintButton();
  }

  private void OnClickUndo() {
    if (_gm == null) return;
    _gm.OnClickUndoButton();
  }

  private void OnClickAutoComplete() {
    if (_gm == null) return;
    _gm.OnClickAutoCompleteYes();
  }

  private void OnClickPause() {
    if (_gm == null) return;
    _gm.OnClickPauseButton();
  }

  /// <summary>
  /// Dims the pause button to 0.2 alpha rather than hiding it. The fade is tweened only while the
  /// button is active in the hierarchy; otherwise the alpha is set directly.
  /// </summary>
  public void HidePauseButton() {
    if (PauseButton == null) return;

    if (PauseButton.gameObject.activeInHierarchy) {
      PauseButton.DOAlpha(0.2f, 0.4f);
    } else {
      PauseButton.alpha = 0.2f;
    }
  }

  public void ShowUndoAndHideAutoComplete() {
    UndoButton.gameObject.SetActive(true);
    AutoCompleteButton.gameObject.SetActive(false);
  }

  public void HideUndoAndShowAutoComplete() {
    UndoButton.gameObject.SetActive(false);
    AutoCompleteButton.gameObject.SetActive(true);
  }
}


} // end namespace Solitaire
