/*
 * Exception type that carries a message and the exception that caused it.
 */
using System;
using XLua;
using Object = System.Object;

public sealed class FSMException : Exception
{
	public FSMException(string message, Exception innerException) : base(message, innerException) { }
}
