// Stand-in for the Unity engine (UnityEngine.AndroidJavaObject/AndroidJavaClass): there is no Java VM here, so calls do nothing.

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		public void CallStatic(string methodName, params object[] args) { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}
}
