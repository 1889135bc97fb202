/*
 * Text helpers: seconds formatted as mm:ss, GUI text area height, and swapping '\n' with a
 * separator character.
 */
using UnityEngine;

public abstract class Tools
{
	public static string convert(float time)
	{
		// For 125.7, sec becomes 125, min 2 and then sec 5, giving "02:05". Minutes are not
		// capped, so 6000 gives "100:00".
		int sec = Mathf.FloorToInt(time);
		int min = sec / 60;
		
		sec -= min * 60;
		
		string s = (sec < 10) ? "0" + sec : "" + sec;
		string m = (min < 10) ? "0" + min : "" + min;
		
		return m + ":" + s;
	}
	
	public static Vector2 getTextAreaSize(string text, int width)
	{
		GUIContent content = new GUIContent(text);
		Vector2 v = new Vector2(width, 0);
		// Reads GUI.skin, so call this from OnGUI.
		v.y = GUI.skin.GetStyle("TextArea").CalcHeight(content, width);
		
		return v;
	}
	
	public static string returnStringWithoutLineBreaks(string text, char separator)
	{
		string[] parts = text.Split('\n');
		string s = string.Empty;
		
		for (int n=0; n<parts.Length; n++)
		{
			s += parts[n];
			if (n < parts.Length-1)
			{
				s += separator;
			}
		}
		
		return s;
	}
	
	public static string returnStringWithLineBreaks(string text, char separator)
	{
		string[] parts = text.Split(separator);
		string s = string.Empty;
		
		for (int n=0; n<parts.Length; n++)
		{
			s += parts[n];
			if (n < parts.Length-1)
			{
				s += "\n";
			}
		}
		
		return s;
	}

	public static string removeLineBreaks(string text)
	{
		string[] parts = text.Split('\n');
		string s = string.Empty;
		
		for (int n=0; n<parts.Length; n++)
		{
			s += parts[n];
		}
		
		// The parts are joined with nothing, and Trim then removes whitespace only at the ends.
		return s.Trim();
	}
}
