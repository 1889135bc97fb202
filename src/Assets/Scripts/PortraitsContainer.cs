/*
 * Looks up portrait sprites by name from an array set in the inspector, and is reached through a
 * singleton that is found in the scene or created on first use.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Portrait
{
	public string name;
	public Sprite sprite;
}

public class PortraitsContainer : MonoBehaviour
{
	private static PortraitsContainer _instance;

	public Portrait[] portraits;

	public static PortraitsContainer instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<PortraitsContainer>();
				if (_instance == null)
				{
					GameObject go = new GameObject("[PORTRAITS]");
					_instance = go.AddComponent<PortraitsContainer>();
				}
			}

			return _instance;
		}
	}

	void Awake()
	{
		// The second check keeps this component when the getter already found it before Awake ran.
		if (_instance == null || _instance == this)
		{
			_instance = this;
		}
		else
		{
			DestroyImmediate(gameObject);
			return;
		}
	}

	public Sprite getSprite(string name)
	{
		// Searches the array in order, returns the first sprite whose name matches, and returns
		// null if none does.
		foreach (Portrait p in portraits)
		{
			if (p.name == name)
			{
				return p.sprite;
			}
		}

		return null;
	}
}
