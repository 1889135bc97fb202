using UnityEngine;

/// <summary>
/// Component : 
/// - Tween the field of view of a camera between two specified values
/// </summary>

[RequireComponent(typeof(Camera))]
public class ReceiverFieldOfView : ReceiverTween {

	[Header("Specific Settings")]
	[Space(2)]
	public float _targetValue;
	float _originValue;

	Camera _cam;

	protected override void Awake(){
		base.Awake();

		_cam = GetComponent<Camera>();
	}

	protected override void Update(){
		base.Update();

		// The field of view is rewritten every frame while enabled, so other changes made during
		// the tween are overwritten.
		_cam.fieldOfView = Mathf.Lerp(_originValue,_targetValue,getProgress());
	}

	public override void setStartValues(){
		base.setStartValues();

		_originValue = _cam.fieldOfView;
	}
}
