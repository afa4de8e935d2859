/*
 * Converts decoded JSON values with Convert: a double is rounded half to even, and a value out of
 * range throws OverflowException.
 */
using System;

public static class JSONTools {

	public static int ReadInt(object o)
	{
		return Convert.ToInt32(o);
	}

	public static uint ReadUInt(object o)
	{
		return Convert.ToUInt32(o);
	}
}
