/*
 * An attribute whose constructor takes a type but stores nothing, so only its presence matters.
 */
using System;

public sealed class MonoPInvokeCallbackAttribute : Attribute
{
	public MonoPInvokeCallbackAttribute(Type type) {}
}
