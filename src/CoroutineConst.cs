/*
 * Pre-built yield instructions shared by coroutines, for waiting to the end of a frame or for 0,
 * 0.05, 0.25 or 1 second without allocating a new one per wait.
 */
using UnityEngine;

namespace Solitaire
{
	// こういう詰まんねームだとキャッシュがお徳よねみたいな認識も正直どうかと思います
	public static class CoroutineConst
	{
		public static readonly WaitForEndOfFrame WaitForEndOfFrame = new WaitForEndOfFrame();
		public static readonly WaitForSeconds WaitFor_0_Second = new WaitForSeconds(0f);
		public static readonly WaitForSeconds WaitFor_0_05_Second = new WaitForSeconds(0.05f); // 0.05 sec
		public static readonly WaitForSeconds WaitFor_0_25_Second = new WaitForSeconds(0.25f);
		public static readonly WaitForSeconds WaitFor_1_Second = new WaitForSeconds(1f);
	}
}
