// Stand-in for the Unity engine (UnityEngine attributes): editor and serialization markers; SerializeField also marks fields for JsonUtility and the blank-placeholder filling.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : Attribute { }
}
