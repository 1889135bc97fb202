/*
 * Tweens an AudioSource's volume from the value captured in setStartValues toward _targetVolume,
 * using the assigned source or one on the same GameObject. With _playOnSwitchOn, each play call
 * also starts the clip, and finishing a rewind stops it. A missing source makes both the volume
 * and the audio steps do nothing.
 */
using UnityEngine;

/// <summary>
/// Component : 
/// - Tween the volume of the assigned AudioSource in moving between two assigned values
/// </summary>

public class ReceiverVolume : ReceiverTween {

	[Space(2)]
	[Header("Specific Settings")]
	public AudioSource _source;
	public float _targetVolume;
	float _startVolume;
	public bool _playOnSwitchOn;
	
	protected override void Awake(){
		base.Awake();
		
		if(_source == null){
			_source = GetComponent<AudioSource>();
		}
	}
	
	public override void play(){
		base.play();
		
		if(_playOnSwitchOn){
			if(_source != null){_source.Play();}
		}
	}
	
	protected override void completeRewind(){
		base.completeRewind();
		
		if(_playOnSwitchOn){
			if(_source != null){_source.Stop();}
		}
	}
	
	protected override void Update(){
		base.Update();
		
		if(_source != null){
			_source.volume = Mathf.Lerp(_startVolume,_targetVolume,getProgress());
		}
	}
	
	public override void setStartValues(){
		base.setStartValues();

		if(_source == null){return;}
		_startVolume = _source.volume;
	}
}
