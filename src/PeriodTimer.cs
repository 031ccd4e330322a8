/*
 * Counts scaled frame time down and reports true on the frame a period runs out, carrying any
 * overshoot into the next period.
 */
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// 正確性をある程度犠牲にしつつ、割り算をなくすことで高速化した時間カウンタ
    /// 指定の周期毎にTrueを返します(1fごとにプラスでなく引き算しているため、
    /// 必ず1周期ごとにはTrueを返しません)
    /// 値型！
    /// </summary>
    public struct PeriodTimer
    {
        public readonly float Period;

        public PeriodTimer(float period)
        {
            Period     = period;
            TimeLeft = Period;
        }

        /// <summary>
        /// Starting at zero makes the first Update return true.
        /// </summary>
        public PeriodTimer(float period, bool startTimeLeftZero)
        {
            Period     = period;
            TimeLeft = startTimeLeftZero ? 0 : period;
        }

        public float TimeLeft { get; private set; }

        public void ResetToBegin()
        {
            TimeLeft = Period;
        }

        /// <summary>
        /// Each frame's delta is clamped to between 0 and 1 s. With Period 0.5 and 0.2 s frames,
        /// TimeLeft goes 0.3, then 0.1, then -0.1, which returns true and refills to 0.4. A frame
        /// longer than several periods still yields only one true.
        /// </summary>
        public bool Update()
        {
            TimeLeft -= Mathf.Clamp01(Time.deltaTime);

            if (TimeLeft > 0)
            {
                return false;
            }

            TimeLeft += Period;
            return true;
        }
    }
}
