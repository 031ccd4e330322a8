/*
 * Shows a multi-line message one line at a time. Play creates a host object under the given parent
 * and starts a coroutine. After the appearance's start delay, the coroutine spawns one label per
 * line from the prefab loaded in Start. Each label rises 5 units into place while fading in, and
 * lines start 0.8s apart.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
    public class HUDCeremonyTextShower : MonoBehaviour
    {
        private const int _textYInterval = 42;
        private const float _timeInterval = 0.8f;
        private const float _fadeDuration = 0.96000004f;
        private const float _moveDuration = 1f;
        public Color Color;
        public string[] TextLines;
        private UILabel _prefabTextLine;

        public static HUDCeremonyTextShower Play(string text, WinningCeremonyMessageAppearance appearance, Transform parent)
        {
            var go = new GameObject("TextShower");
            var shower = go.AddComponent<HUDCeremonyTextShower>();
            shower.transform.SetParent(parent, false);

            shower.SetupAndPlay(text, appearance);

            return shower;
        }

        void Start()
        {
            // InstantiateTextLine clones this prefab, so lines can only be spawned once Start has
            // run.
            _prefabTextLine = R.HUD.LoadCeremonyTextLine();
        }

        private void SetupAndPlay(string text, WinningCeremonyMessageAppearance appearance)
        {
            Color = appearance.Color;
            // An empty string still splits into one empty line, so at least one label is spawned.
            TextLines = text.Split('\n');
            StartCoroutine(PlayCoroutine(appearance.StartTime));
        }

        private UILabel InstantiateTextLine(string text)
        {
            UILabel label = _prefabTextLine.Instantiate();
            label.transform.SetParent(transform, false);
            label.text = text;
            label.color = Color;

            return label;
        }

        private UILabel InstantiateAndPlayTextLine(string text, float endY)
        {
            UILabel textLine = InstantiateTextLine(text);
            // Starts 5 units below its target so the 1s move slides it up into place.
            textLine.transform.SetLocalPosY(endY - 5);

            textLine.transform.DOLocalMoveY(endY, _moveDuration).SetEase(Ease.OutSine);
            textLine.DOFadeIn(_fadeDuration);

            return textLine;
        }

        private IEnumerator<object> PlayCoroutine(float delay)
        {
            yield return new WaitForSeconds(delay);

            // Places the first line highest and steps down 42 per line; with three lines y is 105,
            // then 63, then 21.
            float y = (TextLines.Length - 1 + 0.5f) * _textYInterval;

            foreach (var textLine in TextLines)
            {
                InstantiateAndPlayTextLine(textLine, y);
                y -= _textYInterval;
                yield return new WaitForSeconds(_timeInterval);
            }
        }

    }
}
