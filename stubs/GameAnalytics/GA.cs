// Stand-in for the GameAnalytics SDK (GA.API.Design.NewEvent): prints each design event.
using System.Globalization;
using UnityEngine;

public static class GA {
	public static class API {
		public static class Design {
			public static void NewEvent(string name) => Host.Print("[GA] " + name);
			public static void NewEvent(string name, float value) => Host.Print("[GA] " + name + " " + value.ToString(CultureInfo.InvariantCulture));
		}
	}
}
