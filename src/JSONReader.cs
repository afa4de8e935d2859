using System;
using System.Collections;
using System.Reflection;

/// <summary>
/// Turns decoded JSON rows into data objects: each public property is set from the key of its name.
/// </summary>
public class JSONReader {

	public ArrayList GetArrayFromRawArrayWithType(ArrayList raw, Type t)
	{
		if (raw == null)
		{
			return null;
		}
		ArrayList result = new ArrayList();
		foreach (object element in raw)
		{
			Hashtable row = element as Hashtable;
			if (row == null)
			{
				result.Add(null);
				continue;
			}
			object item = Activator.CreateInstance(t);
			foreach (PropertyInfo p in t.GetProperties())
			{
				if (p.CanWrite && row[p.Name] != null)
				{
					p.SetValue(item, Convert.ChangeType(row[p.Name], p.PropertyType));
				}
			}
			result.Add(item);
		}
		return result;
	}
}
