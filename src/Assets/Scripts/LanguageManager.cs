/*
 * Keeps the current language across scenes. Setting lang raises eSwitchLanguage, and Start
 * reassigns the inspector value so subscribers get an initial notification. loadTraduction reads
 * an XML TextAsset from Resources/Data, picks one entry under the root main element by position or
 * by key, and returns the text of that entry's child named after the lowercased language.
 */
using System.Xml;
using UnityEngine;

public class LanguageManager : MonoBehaviour
{
	private static LanguageManager _instance;

	[SerializeField]
	private Language _lang;

	public event System.Action<Language> eSwitchLanguage;

	public static LanguageManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<LanguageManager>();
				if (_instance == null)
				{
					GameObject go = new GameObject("[LANGUAGE]");
					_instance = go.AddComponent<LanguageManager>();
				}
			}

			return _instance;
		}
	}

	public Language lang
	{
		get
		{
			return _lang;
		}

		set
		{
			_lang = value;

			if (eSwitchLanguage != null)
			{
				eSwitchLanguage(_lang);
			}
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this;
		}
		else
		{
			DestroyImmediate(gameObject);
			return;
		}

		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		lang = _lang;
	}

	public string loadTraduction(string file, int index)
	{
		TextAsset xmlAsset = (TextAsset)Resources.Load("Data/" + file);
		XmlDocument doc = new XmlDocument();
		// A null resolver stops the parser from fetching external resources such as DTDs.
		doc.XmlResolver = null;
		doc.LoadXml(xmlAsset.text);
		XmlNode myNode = doc.DocumentElement.SelectSingleNode("/main");

		// index counts entries from zero, so index 2 returns the third child of main. An index out
		// of range returns an empty string.
		int i = 0;
		foreach (XmlNode node in myNode)
		{
			if (i != index)
			{
				i++;
				continue;
			}

			return node[lang.ToString().ToLower()].InnerText;
		}

		return string.Empty;
	}

	public string loadTraduction(string file, string key)
	{
		TextAsset xmlAsset = (TextAsset)Resources.Load("Data/" + file);
		XmlDocument doc = new XmlDocument();
		doc.XmlResolver = null;
		doc.LoadXml(xmlAsset.text);
		XmlNode myNode = doc.DocumentElement.SelectSingleNode("/main");

		foreach (XmlNode node in myNode)
		{
			// Each entry's key is the text of its first child, and the first entry that matches
			// wins.
			if (node.FirstChild.InnerText != key)
			{
				continue;
			}

			return node[lang.ToString().ToLower()].InnerText;
		}

		return string.Empty;
	}
}
