/*
 * Static GameObject helpers. copyComponent adds a component of the same runtime type and copies
 * every public field by reflection; properties are not copied. rename edits one part of a
 * separator-delimited name.
 */
using System.Reflection;
using UnityEngine;
using System.Collections.Generic;

public abstract class SetupObjectUtility
{
	public static Component copyComponent(GameObject target, Component prefabComponent)
	{
		System.Type type = prefabComponent.GetType();
		Component targetComponent = target.AddComponent(type);
		
		FieldInfo[] fields = type.GetFields();
		foreach (FieldInfo field in fields){
			field.SetValue(targetComponent, field.GetValue(prefabComponent));
		}

		return targetComponent;
	}
	
	public static void rename(GameObject go, string separator, int index, bool remove, bool insert, string text)
	{
		string[] parts;
		
		// Each character of separator is a split point, but the parts are rejoined with the whole
		// separator string.
		parts = go.name.Split(separator.ToCharArray());
		
		if (!remove)
		{
			if (!insert)
			{
				// Replace needs an existing part: for "tree_big_01" with "_", index 1 and "small",
				// the name becomes "tree_small_01"; index 3 only logs a warning.
				if ((parts.Length-1) < index)
				{
					Debug.LogWarning(go.name + " : can't replace part_" + index);
				}else{
					parts[index] = text;
				}
			}
			else
			{
				List<string> l = new List<string>();
				for (int n=0; n<parts.Length; n++)
				{
					l.Add(parts[n]);
				}
				
				// An index past the end appends, so inserting "x" at index 5 into "tree_big_01"
				// gives "tree_big_01_x".
				if (index > l.Count-1)
				{
					l.Add(text);
				}else{
					l.Insert(index, text);
				}
				
				parts = l.ToArray();
			}
		} else {
			List<string> l = new List<string>();
			for (int n=0; n<parts.Length; n++)
			{
				l.Add(parts[n]);
			}
			
			// RemoveAt throws ArgumentOutOfRangeException for an index outside the parts.
			l.RemoveAt(index);
			
			parts = l.ToArray();
		}
		
		go.name = string.Empty;
		for (int n=0; n<parts.Length; n++)
		{
			go.name += parts[n];
			if (n != parts.Length-1)
			{
				go.name += separator;
			}
		}
	}
}
