/*
 * Runs the tween over a chain of segments indexed by _current, switching _players on and off at
 * the start and end of each segment. With _oneByOne, a play or rewind call may first step _current
 * forward or back and put progress at the opposite end, so the base tween runs again over the new
 * segment. Subclasses decide through testPlaySwitch and testRewindSwitch whether a step is
 * allowed, and refresh their values in addOnPlaySwitch and addOnRewindSwitch. _inverse swaps the
 * on and off switching for every player.
 */
using UnityEngine;

/// <summary>
/// Component : 
/// - Combined ReceiverTween & ReceiverMultiple with some more advantages + allows to trigger receivers in sequence
/// </summary>

public class ReceiverPath : ReceiverTween {

	[Space(2)]
	[Header("Path Settings")]
	public int _startState;
	public bool _oneByOne;
	public bool _waitCompleteBeforeNext = true;
	public Receiver[] _players;
	public bool _inverse;
	public int _length;
	int _current;
	public int Current{get{return _current;}}
	
	protected override void Awake(){
		base.Awake();

		_current = _startState;
		// Forced to true, so switching off always rewinds along the path.
		_rewindOnSwitchOff = true;
	}
	
	public override void reset(){
		base.reset();		
		
		_current = _startState;
	}
	
	public override void play(){
		onPlaySwitch();
		base.play();
	}
	
	public override void rewind(){
		onRewindSwitch();
		base.rewind();
	}
	
	protected override void start(){
		base.start();
		playPlayer(_current-1,false);
	}
	
	protected override void startRewind(){
		base.startRewind();
		playPlayer(_current,false);
	}
	
	protected override void complete(){
		base.complete();
		playPlayer(_current,true);
	}
	
	protected override void completeRewind(){
		base.completeRewind();
		playPlayer(_current-1,true);
	}
	
	void onPlaySwitch(){
		if(!playSwitch()){return;}
		_current++;
		addOnPlaySwitch();
		// Emptying progress makes base.play treat the step as a fresh start. For example, _current
		// goes from 1 to 2, and start then switches off _players[1].
		setEmpty();
	}
	
	void onRewindSwitch(){
		if(!rewindSwitch()){return;}
		_current--;
		addOnRewindSwitch();
		setFull();
	}
	
	bool playSwitch(){
		if(!_oneByOne){return false;}
		// Forward steps stop once _current equals _length-1, and backward steps stop once it
		// equals 1.
		if(_current == _length-1){return false;}
		// Without _waitCompleteBeforeNext, a call made during playback steps at once. Otherwise a
		// step needs an idle tween and a passing subclass test, and the base tests always refuse.
		if(!_waitCompleteBeforeNext && isPlaying){return true;}
		if(!testPlaySwitch() || isPlaying){return false;}
		return true;
	}
	
	bool rewindSwitch(){
		if(!_oneByOne){return false;}
		if(_current == 1){return false;}
		if(!_waitCompleteBeforeNext && isPlaying){return true;}
		if(!testRewindSwitch() || isPlaying){return false;}
		return true;
	}
	
	protected virtual void addOnPlaySwitch(){
	}
	
	protected virtual void addOnRewindSwitch(){
	}
	
	protected virtual bool testPlaySwitch(){
		return false;
	}
	
	protected virtual bool testRewindSwitch(){
		return false;
	}
	
	void playPlayer(int index, bool value){
		if(_current > _players.Length-1){return;}
		if(!_inverse){
			if(!value){
				_players[index].onSwitchOff();
			}else{
				_players[index].onSwitchOn();
			}
		}else{
			if(!value){
				_players[index].onSwitchOn();
			}else{
				_players[index].onSwitchOff();
			}
		}
	}
	
}
