/*
 * Attributes for declaring injection bindings on types: Implements goes on classes, optionally
 * naming the interface bound to, the binding scope and a binding name, and ImplementedBy goes on
 * an interface to name its default concrete type.
 */
using System;
using strange.extensions.injector.api;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
public class Implements : Attribute {
	public Implements(){}
	public Implements(InjectionBindingScope scope){Scope = scope;}
	/// <summary>
	/// Scope defaults to SINGLE_CONTEXT here and in ImplementedBy; Implements may be repeated on
	/// one class.
	/// </summary>
	public Implements(Type t, InjectionBindingScope scope = InjectionBindingScope.SINGLE_CONTEXT) {DefaultInterface = t; Scope = scope;}
	public Implements(InjectionBindingScope scope, object name) {Scope = scope; Name = name;}
	public Implements(Type t, InjectionBindingScope scope, object name) {DefaultInterface = t; Name = name; Scope = scope;}
	
	public object Name {get;set;}
	public Type DefaultInterface {get;set;}
	public InjectionBindingScope Scope {get;set;}
}

[AttributeUsage(AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
public class ImplementedBy : Attribute {
	public ImplementedBy(Type t, InjectionBindingScope scope = InjectionBindingScope.SINGLE_CONTEXT) {DefaultType = t; Scope = scope;}
	public Type DefaultType{get;set;}
	public InjectionBindingScope Scope {get;set;}
}
