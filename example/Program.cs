// The start: does Unity's part for the first scene (StartMain and Init, as the scene sets them) and runs frames.
using System;
using System.Globalization;
using Solitaire;
using UnityEngine;

static class Program
{
	static void Main(string[] args)
	{
		var seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 12f;
		Engine.RealTime = true;

		var ga = new GameObject("GAv4").AddComponent<GoogleAnalyticsV4>();

		var initGO = new GameObject("Init");
		initGO.SetActive(false);
		var init = initGO.AddComponent<Init>();
		init.GA = ga;

		var startGO = new GameObject("StartMain");
		startGO.SetActive(false);
		var start = startGO.AddComponent<StartMain>();
		start._init = init;
		start._splash = new GameObject("Splash").AddComponent<UI2DSprite>();

		initGO.SetActive(true);
		startGO.SetActive(true);

		Engine.RunFor(seconds);
		Debug.Log("[Example] quitting after " + seconds + " s");
		Application.Quit();
	}
}
