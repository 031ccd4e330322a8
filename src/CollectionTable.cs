/*
 * Builds a grid of small deck covers, one for each deck in DeckDB plus a trailing coming-soon
 * cover, and animates them in one by one. PlayAddAll starts a coroutine that pulls each new cover
 * from the AddCoverOneByOne iterator, places it and plays a short slide-and-fade entry, waiting
 * 0.06 s between covers. Every added cover is kept in _covers, so RepositionGrid can lay out the
 * whole grid again when the screen aspect changes. _fpsSmooth is switched on while the covers are
 * being added and off when that finishes or the table is destroyed. Clicking any cover loads the
 * deck detail scene.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Solitaire;

namespace Solitaire
{
    public class CollectionTable : MonoBehaviour
    {
        public UIScrollView ScrollView;
        public Transform UseArrow; // 使用中マーカ
        /// <summary>
        /// Covers in the order they were added; a cover's index here is its grid slot in
        /// RepositionCover.
        /// </summary>
        private readonly List<Transform> _covers = new List<Transform>(16);
        private FpsSmooth _fpsSmooth;


        //--------------------------------
        // ■Unityイベント
        //--------------------------------

        void OnDestroy()
        {
            _fpsSmooth.Off();
        }

        //--------------------------------
        // ■非公開メソッド
        //--------------------------------

        DeckCoverSmall AddCover()
        {
            var cover = R.DeckUI.InstantiateCoverSmall();
            cover.transform.SetParent(transform, false);
            cover.DragScrollView.scrollView = ScrollView;
            cover.OnClick = OnClickDeck;
            return cover;
        }
        DeckCoverSmallComingSoon AddComingSoon()
        {
            var cover = R.DeckUI.InstantiateComingSoonCoverSmall();
            cover.transform.SetParent(transform, false);
            cover.DragScrollView.scrollView = ScrollView;
            cover.OnClick = () =>
            {
                OnClickDeck(DeckId.Invalid);
            };
            return cover;
        }
        /// <summary>
        /// A lazy iterator: each cover is created only when the caller advances it, which lets the
        /// coroutine wait between covers. The coming-soon cover is always yielded last.
        /// </summary>
        IEnumerable<Transform> AddCoverOneByOne()
        {
            foreach (var deckData in DeckDB.Each())
            {
                var cover = AddCover();
                cover.Show(deckData);
                // ShowUseArrow reparents the single UseArrow, so it ends up under the last cover
                // whose deck UserEquip reports as current.
                if (UserEquip.IsNow(deckData))
                {
                    ShowUseArrow(cover);
                }
                var t = cover.transform;
                _covers.Add(t);
                yield return t;
            }
            // comming soon用カバーを追加
            {
                var t = AddComingSoon().transform;
                _covers.Add(t);
                yield return t;
            }
        }
        static void PlayEnter(Transform t)
        {
            // The cover is first offset by (-20, +20) from its laid-out spot and then tweened back
            // by (+20, -20) relative, so it slides in from the upper left and ends exactly where
            // RepositionCover put it.
            var diff = new Vector2(20, -20);
            t.MoveLocalPos(-diff);
            t.DOLocalMove(diff, 0.15f).SetRelative();
            t.FindWidget().DOFadeIn(0.15f);
        }
        public void PlayAddAll()
        {
            StartCoroutine(CoroutinePlayAddAll());
        }
        IEnumerator CoroutinePlayAddAll()
        {
            var delay = new WaitForSeconds(0.06f);
            _fpsSmooth.On();
            {
                int i = 0;
                foreach (var t in AddCoverOneByOne())
                {
                    // The column count is read again for every cover, so an aspect change during
                    // the build affects the covers that are placed afterwards.
                    int column = ColumnForAspect(ScreenAspectHandler.Cur);
                    RepositionCover(t, column, i++);
                    PlayEnter(t);
                    yield return delay;
                }
            }
            _fpsSmooth.Off();
        }
        int ColumnForAspect(ScreenAspect aspect)
        {
            return ScreenAspectHelper.Switch(aspect, 3, 4);
        }
        void RepositionCover(Transform t, int column, int idx, bool killTween = false)
        {
            const int CoverWidth = 238;
            const int CoverHeight = 340;

            // Centres the row on x = 0. With 3 columns the offset is -238, giving x = -238, 0,
            // 238; with 4 columns it is -357, giving -357, -119, 119, 357.
            float updateXOffset = -(column - 1) / 2f * CoverWidth;

            int x = idx % column;
            int y = idx / column;
            float xPos = x * CoverWidth + updateXOffset;
            // The first row sits at y = -168. Example: idx 5 with 3 columns gives x = 2 and y = 1,
            // so the position is (238, -508).
            float yPos = -y * CoverHeight + -(CoverHeight - 172);

            // A relayout kills any running entry tween first; otherwise its remaining relative
            // move would keep shifting the cover after it has been snapped into place.
            if (killTween) t.DOKill();
            t.SetLocalPosXY(xPos, yPos);
        }

        //--------------------------------
        // ■公開メソッド
        //--------------------------------

        public void RepositionGrid(ScreenAspect aspect)
        {
            int column = ColumnForAspect(aspect);
            // Only covers added so far are in _covers, so calling this during PlayAddAll lays out
            // the partial grid.
            for (int i = 0; i != _covers.Count; ++i)
            {
                RepositionCover(_covers[i], column, i, killTween: true);
            }
        }
        void ShowUseArrow(DeckCoverSmall cover)
        {
            UseArrow.SetGOActive(true); // 使用中マーカを表示
            UseArrow.SetParent(cover.transform, false);
            UseArrow.SetLocalPosXY(-10f, 160f);
            // Bobs 8 units down and back forever, relative to the (-10, 160) start position.
            UseArrow.DOLocalMoveY(-8f, 0.6f).SetYoyoForever().SetEaseLinear().SetRelative();
        }

        //--------------------------------
        // ■private static戦関数(button callback)
        //--------------------------------

        static void OnClickDeck(DeckId deckId)
        {
            SceneLoader.LoadDeckDetail(deckId);
        }
    }
}
