using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Component : 
/// - Tween the fill amount of an Image
/// </summary>

public class ReceiverFillAmount : ReceiverTween {

	[Space(2)]
	[Header("Specific Settings")]
	public Image _image;

	protected override void Awake(){
		base.Awake();

		// An image assigned in the inspector takes priority over one on this object.
		if(_image == null){
			_image = GetComponent<Image>();
		}
	}

	public override void reset(){
		base.reset();

		// Fill follows curved progress directly, so with the default curve it runs from 0 to 1.
		_image.fillAmount = getProgress();
	}

	protected override void Update(){
		base.Update();

		_image.fillAmount = getProgress();
	}
}
