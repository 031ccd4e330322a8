/*
 * Scene bootstrap that runs App initialization and the analytics object's Instantiate once, then
 * destroys its own GameObject.
 */
using UnityEngine;


namespace Solitaire
{
	public class Init : MonoBehaviour
	{
		static Toggle _wasInited;


		public GoogleAnalyticsV4 GA;


		void Awake()
		{
			Initialize();
			Destroy( gameObject );	// これ以降アクセスすることがないので消しておく
		}

		public void Initialize()
		{
			if( ! _wasInited.On() ) return;	// 呼ばれない想定ではある。呼ばれても大丈夫なように。

			App.Inst.Init();

			GA.Instantiate();
		}
	}
}
