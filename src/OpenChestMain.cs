/*
 * Plays the chest-opening result scene. A static Vars block, filled before the scene loads,
 * chooses the result to show, which buttons appear, the optional result counter and where playback
 * starts. Start applies the theme and buttons, then runs one of three coroutines. The intro and
 * open-box paths drive a GAF clip whose frame triggers shake the chest, fade the screen and, at
 * frame 58, switch to the result view; the UI-appear path jumps straight to that switch. OnClickOk
 * runs a one-shot override if one is set, and otherwise opens the deck detail scene.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using GAFInternal.Core;
using System.Collections.Generic;

namespace Solitaire
{
    public class OpenChestMain : MonoBehaviour
    {
        public Camera WorldCamera;
        public GAFBaseClip ClipOpenChest;
        public UI2DSprite Circle, ScreenFadeOut;
        public GameObject TadaRoot;
        public GameObject TadaParticleBig, TadaParticleSmall;
        public GameObject UITadaRoot;
        public Transform UITadaTallLayout, UITadaWideLayout;
        public UI2DSprite Tada;
        public Sprite TadaNew;
        public UI2DSprite ResultDeckCover, ResultDeckItem;
        public GameObject NewEffectRoot;
        public ParticleSystem[] ConfettiParticles;
        public ParticleSystem[] TadaParticles;
        public GameObject NewDeckBadge, NewItemBadge;
        public UI2DSprite NewItemAura;
        public Transform NewItemBlingTL;
        public Transform TitleLabels;
        public UILabel Title, ItemDeckName;
        public UIWidget OkButton, MoreButton, OkOnlyButton;
        public UI2DSprite OkOnlyButtonHighlight;
        public UILabel OkOnlyButtonLabel;
        public UILabel MoreCoinAmountLabel;
        public UI2DSprite AppearConditionBG;
        public UILabel AppearConditionLabel;
        public GameObject ResultNumCircle;
        public UILabel ResultNumLabel;

        public enum PlayState
        {
            Intro,
            OpenBox,
            UIAppear,
        }

        /// <summary>
        /// Scene inputs written by the caller before the scene loads; Start, the coroutines and the
        /// click handlers read them.
        /// </summary>
        public struct Variables
        {
            public DeckGasha.Result GashaResultToShow;
            public PlayState PlayStart;
            public bool ShowMoreButton;
            public System.Action ClickOkOverrideOnce;
            public bool ShowResultNum;
            /// <summary>
            /// ResultNumCur and ResultNumLast are shown as "Cur/Last" only when ShowResultNum is
            /// set, e.g. 2 and 5 give "2/5".
            /// </summary>
            public int ResultNumCur;
            public int ResultNumLast;
        }
        /// <summary>
        /// Static so the values survive the scene load. They stay set until overwritten, except
        /// ClickOkOverrideOnce, which OnClickOk clears, so a caller must refill every field it
        /// relies on before each load.
        /// </summary>
        public static Variables Vars;

        /// <summary>
        /// Switched on in Start and off in OnDestroy, bracketing the scene's lifetime.
        /// </summary>
        FpsSmooth _fpsSmooth;

        /// <summary>
        /// Pauses the achievement notification queue under the "BeforeOpenChest" key before this
        /// scene loads. Start calls the cleanup below with the same hashed key, so the two strings
        /// must stay identical or the pause is never lifted.
        /// </summary>
        public static void PrepareSceneLoad()
        {
            AchievementNotificationQueue.Paused.TrySet(HashHelper.Hash("BeforeOpenChest"));
        }
        public static void CleanUpPreparationForSceneLoad()
        {
            AchievementNotificationQueue.Paused.TryRemove(HashHelper.Hash("BeforeOpenChest"));
        }

        /// <summary>
        /// Order matters here. Theming runs before the coroutines so that colours and TadaNew are
        /// already in place. ShowMore must run before PlayUIAppear, which reads which buttons are
        /// active. The layout pass at the end runs after the chosen coroutine has reached its first
        /// wait.
        /// </summary>
        void Start()
        {
            CleanUpPreparationForSceneLoad();

            _fpsSmooth.On();

            CustomizeUI(Vars.GashaResultToShow.DeckId);

            ShowMore(Vars.ShowMoreButton);

            ShowResultNum(Vars.ShowResultNum);

            switch (Vars.PlayStart)
            {
                case PlayState.Intro:
                    StartCoroutine(CoroutinePlayChestFromIntro());
                    break;

                // Skips the intro sound and parks the clip at frame 40 before playing it.
                case PlayState.OpenBox:
                    StartCoroutine(CoroutinePlayChestFromOpenBox());
                    break;

                // Skips the chest clip and goes straight to the result view.
                case PlayState.UIAppear:
                    StartCoroutine(CoroutinePlayChestFromUIAppear());
                    break;
            }

            OnScreenAspectChange(ScreenAspectHandler.Cur);
        }

        void OnDestroy()
        {
            _fpsSmooth.Off();

            BackKeyBinder.Erase(this);
        }

        void OnEnable()
        {
            ScreenOrientationLock.Lock(this);
        }
        void OnDisable()
        {
            ScreenOrientationLock.Unlock(this);
        }

        /// <summary>
        /// A tap anywhere while the chest clip is active makes it bounce. Any running tween on it,
        /// including a shake's punch rotation, is killed and its rotation and scale are reset. It
        /// then grows to 1.1 over 0.1 s and, after a 0.1 s delay, eases back with OutBack.
        /// </summary>
        void Update()
        {
            if (Input.GetMouseButtonDown(0) && ClipOpenChest.IsGOActiveSelf())
            {
                Transform t = ClipOpenChest.transform;
                t.DOKill();
                t.SetLocalAngle0();
                t.SetLocalScale1();
                t.DOScale(1.1f, 0.1f);
                t.DOScale1(0.4f).SetEase(Ease.OutBack).SetDelay(0.1f);
            }
        }

        /// <summary>
        /// Only the Space deck gets a custom look; every other deck keeps the colours and sprites
        /// set in the scene.
        /// </summary>
        void CustomizeUI(DeckId deckId)
        {
            if (deckId == DeckId.Space)
            {
                CustomizeUI_Space();
            }
        }

        /// <summary>
        /// Recolours the camera, labels, buttons and confetti, and takes the aura and tada sprites
        /// and the tada particle materials from the Space resources. It indexes ConfettiParticles 0
        /// to 2 and TadaParticles 0 to 1, so those arrays need at least three and two entries.
        /// </summary>
        void CustomizeUI_Space()
        {
            System.Func<byte, byte, byte, Color> toColor =
                (r, g, b) => new Color32(r, g, b, 255);

            DeckTheme theme = DeckThemeDB.Get(DeckId.Space);

            WorldCamera.backgroundColor = theme.Get(Deck.ColorSlot.OpenChest_Bg);

            Title.color = toColor(255, 255, 255);
            AppearConditionLabel.color = ItemDeckName.color = toColor(146, 91, 225);
            AppearConditionBG.color = theme.Get(Deck.ColorSlot.OpenChest_Circle);

            AtlasSprites atlas = AtlasSprites.LoadFromResources("UIAtlas/DeckDetailSpace");

            NewItemAura.sprite2D = atlas["friend_gachaglow"];

            // Replaces the sprite that PlayNewEffect later assigns to Tada, so new Space results
            // show this atlas sprite instead of the one set in the inspector.
            TadaNew = atlas["friend_tada"];

            OkOnlyButton.color = toColor(1, 211, 139);
            OkOnlyButtonHighlight.color = toColor(255, 253, 156);
            OkOnlyButtonLabel.color = toColor(29, 10, 55);

            SetParticleStartColor(ConfettiParticles[0], toColor(255, 255, 128));
            SetParticleStartColor(ConfettiParticles[1], toColor(1, 211, 139));
            SetParticleStartColor(ConfettiParticles[2], toColor(209, 109, 255));

            TadaParticles[0].GetComponent<ParticleSystemRenderer>().material = R.Materials.LoadSpaceOpenChestParticleBig();
            TadaParticles[1].GetComponent<ParticleSystemRenderer>().material = R.Materials.LoadSpaceOpenChestParticleSmall();
        }

        static void SetParticleStartColor(ParticleSystem particle, Color color)
        {
            particle.startColor = color;
        }

        /// <summary>
        /// This method activates either the OK and More pair or the lone OK button, not both.
        /// PlayUIAppear later reads those active flags to decide which buttons to animate.
        /// </summary>
        void ShowMore(bool showMore)
        {
            if (showMore)
            {
                OkButton.SetGOActive(true);
                MoreButton.SetGOActive(true);
                OkButton.SetOnClick(OnClickOk);
                MoreButton.SetOnClick(OnClickMore);

                // The More button shows the coin price of another draw; OnClickMore buys that
                // draw.
                MoreCoinAmountLabel.text = Economy.PriceOfDeckGasha.ToString();
            }
            else
            {
                OkOnlyButton.SetGOActive(true);
                OkOnlyButton.SetOnClick(OnClickOk);
            }
        }

        void ShowResultNum(bool enable)
        {
            if (enable)
            {
                ResultNumCircle.SetActive(true);
                ResultNumLabel.text = Vars.ResultNumCur + "/" + Vars.ResultNumLast;
            }
            else
            {
                ResultNumCircle.SetActive(false);
            }
        }

        /// <summary>
        /// Registers frame triggers on the clip, then plays it: frame 24 shakes the chest, 41 plays
        /// the reveal sound, 44 shows the circle, 50 fades the screen out, and 58 fades back in
        /// onto the result. isNew is read once, when the triggers are registered.
        /// </summary>
        void PlayChest()
        {
            bool isNew = Vars.GashaResultToShow.IsNew;

            ClipOpenChest.addTrigger((GAFBaseClip x) =>
            {
                R.Sound.PlayGashaShow(isNew);
            }, 41);

            ClipOpenChest.addTrigger((GAFBaseClip x) =>
            {
                StartCoroutine(CoroutineShake());
            }, 24);

            ClipOpenChest.addTrigger((GAFBaseClip x) =>
            {
                PlayCircleFadeIn();
            }, 44);

            ClipOpenChest.addTrigger((GAFBaseClip x) =>
            {
                PlayScreenFadeOut();
            }, 50);

            ClipOpenChest.addTrigger((GAFBaseClip x) =>
            {
                PlayScreenFadeIn();
                RefreshAndPlayResult();
            }, 58);

            GAFHelper.ToMovie(
                // animation
                ClipOpenChest
                )
                .play();
        }

        /// <summary>
        /// Waits 0.1 s of real time, which timeScale does not affect, before playing the clip and
        /// the intro sound.
        /// </summary>
        IEnumerator CoroutinePlayChestFromIntro()
        {
            yield return new WaitForSecondsRealtime(0.1f);

            PlayChest();

            R.Sound.PlayGashaIntro();
        }

        /// <summary>
        /// Parks the clip on frame 40 first. When PlayChest starts it, the frame-24 shake trigger
        /// already lies behind the playhead, while the triggers for frames 41 to 58 still lie
        /// ahead.
        /// </summary>
        IEnumerator CoroutinePlayChestFromOpenBox()
        {
            GAFHelper.ToMovie(ClipOpenChest)
                .gotoAndStop(40)
                ;

            yield return new WaitForSecondsRealtime(0.1f);

            PlayChest();
        }

        /// <summary>
        /// Shows the fade-in and the result without the chest. The reveal sound is played here
        /// because the frame-41 trigger is never reached on this path.
        /// </summary>
        IEnumerator CoroutinePlayChestFromUIAppear()
        {
            PlayScreenFadeIn();

            yield return new WaitForSecondsRealtime(0.1f);

            RefreshAndPlayResult();

            R.Sound.PlayGashaShow(Vars.GashaResultToShow.IsNew);
        }

        /// <summary>
        /// Pauses the clip during two punch rotations of 10 degrees on Z, each lasting 0.8 s and
        /// started 1 s apart. It resumes after a further 0.5 s, so playback halts for about 1.5 s
        /// of scaled time.
        /// </summary>
        IEnumerator CoroutineShake()
        {
            Transform t = ClipOpenChest.transform;

            GAFHelper.ToMovie(ClipOpenChest).pause();

            t.DOPunchRotation(new Vector3(0, 0, 10), 0.8f);

            yield return new WaitForSeconds(1);

            t.DOPunchRotation(new Vector3(0, 0, 10), 0.8f);

            yield return new WaitForSeconds(0.5f);

            GAFHelper.ToMovie(ClipOpenChest).play();
        }

        void PlayCircleFadeIn()
        {
            Circle.SetGOActive(true);

            Circle.DOFadeIn(0.88571429f);
        }

        void PlayScreenFadeOut()
        {
            ScreenFadeOut.SetGOActive(true);

            ScreenFadeOut.DOFadeIn(0.4f);
        }

        /// <summary>
        /// Used at frame 58 and on the UI-appear path. It hides the circle and the chest and kills
        /// the fade-out tween so it stops driving alpha. Alpha is forced to 1 so the fade starts
        /// fully opaque even when no fade-out ran, and the overlay is deactivated once the fade
        /// completes.
        /// </summary>
        void PlayScreenFadeIn()
        {
            Circle.SetGOActive(false);
            ClipOpenChest.SetGOActive(false);

            ScreenFadeOut.DOKill(false);
            ScreenFadeOut.alpha = 1;
            ScreenFadeOut.SetGOActive(true);
            ScreenFadeOut.DOFadeOut(0.57142855f)
                .OnComplete(() =>
                {
                    ScreenFadeOut.SetGOActive(false);
                });
        }

        /// <summary>
        /// Content is filled before any animation starts. The tada begins at once and the title and
        /// buttons after 1 s; the NEW badge and aura run only for a result flagged as new.
        /// </summary>
        void RefreshAndPlayResult()
        {
            RefreshContent();

            StartCoroutine(PlayTada(0));

            StartCoroutine(PlayUIAppear(1));

            if (Vars.GashaResultToShow.IsNew)
            {
                StartCoroutine(PlayNewEffect(0));
            }
        }

        /// <summary>
        /// A deck result gets its big cover and the deck name as its title. An item result gets its
        /// big icon, the item name as its title, the deck name in ItemDeckName, and an
        /// appear-condition text with a prefix, looked up from the item's condition sheet name.
        /// Font size 32 is set only for decks, so item results keep the label's existing size.
        /// </summary>
        void RefreshContent()
        {
            DeckId deckId = Vars.GashaResultToShow.DeckId;
            R.Deck.UILoader deckLoader = R.DeckLoad.UI(deckId);

            if (Vars.GashaResultToShow.IsDeck)
            {
                ResultDeckCover.sprite2D = deckLoader.LoadCoverBig();
            }
            else
            {
                string itemSpriteName = Vars.GashaResultToShow.Item.SpriteName;
                ResultDeckItem.sprite2D = deckLoader.LoadItemIconBig(itemSpriteName);
            }

            string deckName = DeckText.DeckName(Vars.GashaResultToShow.DeckId);
            if (Vars.GashaResultToShow.IsDeck)
            {
                Title.text = deckName;
            }
            else
            {
                Title.text = DeckText.ItemName(Vars.GashaResultToShow.Item.Id);

                ItemDeckName.SetGOActive(true);
                ItemDeckName.text = deckName;
            }

            if (Vars.GashaResultToShow.IsDeck)
            {
                AppearConditionLabel.text = GameText.Get("openchest_new_deck_msg");
                AppearConditionLabel.fontSize = 32;
            }
            else
            {
                string sheetName = Vars.GashaResultToShow.Item.AppearConditionTxt;
                string appearConditionTxt = DeckText.AppearCondition(sheetName);
                AppearConditionLabel.text = GameText.Get("deckdetail_appear_when_prefix") + "\n" + appearConditionTxt;
            }
        }

        /// <summary>
        /// Moves the tada into the layout for the current aspect. It then pops the result sprite
        /// from scale 0.6 with an elastic ease and sets it bobbing 8 units on Y, relative to its
        /// position, with endless loops (SetLoops(-1)). Meanwhile the tada spins and fades in.
        /// </summary>
        IEnumerator PlayTada(float delay)
        {
            yield return new WaitForSeconds(delay);

            // -- Tada
            NGUIHelper.MoveLayoutAndActive(UITadaTallLayout, UITadaWideLayout, ScreenAspectHandler.Cur);
            UITadaRoot.SetActive(true);

            Transform transGashaItem;
            if (Vars.GashaResultToShow.IsDeck)
            {
                transGashaItem = ResultDeckCover.transform;
            }
            else
            {
                transGashaItem = ResultDeckItem.transform;
            }
            transGashaItem.SetGOActive(true);
            transGashaItem.SetLocalScale(0.6f);
            transGashaItem.DOScale1(1.5f)
                .SetEase(Ease.OutElastic, 1, 0.6f);
            transGashaItem.DOLocalMoveY(8, 1.4f)
                .SetRelative()
                .SetEase(Ease.InOutFlash, 2, 0)
                .SetLoops(-1);

            TadaRoot.SetActive(true);
            Tada.transform.DOLocalRotateForever(4);
            Tada.DOFadeIn(1.5f);

            // On wide screens the tada's parent starts at x 0 and slides back to its laid-out x
            // after 1 s; for example, a laid-out x of 200 is reached from 0 over 0.5 s.
            if (ScreenAspectHandler.IsWide())
            {
                var tadaParent = Tada.transform.parent;
                var x = tadaParent.localPosition.x;
                tadaParent.SetLocalPosX(0);
                tadaParent.DOLocalMoveX(x, 0.5f).SetDelay(1);
            }
        }

        /// <summary>
        /// Activates the badge and scales it in 0.3 s after the given delay; with the delay of 0
        /// passed from RefreshAndPlayResult, it starts at 0.3 s.
        /// </summary>
        static void ShowAndPlayNewBadge(GameObject go, float delay)
        {
            go.SetActive(true);
            DOTweenCustom.AppearScale(go.transform, 0.6f).SetDelay(delay + 0.3f);
        }
        /// <summary>
        /// The badge is scheduled before the wait because its own delay already covers it. After
        /// the wait, item results also get the aura, fading in after 0.3 s, and the top-left bling,
        /// growing from 0 after 1 s and then spinning. Every new result has its tada sprite
        /// switched to TadaNew.
        /// </summary>
        IEnumerator PlayNewEffect(float delay)
        {
            NewEffectRoot.SetActive(true);
            // -- NEW DECK! / NEW FRIEND!
            ShowAndPlayNewBadge(Vars.GashaResultToShow.IsDeck ? NewDeckBadge : NewItemBadge, delay);

            yield return new WaitForSeconds(delay);

            // -- NewFriendAura / NewFriendBling
            if (Vars.GashaResultToShow.IsItem)
            {
                NewItemAura.SetGOActive(true);
                NewItemAura.DOFadeIn(0.3f).SetDelay(0.3f);
                NewItemBlingTL.SetGOActive(true);
                NewItemBlingTL.SetLocalScale0();
                NewItemBlingTL.DOScale1(1).SetDelay(1);
                NewItemBlingTL.transform.DOLocalRotateForever(3);
            }

            // -- TadaNew
            Tada.sprite2D = TadaNew;
        }

        /// <summary>
        /// Hides a button at scale 0 until PlayUIAppear grows it, and resets the button's
        /// UIButtonScale alongside.
        /// </summary>
        static void SetButtonScale0(Transform t)
        {
            t.SetLocalScale0();
            t.GetComponent<UIButtonScale>().ResetScaleTo1();
        }

        /// <summary>
        /// Reads which buttons ShowMore activated and hides the title, those buttons and the
        /// background at once, at scale 0 or alpha 0. After the delay it scales them in and, on
        /// tall screens only, fades the background back over 1.5 s. The back key is routed to
        /// OnClickOk only at the end, once the buttons have appeared; OnDestroy erases that
        /// binding.
        /// </summary>
        IEnumerator PlayUIAppear(float delay)
        {
            bool showOkOnly = OkOnlyButton.IsGOActiveSelf();
            bool showMore = MoreButton.IsGOActiveSelf();

            Transform tTitleLabels = TitleLabels.transform;
            Transform tOkOnlyButton = OkOnlyButton.transform;
            Transform tOkButton = OkButton.transform;
            Transform tMoreButton = MoreButton.transform;

            // -- AppearConditionBG/AppearConditionLabel/Buttons

            float orgAppearConditionBG = AppearConditionBG.alpha;
            // The alpha set in the scene was saved just above, so the fade returns to it rather
            // than to 1.
            AppearConditionBG.alpha = 0;

            tTitleLabels.SetLocalScale0();
            if (showOkOnly)
            {
                SetButtonScale0(tOkOnlyButton);
            }
            else
            {
                SetButtonScale0(tOkButton);
                if (showMore)
                {
                    SetButtonScale0(tMoreButton);
                }
            }

            yield return new WaitForSeconds(delay);

            DOTweenCustom.AppearScale(tTitleLabels);

            if (showOkOnly)
            {
                DOTweenCustom.AppearScale(tOkOnlyButton);
            }
            else
            {
                DOTweenCustom.AppearScale(tOkButton);
                if (showMore)
                {
                    DOTweenCustom.AppearScale(tMoreButton);
                }
            }

            // Re-applies the tall-only rule from OnScreenAspectChange, because the background is
            // faded only while it is active.
            AppearConditionBG.SetGOActive(ScreenAspectHandler.IsTall());

            if (AppearConditionBG.IsGOActiveSelf())
            {
                AppearConditionBG.DOAlpha(orgAppearConditionBG, 1.5f);
            }
            AppearConditionLabel.SetGOActive(true);

            BackKeyBinder.Push(this, OnClickOk);
        }

        /// <summary>
        /// Sets Y positions by aspect and result type. For example, a wide item result puts the
        /// title at -80 and the condition label at -40 with the More button, or at -70 without it.
        /// The background is repositioned only on tall screens, where it is shown.
        /// </summary>
        void LayoutUI(ScreenAspect aspect)
        {
            OkButton.transform.SetLocalPosY(40);
            MoreButton.transform.SetLocalPosY(40);
            if (ScreenAspectHelper.IsWide(aspect))
            {
                if (Vars.GashaResultToShow.IsItem)
                {
                    TitleLabels.SetLocalPosY(-80);
                    AppearConditionLabel.transform.SetLocalPosY(Vars.ShowMoreButton ? -40 : -70);
                }
                else // deck
                {
                    if (Vars.ShowMoreButton)
                    {
                        TitleLabels.SetLocalPosY(-20);
                        OkButton.transform.SetLocalPosY(40);
                        MoreButton.transform.SetLocalPosY(40);
                        AppearConditionLabel.transform.SetLocalPosY(-25);
                    }
                    else
                    {
                        TitleLabels.SetLocalPosY(-70);
                        OkOnlyButton.transform.SetLocalPosY(20);
                        AppearConditionLabel.transform.SetLocalPosY(-75);
                    }
                }
            }
            else
            {
                TitleLabels.SetLocalPosY(-30);
                AppearConditionBG.transform.SetLocalPosY(0);
                AppearConditionLabel.transform.SetLocalPosY(-10);
            }
        }

        /// <summary>
        /// Called from Start with the current aspect. It sets the camera size, moves the tada into
        /// the matching layout, repositions the UI, scales the confetti to 1 or 1.2 depending on
        /// aspect, and shows the condition background only when the screen is tall.
        /// </summary>
        void OnScreenAspectChange(ScreenAspect aspect)
        {
            WorldCamera.orthographicSize = aspect.Switch(6.67f, 5.0f);

            NGUIHelper.MoveLayoutAndActive(UITadaTallLayout, UITadaWideLayout, aspect);

            LayoutUI(aspect);

            foreach (var e in ConfettiParticles)
            {
                e.transform.SetLocalScale(aspect.Switch(1, 1.2f));
            }

            AppearConditionBG.SetGOActive(ScreenAspectHelper.IsTall(aspect));
        }

        /// <summary>
        /// The override is cleared before it is called, so it runs once. A later click, or one made
        /// from inside the callback, falls back to opening the deck detail for the shown deck.
        /// </summary>
        void OnClickOk()
        {
            if (Vars.ClickOkOverrideOnce != null)
            {
                var func = Vars.ClickOkOverrideOnce;
                Vars.ClickOkOverrideOnce = null;
                func();
            }
            else
            {
                SceneLoader.LoadDeckDetail(Vars.GashaResultToShow.DeckId);
            }
        }

        void OnClickMore()
        {
            DeckGashaHelper.BuyGashaWithCoinAndLoadScene(true);
        }
    }
}
