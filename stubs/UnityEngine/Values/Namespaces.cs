// Stand-in for the Unity engine (UnityEngine.Assertions, .Profiling, .Rendering, .Analytics, .Serialization, .iOS):
// the game imports these namespaces; only Profiler and DataPrivacy are called.
using System;

namespace UnityEngine.Assertions { }
namespace UnityEngine.Rendering { }
namespace UnityEngine.Serialization { }
namespace UnityEngine.iOS { }

namespace UnityEngine.Profiling
{
	public static class Profiler
	{
		public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
		public static long GetTotalUnusedReservedMemoryLong() => Math.Max(0, GC.GetGCMemoryInfo().HeapSizeBytes - GC.GetTotalMemory(false));
	}
}

namespace UnityEngine.Analytics
{
	public static class DataPrivacy
	{
		// No analytics service here: the privacy page cannot be fetched.
		public static void FetchPrivacyUrl(Action<string> success, Action<string> failure = null) =>
			failure?.Invoke("no analytics service");
	}
}
