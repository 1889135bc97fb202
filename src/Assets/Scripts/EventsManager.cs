/*
 * Relays story commands to UnityEvent listeners set in the inspector: background and character
 * names become sprites loaded from Resources, and launchKinematic and launchEnd pass straight
 * through. While ValuesManager reports that a save is being replayed, background and character
 * changes are only stored, and each new name overwrites the previous one. When GameManager raises
 * onEndRetrieving, the stored names are applied once through the normal path. Start subscribes to
 * that event only if retrieval is active at that moment.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class UnityEventSprite : UnityEvent<Sprite> { }
[System.Serializable]
public class UnityEventString : UnityEvent<string> { }

public class EventsManager : MonoBehaviour
{
	/// <summary>
	/// Singleton slot. The getter first finds an existing component in the scene and creates a new
	/// GameObject holding one only if none is found.
	/// </summary>
	private static EventsManager _instance;

	[Header("Events")]
	public UnityEventSprite onChangeBackground;
	public UnityEventSprite onChangeCharacter;
	public UnityEvent onEnd = new UnityEvent();
	public UnityEventString onLaunchKinematic;
	private string _waitingKinematic;
	private string _retainedBackground;
	private string _retainedCharacter;

	public static EventsManager instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<EventsManager>();
				if (_instance == null)
				{
					GameObject go = new GameObject("[BACKGROUNDS_MANAGER]");
					_instance = go.AddComponent<EventsManager>();
				}
			}

			return _instance;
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
			// A second EventsManager destroys only its own component and leaves its GameObject in
			// place.
			DestroyImmediate(this);
			return;
		}
	}

	void Start()
	{
		if (ValuesManager.instance.retrieving)
		{
			GameManager.instance.onEndRetrieving.AddListener(onEndRetrieving);
		}
	}

	public void changeBackground(string newBackgroundName)
	{
		if (ValuesManager.instance.retrieving)
		{
			_retainedBackground = newBackgroundName;
			return;
		}

		// Paths are relative to a Resources folder, so "forest" loads
		// Resources/Backgrounds/forest. If no sprite is found there, the call does nothing.
		Sprite sprite = Resources.Load<Sprite>("Backgrounds/" + newBackgroundName);
		if (sprite == null)
		{
			return;
		}

		if (onChangeBackground != null)
		{
			onChangeBackground.Invoke(sprite);
		}
	}

	public void changeCharacter(string newCharacterName)
	{
		if (ValuesManager.instance.retrieving)
		{
			_retainedCharacter = newCharacterName;
			return;
		}

		// There is no null check here, so listeners receive null when no sprite exists under
		// Characters/ with this name.
		Sprite sprite = Resources.Load<Sprite>("Characters/" + newCharacterName);

		if (onChangeCharacter != null)
		{
			onChangeCharacter.Invoke(sprite);
		}
	}

	public void launchKinematic(string kinematic)
	{
		if (onLaunchKinematic != null)
		{
			onLaunchKinematic.Invoke(kinematic);
		}
	}

	public void launchEnd()
	{
		onEnd.Invoke();
	}

	/// <summary>
	/// Applies only the last background and character names stored during retrieval, and skips
	/// names that are null or empty. Retrieval must already be off when this runs, or the change
	/// methods would just store the names again.
	/// </summary>
	public void onEndRetrieving()
	{
		if (!string.IsNullOrEmpty(_retainedBackground))
		{
			changeBackground(_retainedBackground);
		}

		if (!string.IsNullOrEmpty(_retainedCharacter))
		{
			changeCharacter(_retainedCharacter);
		}
	}
}
