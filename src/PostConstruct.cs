/*
 * Marker attributes for the injection lifecycle: Construct picks a constructor, PostConstruct tags
 * a method with an optional priority, and Deconstruct tags a method.
 */
using System;

[AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false, Inherited = true)]
public class Construct : Attribute {
	public Construct(){}
}

[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
public class PostConstruct : Attribute {
	public PostConstruct() {}
	public PostConstruct(int p) {priority = p;}
	
	public int priority{get;set;}
}

[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
public class Deconstruct : Attribute {
	public Deconstruct() {}
}
