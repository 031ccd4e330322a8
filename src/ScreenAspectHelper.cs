/*
 * Extension tests on a ScreenAspect, plus Switch, which returns the tall argument for Tall and the
 * wide argument for any other value.
 */
namespace Solitaire
{
    public static class ScreenAspectHelper
    {
        public static bool IsTall(this ScreenAspect aspect)
        {
            return aspect == ScreenAspect.Tall;
        }

        public static bool IsWide(this ScreenAspect aspect)
        {
            return aspect == ScreenAspect.Wide;
        }

        public static T Switch<T>(this ScreenAspect aspect, T tall, T wide)
        {
            return aspect == ScreenAspect.Tall ? tall : wide;
        }
    }
}
