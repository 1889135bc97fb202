/*
 * Abstract base for tweens. It moves _progress between 0 and 1 toward _targetProgress at _speed
 * per second, and subclasses read the curved value through getProgress and apply it to a property
 * in their own Update. play drives the target to 1 and rewind drives it to 0. Reaching an end
 * calls setTarget, which runs the completion hooks, switches on the _onComplete receivers and
 * applies Loop or PingPong. The component disables itself when idle, so Update runs only while it
 * is playing.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Component : 
/// - Do a tween by using theses methods
/// - BaseTween: basic system for tween, inherit from this component
/// </summary>

public abstract class ReceiverTween : Receiver {

	[SerializeField] private string _tweenName;
	public string tweenName{get{return _tweenName;}}

	protected float _progress;
	protected float _targetProgress;
	public bool _rewindOnSwitchOff = true;
	[Space(2)]
	[Header("General Settings")]
	public bool _playOnStart;
	public bool _useGameTime = true;
	public AnimationCurve _curve = AnimationCurve.Linear(0f,0f,1f,1f);
	public float _speed = 1f;
	public Vector2 _speedRange = Vector2.zero;
	protected float _delayTimer;
	[HideInInspector] public float _delay;
	public Vector2 _delayRange;
	public bool _useDelayOnRewind;
	public bool _includeOnCompleteReceiversInRewind = true;
	public bool _defineValuesOnFirstPlay;
	public bool _defineValuesOnEachPlay;
	bool _isPlaying;
	public bool isPlaying{get{return _isPlaying;}}
	bool _isRewinding;
	public bool isRewinding{get{return _isRewinding;}}
	
	public Mode _mode;
	public enum Mode{
		None,
		Loop,
		PingPong,
	}
	
	[Header("Events")]
	[Space(2)]
	public Receiver[] _onComplete;
	protected bool _wait;
	public UnityEngine.Events.UnityEvent onComplete = new UnityEngine.Events.UnityEvent();

	GameObject _completeGameObject;
	string _completeMessage;
	object _completeValue;
	protected bool _firstPlay = true;
	
	protected override void Awake(){
		// Assigned before base.Awake, so the value is already set when the base Awake runs.
		_subscribeOnAwake = true;

		base.Awake();
		
		// A zero range gives a delay of 0. Values assigned later, such as by setTween after
		// AddComponent, replace these random ones.
		_delay = Random.Range(_delayRange.x,_delayRange.y);
		if(_speedRange != Vector2.zero){
			_speed = Random.Range(_speedRange.x,_speedRange.y);
		}
	}
	
	protected override void Start(){
		base.Start();
		
		setStartValues();
		
		// If something already started playback before Start, such as create, it is left running.
		// When playback starts here, _progress is nudged to 0.01, so a frame with zero elapsed
		// time cannot leave it at exactly 0, which updateProgress would treat as reaching an end.
		if(!_playOnStart && !isPlaying){
			enabled = false;
		}else if(!isPlaying){
			play();
			_progress = 0.01f;
		}
	}
	
	public override void onSwitchOn(){
		base.onSwitchOn();
		
		play();
	}
	
	public override void onSwitchOff(){
		base.onSwitchOff();
		
		if(_rewindOnSwitchOff){
			rewind();
		}else{
			stop();
		}
	}
	
	public virtual void reset(){
		_progress = 0f;
	}
	
	public virtual void play(){
		_completeGameObject = null;
		
		// The start hook runs only on a fresh play from rest at 0, not when resuming or reversing.
		if(!_isPlaying && _progress == 0f){start();}
		
		// && binds tighter than ||, so this means (first-play flag and first play) or every play.
		if(_defineValuesOnFirstPlay && _firstPlay || _defineValuesOnEachPlay){
			setStartValues();
		}
		
		_targetProgress = 1f;
		enabled = _isPlaying = true;
		_isRewinding = false;
		_firstPlay = false;
		// The delay restarts only when playing from 0. Resuming partway through skips it.
		if(_progress == 0f){_delayTimer = 0f;}
		_wait = false;
		// Playing a tween that is already full completes at once: after setFull, play fires the
		// completion without animating.
		if(_progress >= 1f){
			enabled = false;
			_isPlaying = false;
			
			setTarget();
		}
	}
	
	public virtual void play(GameObject go, string completeMessage, object value = null){
		play();
		
		// Stored after play(), because play() clears it. If that play completed at once, the
		// message waits for the next completion.
		_completeGameObject = go;
		_completeMessage = completeMessage;
		_completeValue = value;
	}
	
	public virtual void rewind(){
		_completeGameObject = null;
		
		// The startRewind hook runs only for an idle tween that has fully played.
		if(!_isPlaying && _progress == 1f){startRewind();}
		
		enabled = _isPlaying = true;
		_isRewinding = true;
		
		if(_progress <= 0f){
			enabled = false;
			_isPlaying = false;
			
			setTarget();
		}
		
		// When startRewind has switched off the _onComplete receivers and set _wait, the target
		// stays unchanged. Update then runs waitProgress until those tweens stop, and waitProgress
		// sets the target to 0.
		if(_wait){return;}
		
		_targetProgress = 0f;
		if(_progress == 1f){_delayTimer = 0f;}
	}
	
	public virtual void rewind(GameObject go, string completeMessage, object value = null){
		rewind();
		
		_completeGameObject = go;
		_completeMessage = completeMessage;
		_completeValue = value;
	}
	
	public virtual void pause(){
		enabled = _isPlaying = false;
	}
	
	public virtual void stop(){
		reset();
		
		enabled = _isPlaying = false;
		_isRewinding = false;
	}
	
	protected virtual void start(){
	}
	
	protected virtual void startRewind(){
		if(!_includeOnCompleteReceiversInRewind){return;}
		
		if(_onComplete == null){return;}
		stopReceivers(_onComplete);
		
		if(_onComplete.Length >= 1){_wait = true;}
	}
	
	protected virtual void complete(){
		// Order: the UnityEvent first, then the _onComplete receivers, then the one-shot
		// SendMessage, whose target is then cleared.
		onComplete.Invoke();

		if(_onComplete != null){
			playReceivers(_onComplete);
		}

		if(_completeGameObject == null){return;}
		_completeGameObject.SendMessage(_completeMessage,_completeValue);
		_completeGameObject = null;
	}
	
	protected virtual void completeRewind(){
		if(_completeGameObject == null){return;}
		_completeGameObject.SendMessage(_completeMessage,_completeValue);
		_completeGameObject = null;
	}

	public virtual void destroy(){
		if(_switch != null){
			_switch.SwitchOn -= onSwitchOn;
			_switch.SwitchOff -= onSwitchOff;
		}
        Destroy(this);
	}
	
	protected override void Update(){
		base.Update();
		
		if(!_wait){
			updateProgress();
		}else{
			waitProgress();
		}
	}
	
	protected virtual void updateProgress(){
		float deltatime = _useGameTime ? GameTime.instance.DeltaTime : Time.deltaTime;
		
		// While a delay is pending, elapsed time accumulates and progress does not move. During a
		// rewind the delay is skipped unless _useDelayOnRewind is set. For example, a 0.5 s delay
		// at 60 fps waits about 30 frames.
		if(_delay != 0f && _delayTimer < _delay){if(_useDelayOnRewind || !isRewinding){_delayTimer += deltatime;return;}}
		
		// _speed is in progress units per second, so _speed 2 covers 0 to 1 in 0.5 s. MoveTowards
		// returns the target exactly when it reaches it, so the exact comparisons below hold.
		_progress = Mathf.MoveTowards(_progress,_targetProgress,_speed*deltatime);
		if(_progress == 1f || _progress == 0f){setTarget();}
	}
	
	void waitProgress(){
		bool ok = true;
		// Only ReceiverTween entries are checked. Other receivers count as finished.
		foreach(Receiver receiver in _onComplete){
			ReceiverTween tween = receiver as ReceiverTween;
			if(tween != null && tween.isPlaying){ok = false;}
		}
		if(!ok){return;}
		
		_wait = false;
		_targetProgress = 0f;
		_isPlaying = true;
		_isRewinding = true;
		_delayTimer = 0f;
	}
	
	void setTarget(){
		// The end of a rewind only pauses and calls completeRewind. onComplete and the mode are
		// not applied.
		if(isRewinding){
			pause();
			completeRewind();
			return;
		}
		
		complete();
		
		switch (_mode) {
			case Mode.None:
				pause();
				break;

			case Mode.Loop:
				// Loop keeps playing from 0, and the next step moves it off 0 again.
				_progress = 0f;
				break;

			case Mode.PingPong:
				// PingPong flips the target. The return to 0 is not a rewind, so complete fires at
				// both ends.
				if(_targetProgress == 1f){
					_targetProgress = 0f;
				}else{
					_targetProgress = 1f;
				}
				break;
		}
	}
	
	public float getProgress(){
		// The default linear curve returns progress unchanged. A custom curve can return values
		// outside 0 to 1.
		return _curve.Evaluate(_progress);
	}
	
	public void setEmpty(){
		_progress = 0f;
	}
	
	public void setFull(){
		_progress = 1f;
	}
	
	public void setProgress(float value){
		_progress = Mathf.Clamp01(value);
	}
	
	public virtual void setStartValues(){
	}

	void playReceivers(Receiver[] receivers){
		if(receivers == null){return;}
		for(int i=0; i < receivers.Length; i++){
			if(receivers[i] != null){
				receivers[i].onSwitchOn();
			}
		}
	}
	
	void stopReceivers(Receiver[] receivers){
		if(receivers == null){return;}
		for(int i=0; i < receivers.Length; i++){
			if(receivers[i] != null){
				receivers[i].onSwitchOff();
			}
		}
	}
	
	protected static void setTween(ReceiverTween tween, Hashtable hashtable){
		// An empty table keeps the current settings. The values must be boxed float and
		// AnimationCurve exactly, or the cast throws.
		if(hashtable.Count == 0){return;}
		if(hashtable.Contains("speed")){tween._speed = (float)hashtable["speed"];}
		if(hashtable.Contains("delay")){tween._delay = (float)hashtable["delay"];}
		if(hashtable.Contains("curve")){tween._curve = (AnimationCurve)hashtable["curve"];}
	}
}
