/*
 * Changes the character sprite using every ReceiverTween on this object. With no sprite shown, or
 * the first tween at progress 0, it stops the tweens, sets the sprite and plays them. Otherwise it
 * rewinds them, and the first tween's callback switchCharacter applies the pending sprite and
 * restarts the tweens a frame later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent (typeof(Image))]
public class CharactersTransition : Transition
{
	private Image _character;
	private ReceiverTween[] _tweens;

	private Sprite _current;
	
	/*
	 * 	Tweens + Fades
	 */



	void Awake()
	{
		_character = GetComponent<Image>();
		_tweens = GetComponents<ReceiverTween>();
	}
	



	public override void onTransition(Sprite newSprite)
	{
		base.onTransition(newSprite);

		// Stored before the early return, so getCurrentSprite reports the most recent request.
		_current = newSprite;

		if (_character.sprite == _current) { return; }

		if (_character.sprite == null || (_tweens.Length > 0 && _tweens[0].getProgress() == 0))
		{
			resetTweens();

			_character.sprite = newSprite;

			if (_character.sprite != null)
			{
				playTweens();
			}
		}
		else
		{
			for (int n=0; n<_tweens.Length; n++)
			{
				if (n == 0)
				{
					_tweens[n].rewind(gameObject, "switchCharacter");
				}
				else
				{
					_tweens[n].rewind();
				}
			}
		}
	}
	
	
	
	public void switchCharacter()
	{
		_character.sprite = _current;

		if(_character.sprite == null) { return; }

		// Stopping first means repeated switches restart the tweens only once.
		StopCoroutine("waitNextFrame");
		StartCoroutine("waitNextFrame");
	}
	IEnumerator waitNextFrame()
	{
		yield return null;

		resetTweens();

		playTweens();
	}



	void resetTweens()
	{
		for (int n=0; n<_tweens.Length; n++)
		{
			_tweens[n].stop();
		}
	}

	void playTweens()
	{
		for (int n=0; n<_tweens.Length; n++)
		{
			_tweens[n].play();
		}
	}
	


	public Sprite getCurrentSprite()
	{
		return _current;
	}
}
