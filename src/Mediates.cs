/*
 * Class attribute that names the view type a mediator class mediates.
 */
using System;
using strange.extensions.mediation.api;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
public class Mediates : Attribute {
	public Mediates(Type t) {ViewType = t;}
	public Type ViewType {get;set;}
}
