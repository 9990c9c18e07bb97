/*
 * Marker attributes for injection: Inject tags a property to be filled, optionally under a binding
 * name, and Name tags a parameter with one.
 */
using System;
using strange.extensions.injector.api;

[AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
public class Inject : Attribute {
	public Inject(){}
	public Inject(object n) {name = n;}
	public object name{get;set;}
}

[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
public class Name : Attribute
{
	public Name(object n) {name = n;}
	public object name { get; set; }
}
