/*
 * Steps through _sprites as the tween advances, showing frame floor(progress × length) on a
 * SpriteRenderer or UI Image on the same GameObject. Awake and reset index frame 0, so the array
 * needs at least one sprite.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Component : 
/// - Plays a sprite sheet assigned in array
/// </summary>

public class ReceiverSpriteSheet : ReceiverTween {

	[Header("Specific Settings")]
	[Space(2)]
	public Sprite[] _sprites;
	SpriteRenderer _renderer;
	Image _image;
	int _current;

	int Current{
		set{
			// The value equal to the length appears only at progress 1 and is ignored. With 8
			// sprites, 0.99 gives frame 7 and 1 gives 8, so frame 7 stays on screen.
			if(_current == value || value == _sprites.Length){return;}
			if(_renderer != null){
				_renderer.sprite = _sprites[value];
			}
			if(_image != null){
				_image.sprite = _sprites[value];
			}
			_current = value;
		}
	}

	protected override void Awake(){
		base.Awake();

		_renderer = GetComponent<SpriteRenderer>();
		_image = GetComponent<Image>();

		if(_renderer != null){
			_renderer.sprite = _sprites[0];
		}
		if(_image != null){
			_image.sprite = _sprites[0];
		}
	}

	public override void reset(){
		base.reset();

		if(_renderer != null){
			_renderer.sprite = _sprites[0];
		}
		if(_image != null){
			_image.sprite = _sprites[0];
		}
		_current = 0;
	}

	protected override void Update(){
		base.Update();
		
		Current = (int)Mathf.Floor(getProgress()*_sprites.Length);
	}
}
