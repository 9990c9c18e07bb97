/*
 * Class attribute, repeatable, that names a mediator type for the marked view.
 */
using System;
using strange.extensions.mediation.api;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public class MediatedBy : Attribute {
	public MediatedBy(Type t) {MediatorType = t;}
	public Type MediatorType {get;set;}
}
