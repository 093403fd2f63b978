// Stand-ins for the SDKs (Leanplum, Unity Analytics, Fabric Crashlytics): each call prints its name and
// values to standard output, e.g. "[Leanplum] Track LevelStart".
using System.Collections.Generic;

namespace LeanplumSDK
{
	public static class Leanplum
	{
		public delegate void VariablesChangedHandler();

		// Never fired: no remote variables here.
#pragma warning disable CS0067
		public static event VariablesChangedHandler VariablesChanged;
#pragma warning restore CS0067

		public static void Track(string eventName) => System.Console.Out.WriteLine("[Leanplum] Track " + eventName);

		public static void Track(string eventName, double value) =>
			System.Console.Out.WriteLine("[Leanplum] Track " + eventName + " " + value.ToString(System.Globalization.CultureInfo.InvariantCulture));
	}
}

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			List<string> parts = new List<string>();
			if (eventData != null)
				foreach (KeyValuePair<string, object> kv in eventData)
					parts.Add(kv.Key + "=" + System.Convert.ToString(kv.Value, System.Globalization.CultureInfo.InvariantCulture));
			System.Console.Out.WriteLine("[Analytics] CustomEvent " + customEventName + " {" + string.Join(", ", parts) + "}");
			// Always Ok here; the real CustomEvent can also return error results.
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);
	}
}

namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		/// <summary>
		/// The stack trace argument is ignored; only name and reason are printed.
		/// </summary>
		public static void RecordCustomException(string name, string reason, string stackTraceString) =>
			System.Console.Out.WriteLine("[Crashlytics] RecordCustomException " + name + ": " + reason);
	}
}
