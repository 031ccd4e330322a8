/*
 * Installs the Space deck's animated board decorations: stars and a space man always, and an
 * antenna with hologram, a satellite with robot and alien spawners, or a rocket station when the
 * matching effects are enabled. DoInstall spawns the pieces. Most are baked GAF clips parented
 * under Ground and driven by endless coroutines, either on a timer through Loop or by touches
 * inside a square through LoopTouch. Sound effects are static URLs for this deck, queued for
 * loading in Awake. A ceremony animation with id space_anim_solarsystem also gets a meteor shower
 * spawned under its instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GAF.Core;
using GAFInternal.Core;
using DG.Tweening;

namespace Solitaire
{
  public class GameModSpace : GameMod
  {
    /// <summary>
    /// Lets only one antenna transmission run at a time; taps meanwhile replay just the switch.
    /// </summary>
    private bool _isPlayingAntenna;
    private const int _starCnt = 45;

    public Transform Ground;
    public FXDeckSpacePlanets Planets;

    /// <summary>
    /// Filled one star at a time by CoroutineSpawnStars and read by CoroutineBlingStar; the
    /// capacity equals _starCnt, so adding all stars never grows the list.
    /// </summary>
    private readonly List<SpriteRenderer> _stars = new List<SpriteRenderer>(_starCnt);

    #region Antenna

    private void SpawnAntenna()
    {
      var antenna = this.InstantiateGAFToGround("ani_15space-fx-antenna_baked");
      var antennaTransform = antenna.transform;
      antennaTransform.localPosition = new Vector3(-1.965f, 1.2f, 0.1f);
      antennaTransform.SetLocalAngle(21.23f);

      var antennaSwitch = this.InstantiateGAFToGround("ani_15space-antenna_switch_baked");
      var antennaSwitchTransform = antennaSwitch.transform;
      antennaSwitchTransform.localPosition = new Vector3(-2.765f, 0.863f, 0.1f);
      antennaSwitchTransform.SetLocalAngle(32);

      // The antenna and its switch each have their own touch square and offset but run the same
      // handler, so the shared _isPlayingAntenna flag keeps them from overlapping.
      base.StartCoroutine(LoopTouch(antennaTransform, 0.5f, () => OnTouchAntenna(antenna, antennaSwitch), 0, 0.4f));
      base.StartCoroutine(LoopTouch(antennaSwitchTransform, 0.3f, () => OnTouchAntenna(antenna, antennaSwitch), 0, 0.3f));
    }

    public static readonly AudioUrl SEAntennaTransmission = NewSE("Space_Antenna_Transmission");

    private IEnumerator OnTouchAntenna(GAFBaseClip antenna, GAFBaseClip antennaSwitch)
    {
      // The switch animates on every call, even while a transmission is running.
      antennaSwitch.ToMovie().PlayOnceSequence("tap");

      if (!this._isPlayingAntenna)
      {
        this._isPlayingAntenna = true;

        antenna.ToMovie().PlayOnceSequence("Default");
        // A run takes 4.1 s until the sound plus a 1.5 s hold, so the LoopTouch that started it
        // stops polling for 5.6 s.
        yield return new WaitForSeconds(4.1f);
        SoundPlayer.PlaySE(SEAntennaTransmission, 0.7f);
        yield return new WaitForSeconds(1.5f);

        this._isPlayingAntenna = false;
      }
    }

    #endregion

    #region SpaceMan

    private void SpawnSpaceMan()
    {
      var spaceMan = InstantiateGAFToGround("ani_15space-fx-spaceman_baked");
      var spaceManTransform = spaceMan.transform;
      spaceManTransform.localPosition = new Vector3(0.3f, 1.17f, -0.1f);

      var spaceManMusic = this.InstantiateGAF("ani_15space-fx-spaceman_music_baked", spaceManTransform);
      spaceManMusic.transform.localPosition = new Vector3(-0.2f, 0.74f, -0.1f);

      // Two triggers, every 17 s and on touch; PlaySpaceMan ignores either one while the clip is
      // still playing.
      base.StartCoroutine(Loop(17, () => PlaySpaceMan(spaceMan, spaceManMusic)));
      base.StartCoroutine(LoopTouch(spaceManTransform, 0.6f, () => PlaySpaceMan(spaceMan, spaceManMusic), 0, 0.6f));
    }

    private static void PlaySpaceMan(GAFBaseClip spaceMan, GAFBaseClip spaceManMusic)
    {
      if (spaceMan.ToMovie().isPlaying()) return;

      spaceMan.ToMovie().PlayOnceSequence("Default");
      spaceManMusic.ToMovie().gotoAndPlay(0);
    }

    #endregion

    #region Stars

    /// <summary>
    /// Color32 converts to Color by scaling each 0..255 channel to 0..1.
    /// </summary>
    private static readonly Color _starColorYellow = new Color32(176, 155, 132, 255);
    private static readonly Color _starColorViolet = new Color32(110, 63, 169, 255);

    private void SpawnStars()
    {
      var atlas = R.DeckLoad.CardAtlas(DeckId.Space);

      base.StartCoroutine(CoroutineSpawnStars(atlas));
      base.StartCoroutine(CoroutineBlingStar(atlas));
    }

    private IEnumerator CoroutineSpawnStars(CardAtlas atlas)
    {
      var parent = GM.BoardRoot;
      var delay = new WaitForSeconds(0.01f);

      var star1 = atlas["ani_15space-fx-star1"];
      var star2 = atlas["ani_15space-fx-star2"];

      // Adds one star every 0.01 s until 45 exist; even indices use star1 and odd indices star2.
      for (var i = 0; i != _starCnt; i++)
      {
        var sprite = (i % 2 == 0) ? star1 : star2;
        var star = SpawnStar(sprite, i);
        star.transform.SetParent(parent, false);
        _stars.Add(star);

        yield return delay;
      }
    }

    private IEnumerator CoroutineBlingStar(CardAtlas atlas)
    {
      var sprite = atlas["ani_15space-fx-bling"];

      while (true)
      {
        var delay = UnityEngine.Random.Range(0F, 4F);
        yield return new WaitForSeconds(delay);

        // The check runs after the random 0–4 s wait, so while no star exists yet the loop just
        // waits again.
        if (_stars.Empty()) continue;

        var star = _stars.Random();
        BlingStar(star, sprite);
      }
    }

    private static void BlingStar(SpriteRenderer star, Sprite blingSprite)
    {
      var bling = blingSprite.CreateGO("Bling");
      // Multiplying a Color by 1.3 scales all four channels, alpha included.
      bling.color = star.color * 1.3F;

      var blingT = bling.transform;
      blingT.SetParent(star.transform, false);
      blingT.SetAngle(0);
      blingT.SetLocalScale0();

      blingT.DOScale1(0.4F);
      // The 0.6 fade starts after a 1.5 s delay, and its completion destroys the bling's
      // GameObject so blings do not pile up under stars.
      bling.DOFadeOut(0.6f).SetDelay(delay: 1.5f).OnComplete(() => UnityEngine.Object.Destroy(bling.gameObject));
    }

    private static SpriteRenderer SpawnStar(Sprite sprite, int i)
    {
      var star = sprite.CreateGO("Star");

      // i % 5 below 2 makes indices 0, 1, 5, 6 and so on yellow: 2 of every 5 stars, 18 of the 45.
      var isYellow = (i % 5) < 2;
      star.color = isYellow ? _starColorYellow : _starColorViolet;
      star.DOFadeIn(0.5f);

      var starT = star.transform;
      starT.localPosition = SampleStarPosition();
      starT.SetLocalScale(UnityEngine.Random.Range(0.5F, 1.2F));
      starT.SetAngle(UnityEngine.Random.Range(0, 360));

      return star;
    }

    private static Vector3 SampleStarPosition()
    {
      // Uniform x in -6..6 and y in -4..2.5, with z fixed at 50 for every star.
      var x = UnityEngine.Random.Range(-6F, 6F);
      var y = UnityEngine.Random.Range(-4F, 2.5f);
      var depth = +50F;

      return new Vector3(x, y, depth);
    }

    #endregion

    #region Station

    private void SpawnStation()
    {
      var station = InstantiateGAFToGround("ani_15space-fx-station_baked");
      var stationTransform = station.transform;
      stationTransform.localPosition = new Vector3(2.74f, 2.96f, 2);

      // Bobs 0.06 down from its start and back, 1.9 s each way, forever.
      var dy = -0.06f;
      var time = 1.9f;
      var to = new Vector3(0, dy, 0);
      stationTransform
        .DOLocalMoveY(to.y, time).SetRelative()
        .SetEase(Ease.InOutSine)
        .SetYoyoForever();

      // The launch coroutine is yielded, so touches are ignored until its 2.5 s sequence ends.
      base.StartCoroutine(LoopTouch(stationTransform, 0.8f, () => LaunchStationRocket(station)));
    }

    public static readonly AudioUrl SEStationShot = NewSE("Space_Shuttle_Shot");

    private IEnumerator LaunchStationRocket(GAFBakedMovieClip station)
    {
      station.PlayOnceSequence("open_ani");
      SoundPlayer.PlaySE(SEStationShot, 0.7f);
      yield return new WaitForSeconds(1.0f);

      var rocketPos = station.transform.position;
      // The rocket spawns 0.1 lower in z than the station.
      rocketPos.z -= 0.1f;
      SpawnStationRocket(rocketPos);

      station.PlayOnceSequence("close_ani");
      yield return new WaitForSeconds(1.5f);
    }

    private void SpawnStationRocket(Vector3 position)
    {
      var usePlanet1 = Sample.FlipACoin();
      var target = usePlanet1 ? this.Planets.Planet1 : this.Planets.Planet2;

      var vTarget = (Vector2)(target.position - position);
      var targetAngle = vTarget.EularAngleAsDeg();
      const int angleErr = 90;
      var aMax = 81;
      var ap = UnityEngine.Random.Range(0, 9);
      // ap from 0 to 8 gives 81 - ap*ap in {81, 80, 77, 72, 65, 56, 45, 32, 17}, with a random
      // sign; for example ap 3 with a negative flip gives -72, added to targetAngle - 90.
      aMax = (aMax - ap * ap) * (Sample.FlipACoin() ? -1 : 1);

      var rocket = this.InstantiateGAF("ani_15space-fx-rocket_baked", base.GM.BoardRoot);
      var rocketT = rocket.transform;
      // Reparented with worldPositionStays false, then given a world position, so its placement
      // does not depend on either parent.
      rocketT.SetParent(this.VolatileParent, false);
      rocketT.position = position;
      rocketT.SetAngle(targetAngle - angleErr + aMax);
      // Translate works in local space by default, so this moves 0.3 along the rocket's rotated up
      // direction.
      rocketT.Translate(Vector2.up * 0.3f);

      var planetRocket = rocketT.gameObject.AddComponent<FXDeckSpaceRocket>();
      var speed = usePlanet1 ? 1.4F : 1F;
      // Planet1 rockets get speed 1.4 and Planet2 rockets 1; the callback detonates the planet the
      // rocket was aimed at.
      planetRocket.Init(target, speed, () =>
      {
        if (usePlanet1)
          Planets.Boom1();
        else
          Planets.Boom2();
      });
    }

    #endregion

    public override DeckId Id => DeckId.Space;

    #region SE

    private static AudioUrl NewSE(string name)
    {
      return GameMod.NewSE(name, DeckId.Space);
    }

    public static readonly AudioUrl SESatelliteTouch = NewSE("Space_Satelrite_Touch");
    public static readonly AudioUrl SEPlanetExplosion = NewSE("Space_Explosion");
    public static readonly AudioUrl SEPlanetAppear = NewSE("Space_Planet_Appear");
    public static readonly AudioUrl SEHologramRing = NewSE("Space_Phone_Ring");
    public static readonly AudioUrl SEHologramPickUp = NewSE("Space_Phone_PickUp");
    public static readonly AudioUrl SEHologramVideoCall = NewSE("Space_Phone_VideoCall");
    public static readonly AudioUrl SEAlienAppear = NewSE("Space_Alien_Appear");
    public static readonly AudioUrl SEAlienDisappear = NewSE("Space_Alien_Disappear");

    /// <summary>
    /// Queues all ten declared clips for loading.
    /// </summary>
    private void Awake()
    {
      LoadSE(SEAntennaTransmission);
      LoadSE(SESatelliteTouch);
      LoadSE(SEStationShot);
      LoadSE(SEPlanetExplosion);
      LoadSE(SEPlanetAppear);
      LoadSE(SEHologramRing);
      LoadSE(SEHologramPickUp);
      LoadSE(SEHologramVideoCall);
      LoadSE(SEAlienAppear);
      LoadSE(SEAlienDisappear);
    }

    #endregion

    /// <summary>
    /// Stars, space man and the zero-G spawner are installed every time; the robots effect adds the
    /// satellite, robot spawner and alien spawner together.
    /// </summary>
    protected override void DoInstall()
    {
      this.SpawnStars();
      this.SpawnSpaceMan();
      this.AddZeroGSpawner();

      if (HasEffect("space_effect_communicator"))
      {
        this.SpawnAntenna();
        this.SpawnHologram();
      }
      if (HasEffect("space_effect_robots"))
      {
        this.SpawnSatellite();
        this.AddRobotSpawner();
        this.AddAlienSpawner();
      }
      if (HasEffect("space_effect_rocket"))
      {
        this.SpawnStation();
      }
    }

    #region Loop

    /// <summary>
    /// Waits before each run, so the first call comes one full period after the start; a single
    /// WaitForSeconds is reused.
    /// </summary>
    private static IEnumerator Loop(float period, /* (()→void) */System.Action procedure)
    {
      var delay = new WaitForSeconds(period);

      while (true)
      {
        yield return delay;
        procedure();
      }
    }

    private static IEnumerator Loop(float period, /* (()→IEnumerator) */System.Func<IEnumerator> procedure)
    {
      var delay = new WaitForSeconds(period);

      while (true)
      {
        yield return delay;
        // Yielding the procedure's coroutine makes the next period start only after it finishes.
        yield return procedure();
      }
    }

    /// <summary>
    /// Polls the touch square every frame; yielding the handler pauses polling until it ends, so
    /// repeated touches cannot start overlapping runs.
    /// </summary>
    private static IEnumerator LoopTouch(Transform t, float halfWidth, System.Func<IEnumerator> procedure, float offsetX = 0, float offsetY = 0)
    {
      while (true)
      {
        if (t.HasWorldTouchInsideSquare(halfWidth, offsetX, offsetY))
        {
          yield return procedure();
        }
        yield return CoroutineConst.WaitFor_0_Second;
      }
    }

    /// <summary>
    /// Runs the handler on every frame the check passes, so handlers used here guard against
    /// restarts themselves, as PlaySpaceMan does.
    /// </summary>
    private static IEnumerator LoopTouch(Transform t, float halfWidth, System.Action procedure, float offsetX = 0, float offsetY = 0)
    {
      while (true)
      {
        if (t.HasWorldTouchInsideSquare(halfWidth, offsetX, offsetY))
        {
          procedure();
        }
        yield return CoroutineConst.WaitFor_0_Second;
      }
    }

    #endregion

    private GAFBakedMovieClip InstantiateGAF(string name, Transform parent)
    {
      var loader = R.DeckCache.Load(deckId: DeckId.Space);
      var inst = loader.InstantiateGAF(name);
      // SetParent without false keeps the prefab's world transform; callers then set localPosition
      // themselves.
      inst.transform.SetParent(parent);
      return inst.GetComponent<GAFBakedMovieClip>();
    }

    private GAFBakedMovieClip InstantiateGAFToGround(string name)
    {
      return this.InstantiateGAF(name, this.Ground);
    }

    #region Effects of Communicator: Hologram

    private void SpawnHologram()
    {
      var hologram = InstantiateGAFToGround("ani_15space-fx-hologram_baked");
      var hologramTransform = hologram.transform;
      hologramTransform.localPosition = new Vector3(-0.653f, 1.307f, -0.1f);
      hologramTransform.gameObject.AddComponent<FXDeckSpaceHologram>();
    }

    #endregion

    #region Effects of Robots

    private void SpawnSatellite()
    {
      var satellite = InstantiateGAFToGround("ani_15space-fx-satellite_baked");
      var satelliteT = satellite.transform;
      satelliteT.localPosition = new Vector3(1.37f, 2.00f, -0.05f);
      satelliteT.gameObject.AddComponent<FXDeckSpaceSatellite>();
    }

    private void AddRobotSpawner()
    {
      this.gameObject.AddComponent<FXDeckSpaceRobotSpawner>().Init(parent: Ground);
    }

    private void AddAlienSpawner()
    {
      this.gameObject.AddComponent<FXDeckSpaceAlienSpawner>().Init(volatileParent: VolatileParent);
    }

    #endregion

    #region Effects of ZeroGravity

    private void AddZeroGSpawner()
    {
      this.gameObject.AddComponent<FXDeckSpaceZeroGSpawner>();
    }

    #endregion

    #region AnimCeremony

    public override void OnCeremonyAnimInit(GameObject inst, WinningCeremonyEffect effectDef)
    {
      // Only this animation id gets extra behaviour; the meteor coroutine runs on this component,
      // with the instance only as parent.
      if (effectDef.Id == "space_anim_solarsystem")
      {
        base.StartCoroutine(PlayMeteoShower(inst.transform));
      }
    }

    /// <summary>
    /// Spawns one meteor every 0.05 s, about 20 per second, without end; each meteor destroys
    /// itself after its 2–4 s flight.
    /// </summary>
    private static IEnumerator PlayMeteoShower(Transform parent)
    {
      var center = new Vector2(361, -717);
      var loader = R.DeckCache.Load(deckId: DeckId.Space);
      var meteoPrefab = loader.LoadGAF("ani_16Space-fx_meteo_baked");

      while (true)
      {
        PlayMeteo(meteoPrefab, parent, center);
        yield return new WaitForSeconds(0.05f);
      }
    }

    private static void PlayMeteo(GameObject prefab, Transform parent, Vector2 center)
    {
      var inst = prefab.InstantiateToParent(parent);
      var instT = inst.transform;

      // The integer overload of Random.Range excludes the upper bound, so x offsets span -600..599
      // and y offsets -400..799.
      var offset = new Vector2(UnityEngine.Random.Range(-600, +600), UnityEngine.Random.Range(-400, +800));
      instT.localPosition = (center + offset).To3(UnityEngine.Random.Range(-1f, +1f));
      var scale = UnityEngine.Random.Range(0.1f, 0.8f);
      instT.SetLocalScale(scale);

      var max = 0.8f;
      var d = max - scale;
      // Smaller meteors are fainter: scale 0.1 gives 1 - 0.7² = 0.51, and scale 0.8 gives full
      // alpha 1.
      var alpha = 1f - (d * d);
      inst.GetComponent<GAFBakedMovieClip>().SetTintAlpha(alpha);

      var time = UnityEngine.Random.Range(2f, 4f);
      // Moves 1400 left and 1400 down from its start at constant speed, then destroys the
      // instance.
      instT.DOLocalMoveXY(new Vector2(-1400, -1400), time)
        .SetRelative()
        .SetEaseLinear()
        .OnComplete(() => UnityEngine.Object.Destroy(inst));
    }

    #endregion
  }
}
