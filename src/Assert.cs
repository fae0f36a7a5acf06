/*
 * Assertion helpers that throw FailedException when the condition is false. Because of the
 * Conditional attribute, calls are removed entirely from builds that do not define UNITY_EDITOR.
 */
using System;
using System.Diagnostics;

class Assert
{
	[Conditional("UNITY_EDITOR")]
	public static void Test( bool condition)
	{
		if ( condition )
			return;
		
		throw new FailedException("Assertion failed.");
	}

    [Conditional("UNITY_EDITOR")]
	public static void Test( bool condition, string message )
	{
		if ( condition )
			return;
		
		throw new FailedException("Assertion '" + message + "' failed.");
	}
	
	public class FailedException : ApplicationException
	{
		public FailedException(string s)                   : base(s) {}
	};
}
