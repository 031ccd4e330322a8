using DG.Tweening;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// カスタムオブジェクト用の演出を定義
    /// </summary>
    public static class ObjectCeremonies
    {
        const float _defaultZLevel = -5f;
        const float _2PI           = 2f * Mathf.PI;
        
        public struct Ceremony
        {
            public delegate void Play(Transform root, GameMod mod);

            public readonly DeckItemKey Key;
            public readonly Play        DoPlay;
            public Ceremony(DeckId deckId, string itemId, Play doPlay)
            {
                Key    = new DeckItemKey(deckId, itemId);
                DoPlay = doPlay;
            }
        }

        private static readonly Ceremony[] _ceremonies = {
            new Ceremony(DeckId.Ocean, "ocean_object_marlinado", PlayOceanMarlinnado),
            new Ceremony(DeckId.Ocean, "ocean_object_starfish", PlayOceanStarfish),
            new Ceremony(DeckId.Ocean, "ocean_object_jellyfish", PlayOceanJellyfish),
            new Ceremony(DeckId.Ocean, "ocean_object_seahorse", PlayOceanSeahorse),

            new Ceremony(DeckId.Night, "night_object_star", PlayNightStar),
            new Ceremony(DeckId.SnowTown, "snowtown_object_snowflake", PlaySnowflake),
        };

        private static Sequence Seq(Transform t) => DOTween.Sequence().SetId(t);

        public static bool Contains(DeckItemKey key) => _ceremonies.Contains(x => x.Key == key);

        private static Ceremony? MustFind(DeckItemKey key)
        {
            foreach (var x in _ceremonies) {
                if (x.Key == key) {
                    return x;
                }
            }

            Debug.LogError($"can't find ceremony : {key}");

            return null;
        }

        public static void Play(Transform root, DeckItemKey key, GameMod mod)
        {
            var x = MustFind(key);

            // Zレベル　強制 -5
            root.SetLocalPosZ(_defaultZLevel);

            if (x.HasValue) {
                x.Value.DoPlay(root, mod);
            }
            else {
                Debug.LogError($"no ceremony: {key}");
            }
        }

        static SpriteRenderer[] MakeObjects(Transform parent, int n, Vector3 pos, float scale, DeckId deckId, params string[] spriteNames)
        {
            var atlas   = R.DeckLoad.CardAtlas(deckId);
            var objects = new SpriteRenderer[n];

            for (var i = 0; i != n; i++) {
                var sprite     = atlas[spriteNames.Repeat(i)];
                var spriteRndr = sprite.CreateGO($"Object{i}");

                objects[i] = spriteRndr;

                var objTrans = spriteRndr.transform;
                objTrans.SetParent(parent, false);
                objTrans.localPosition = pos;
                objTrans.localScale    = new Vector3(scale, scale, 1.0f);
            }

           
            return objects;
        }

        /// <summary>
        /// 一周分をmaxNum個で割り当てたときのposを返す
        /// </summary>
        /// <param name="num"></param> 一周中のどの位置か　0-n
        /// <param name="maxNum"></param> 一周分のn
        private static Vector2 GetCirclePos(float radius, int num, int maxNum, float posZ = 0f)
        {
            // 全て1周分に割り当て
            var radStep      = _2PI / maxNum;       // 一周 / 個数
            var radian       = ((-(0.75f) * _2PI) + (radStep * num));
            var offsetPos    = new Vector2(Mathf.Cos(radian), Mathf.Sin(radian));

            return radius * offsetPos;
        }

        private static void LoopBubble(Transform parent)
        {
            var objs = MakeObjects(parent, 24, Vector3.forward, 0f, DeckId.Ocean, "object_bubble");

            for (int i = 0; i != objs.Length; i++) {
                
                float scale = Random.Range(4.0f, 8.0f);
                float moveTime    = Random.Range(1.0f, 5.0f);
                float delayTime    = Random.Range(0.0f, 5.0f);

                var objTran = objs[i].transform;
                var seq = Seq(objTran);

                var endPos              = GetCirclePos(12.0f, i, 12, 0f);
                seq.AppendInterval(delayTime);
                seq.AppendCallback(() =>
                {
                    objTran.DOScaleXY(scale, moveTime).SetLoops(-1);
                    objTran.DOLocalMoveXY(endPos, moveTime).SetLoops(-1);
                });
            }
        }       
        
        public static void PlayOceanMarlinnado(Transform root, GameMod mod)
        {
            // 円運動のため親オブジェクトを設置　(円回転　永久)
            var parentTrans = new GameObject("parent").transform;
            parentTrans.SetParent(root, false);
            parentTrans.DOLocalRotateForever(5.0f); 

            var maxRadius = 0.1f;
            var objects = MakeObjects(parentTrans.transform, 60, Vector3.zero,  0.05f, 
                DeckId.Ocean,
                "object_marlin1", "object_marlin2");
            for (int i = 0; i != objects.Length; i++) {
                
                maxRadius += 0.02f + (i * 0.005f);
                
                var objTran = objects[i].transform;
                objTran.SetLocalPosZ(-0.1f * i);

                var endPosition = GetCirclePos(maxRadius, i, 12);;
                var scale = 0.05f + (3.0f * i/ objects.Length); 

                var seq = Seq(objTran);
                seq.AppendInterval(i * 0.02f);
                seq.AppendCallback(()=>{
                    objTran.DOLocalRotateForever(1.5f);
                });
                seq.Append(objTran.DOLocalMove(endPosition, 1.2f));
                seq.Join(objTran.DOScale(scale, 1.2f));
            }

            LoopBubble(root);
        }

        public static void PlayOceanStarfish(Transform root, GameMod mod)
        {
            // 円運動のため親オブジェクトを設置　(円回転　永久)
            var parentTrans = new GameObject("parent").transform;
            parentTrans.SetParent(root, false);
            parentTrans.DOLocalRotateForever(5.0f); 

            var maxRadius = 0.1f;
            var objects = MakeObjects(parentTrans.transform, 60, Vector3.zero,  0.05f, 
                DeckId.Ocean,
                "object_starfish1", "object_starfish2");
            for (int i = 0; i != objects.Length; i++) {
                
                maxRadius += 0.02f + (i * 0.005f);
                
                var objTran = objects[i].transform;
                objTran.SetLocalPosZ(-0.1f * i);

                var endPosition = GetCirclePos(maxRadius, i, 12);;
                var scale = 0.05f + (3.0f * i/ objects.Length); 

                var seq = Seq(objTran);
                seq.AppendInterval(i * 0.02f);
                seq.AppendCallback(()=>{
                    objTran.DOLocalRotateForever(1.5f);
                });
                seq.Append(objTran.DOLocalMove(endPosition, 1.2f));
                seq.Join(objTran.DOScale(scale, 1.2f));
            }
        }

        public static void PlayOceanJellyfish(Transform root, GameMod mod)
        {
            // 円運動のため親オブジェクトを設置　(円回転　永久)
            var parentTrans = new GameObject("parent").transform;
            parentTrans.SetParent(root, false);
            parentTrans.DOLocalRotateForever(5.0f); 

            var maxRadius   = 0.1f; // 最大半径　ここから　時計回りと反時計回りに移動する
            var plusAmount = 0.005f;
            var objects = MakeObjects(parentTrans.transform, 55, Vector3.zero, 0.05f, 
                                            DeckId.Ocean,
                                            "object_jellyfish1", "object_jellyfish2");
            for (int i = 0; i != objects.Length; i++) {
                var isCircleCcw = i % 2 == 0; // 反時計回り＆交互の方向

                
                var objTran = objects[i].transform;
                objTran.SetLocalPosZ(-0.1f * i);

                maxRadius += 0.02f + (i * plusAmount);
                // Posを決定する
                var endPosition = GetCirclePos(maxRadius, i, 12);;
                var scale = 0.05f + (4.0f * i/ objects.Length); 

                // アニメーション開始
                var sequence = Seq(objTran);
                // 順番に アニメーションを行う
                sequence.AppendInterval(i * 0.02f);
                // 初回の移動前に
                sequence.AppendCallback(()=>{
                    objTran.DOLocalRotateForever(1.5f, isCircleCcw);
                });
                sequence.Append(objTran.DOLocalMove(endPosition, 1.2f));
                sequence.Join(objTran.DOScale(scale, 1.2f));
            }
        }

        public static void PlayOceanSeahorse(Transform root, GameMod mod)
        {
            var parentTrans = new GameObject("Parent").transform;
            parentTrans.SetParent(root, false);

            // 脈動させる(拡張させながら元に戻す)
            parentTrans.DOScale(new Vector3(2, 2, 1), 1).SetDelay(2).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.Linear);
            MakeObjects(parentTrans, 1, Vector3.zero,  1f, 
                DeckId.Ocean, "object_seahorse5");

            CircleRotate(parentTrans, 15, 1.5f, false, 
                    "object_seahorse1", 
                    "object_seahorse2");
            CircleRotate(parentTrans, 30, 3, true, 
                        "object_seahorse3",
                        "object_seahorse4");
        }

        /// <summary>
        /// 円状に回転
        /// </summary>
        /// <param name="root">オブジェクトをセットするトランスフォーム</param>
        /// <param name="n">個数</param>
        /// <param name="radius">半径</param>
        /// <param name="ccw">左回りか</param>
        /// <param name="objectNames">オブジェクト名 交互に出力される</param>
        static void CircleRotate(Transform root, int n, float radius, bool ccw, params string[] objectNames)
        {
            var parentTrans = new GameObject("CircleParent").transform;
            parentTrans.SetParent(root, false);
            // 順番にではなく　一気に表示しながら円状に回転させる必要がある
            parentTrans.DOLocalRotateForever(7.0f, ccw);
            // 円形に配置する　　　　とりあえず　親のトランスフォーム下にオブジェクトをセットする
             var objects = MakeObjects(parentTrans.transform, n, Vector3.zero,  0.05f, 
                        DeckId.Ocean,
                        objectNames);

            for (int i = 0; i < objects.Length; i++) {
                var objTran  = objects[i].transform;
                var objSeq = Seq(objTran).AppendInterval(i * 0.02f);

                var endPos   = GetCirclePos(radius, i, objects.Length);
                // 拡大拡大
                objSeq.Append(objTran.DOLocalMoveXY(endPos, 0.6f));
                objSeq.Join(objTran.DOScale(Vector2.one, 0.6f));

                var angle = 360f * i/ objects.Length ;
                objSeq.Join(objTran.DOLocalRotateBy(angle, 0.6f));
            }
        }        
        
        
        public static void PlayNightStar(Transform root, GameMod gameMod)
        {
            // 月を非表示にする
            if (gameMod != null) {
                if (gameMod is GameModNight) {
                    var gameModNight = (GameModNight)gameMod;
                    gameModNight.HideMoon();
                }
            }

            var parentTrans = new GameObject("parent").transform;
            parentTrans.SetParent(root, false);
            parentTrans.SetLocalPosZ(50.0f);

            parentTrans.DOLocalRotateForever(5.0f); 

            var maxRadius = 0.1f;
            var objects = MakeObjects(parentTrans.transform, 60, Vector3.zero,  0.05f, 
                DeckId.Night,
                "object_star", "object_moon");
            for (int i = 0; i != objects.Length; i++) {
                
                maxRadius += 0.02f + (i * 0.005f);
                
                var objTran = objects[i].transform;
                objTran.SetLocalPosZ(-0.1f * i);

                var endPosition = GetCirclePos(maxRadius, i, 12).To3(5);
                var scale       = 0.05f + (3.0f * i/ objects.Length); 

                var seq = DOTween.Sequence().SetId(objTran);
                seq.AppendInterval(i * 0.02f);
                seq.AppendCallback(()=>{
                    objTran.DOLocalRotateForever(1.5f);
                });
                seq.Append(objTran.DOLocalMove(endPosition, 1.2f));
                seq.Join(objTran.DOScale(scale, 1.2f));
            }
        }
        
        public static void PlaySnowflake(Transform root, GameMod gameMod)
        {
            // 月を非表示にする
            if (gameMod != null) {
                if (gameMod is GameModNight) {
                    var gameModNight = (GameModNight)gameMod;
                    gameModNight.HideMoon();
                }
            }

            var parentTrans = new GameObject("parent").transform;
            parentTrans.SetParent(root, false);
            parentTrans.SetLocalPosZ(50.0f);

            parentTrans.DOLocalRotateForever(5.0f); 

            var maxRadius = 0.1f;
            var objects = MakeObjects(parentTrans.transform, 60, Vector3.zero,  0.05f, 
                DeckId.SnowTown, "snowflake1", "snowflake2");
            for (int i = 0; i != objects.Length; i++) {
                
                maxRadius += 0.02f + (i * 0.005f);
                
                var objTran = objects[i].transform;
                objTran.SetLocalPosZ(-0.1f * i);

                var endPosition = GetCirclePos(maxRadius, i, 12).To3(5);
                var scale       = 0.05f + (3.0f * i/ objects.Length); 

                var seq = DOTween.Sequence().SetId(objTran);
                seq.AppendInterval(i * 0.02f);
                seq.AppendCallback(()=>{
                    objTran.DOLocalRotateForever(1.5f);
                });
                seq.Append(objTran.DOLocalMove(endPosition, 1.2f));
                seq.Join(objTran.DOScale(scale, 1.2f));
            }
        }

        
    }
}
