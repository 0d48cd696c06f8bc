// Stand-in for the Chartboost ad service's binding: an ad service can't be had here, so each call
// only prints what was asked.
using System;

namespace Chartboost
{
	public static class CBBinding
	{
		public static void init() { Console.WriteLine("Chartboost: init"); }
		public static void cacheMoreApps() { Console.WriteLine("Chartboost: cacheMoreApps"); }
		public static void showInterstitial(string location) { Console.WriteLine("Chartboost: showInterstitial " + location); }
		public static void showMoreApps() { Console.WriteLine("Chartboost: showMoreApps"); }
	}
}
