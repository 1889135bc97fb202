using UnityEngine;

/// <summary>
/// Component : 
/// - Animates the ReceiverTween speed of the assigned ReceiverTween component in moving between two assigned values
/// </summary>

public class ReceiverSpeedTween : ReceiverTween {
	
	[Space(2)]
	[Header("Specific Settings")]
	public ReceiverTween _tween;
	public float _target;
	float _originTarget;

	/// <summary>
	/// Runs only while not waiting on on-complete receivers, and still writes speed during the
	/// delay.
	/// </summary>
	protected override void updateProgress(){
		base.updateProgress();

		_tween._speed = Mathf.Lerp(_originTarget,_target,getProgress());
	}

	public override void setStartValues(){
		base.setStartValues();

		// _tween must be assigned; its speed at capture is the from-value.
		_originTarget = _tween._speed;
	}

}
