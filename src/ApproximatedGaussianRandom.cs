/*
 * Turns two uniform System.Random draws into one standard normal sample by the Box–Muller
 * transform; the two-argument overload scales and shifts it.
 */
using System;

// 近似的にガウス分布にした一様分布を返すクラス
public class ApproximatedGaussianRandom
{
	private System.Random _rng;
	public ApproximatedGaussianRandom() { _rng = new System.Random(); }

	// 平均 0, 分散 1
	public double Next()
	{
		// BoxMuller法
		double s = _rng.NextDouble();
		double t = _rng.NextDouble();
		double x = Math.Sqrt(-2 * Math.Log(s)) * Math.Sin(2 * Math.PI * t);
		return x;
	}

	// 平均、分散を指定できる版。stdDev: 標準偏差
	public double Next(double avg, double stdDev)
	{
		// E.g. avg 10, stdDev 2 and a base draw of -0.5 give 9.
		double ret = avg + stdDev * Next();
		return ret;
	}
}
