// Stand-in for DOTween's delegates, enums and plug-in option types (DG.Tweening, DG.Tweening.Core, DG.Tweening.Plugins.Options).
namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only some of DOTween's eases; OutBounce, for one, is absent here.
	/// </summary>
	public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InCubic, OutCubic, InBack, OutBack, OutElastic, InOutFlash }

	public enum LoopType { Restart, Yoyo, Incremental }

	public enum RotateMode { Fast, LocalAxisAdd }
}

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
	public struct FloatOptions { }
	public struct VectorOptions { }
	public struct ColorOptions { }
	public struct QuaternionOptions { }
}
