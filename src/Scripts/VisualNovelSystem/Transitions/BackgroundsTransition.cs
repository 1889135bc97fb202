/*
 * Replaces the background sprite in stages. onTransition pauses Delayer. A frame later
 * waitToAvoidFreeze clears the character, restarts the pan, rewinds the game canvas and plays the
 * fade. When the fade ends, waitEndOfFrame resets the pan, swaps the sprite and frees memory. One
 * frame after that it rewinds the fade, replays the pan toward onEnd and shows the translated
 * place name. onEnd queues returnToGame on Delayer and unpauses it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;

[RequireComponent (typeof(Image))]
public class BackgroundsTransition : Transition
{
	public GameObject place;
	public ReceiverColorTo fade;
	public ReceiverCanvasAlpha gameCanvas;
	public Image character;

	[Header("Events")]
	public UnityEvent onDisplayName = new UnityEvent();

	private Image _background;
	private Text _placeName;
	private ReceiverRectMoveAdd _moveAdd;

	private Sprite _current;

	private string _characterName = "none";

	private CharactersTransition _charactersTransition;

	private bool _justAfterRetrieving;



	void Awake()
	{
		_background = GetComponent<Image>();
		_moveAdd = GetComponent<ReceiverRectMoveAdd>();

		if (place != null)
		{
			_placeName = place.GetComponentInChildren<Text>();

			place.SetActive(false);
		}
	}

	IEnumerator Start()
	{
		_charactersTransition = FindObjectOfType<CharactersTransition>();

		if (ValuesManager.instance.retrieving)
		{
			_justAfterRetrieving = true;
		}

		yield return null;

		// After waiting a frame, sets the width equal to the current height.
		_background.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _background.rectTransform.rect.height);

		// Pan target x is the absolute rect centre x minus half the canvas width: a centre at -600
		// with a canvas 1000 wide gives 100.
		_moveAdd.target = new Vector2(Mathf.Abs(_background.rectTransform.rect.center.x) - GetComponentInParent<Canvas>().GetComponent<RectTransform>().rect.width * 0.5F, 0);

		_moveAdd.play();
	}


	public override void onTransition (Sprite newSprite)
	{
		base.onTransition (newSprite);

		// base runs first, but an unchanged sprite neither pauses nor fades.
		if (_background.sprite == newSprite) { return; }

		//	at retrieve
		if (_justAfterRetrieving)
		{
			_background.sprite = newSprite;

			_justAfterRetrieving = false;

			return;
		}

		if (character != null)
		{
			// Stores the shown character's sprite name so returnToGame can restore it after the
			// character is set to "none".
			Sprite s = _charactersTransition.getCurrentSprite();

			if (s != null)
			{
				_characterName = s.name;
			}else{
				_characterName = "none";
			}
		}

		_current = newSprite;
		
		Delayer.instance.pause(true);

		StartCoroutine("waitToAvoidFreeze");
	}
	IEnumerator waitToAvoidFreeze()
	{
		yield return null;

		EventsManager.instance.changeCharacter("none");

		_moveAdd.setEmpty();

		_moveAdd.play();

		if (gameCanvas != null)
		{
			gameCanvas.rewind();
		}

		fade.play(gameObject, "onFadeIn");
	}



	public void onFadeIn()
	{
		StartCoroutine("waitEndOfFrame");
	}

	IEnumerator waitEndOfFrame()
	{
		yield return new WaitForEndOfFrame();

		_moveAdd.stop();
		_moveAdd.setEmpty();

		_background.rectTransform.anchoredPosition = Vector2.zero;
		_background.sprite = _current;
		
		// Run after the sprite swap, before the fade is rewound.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();

		yield return null;
		
		fade.rewind();
		_moveAdd.play(gameObject, "onEnd");

		if (_placeName != null)
		{
			_placeName.text = LanguageManager.instance.loadTraduction("places", _current.name);
			
			// An empty translation leaves the place panel hidden.
			if (!string.IsNullOrEmpty(_placeName.text))
			{
				place.SetActive(true);

				onDisplayName.Invoke();
			}
		}
	}

	public void onEnd()
	{
		// returnToGame is deferred through Delayer in Input mode rather than called here, so the
		// canvas and character come back later.
		Delayer.instance.addMethodToWaitList<BackgroundsTransition>(this, "returnToGame", null,Delayer.Mode.Input, null, true, 0

		                                                                                                                             );

		Delayer.instance.pause(false);
	}

	public void returnToGame()
	{
		if (gameCanvas != null)
		{
			gameCanvas.play();
		}
		

		EventsManager.instance.changeCharacter(_characterName);

		if (place != null)
			place.SetActive(false);
	}
}
