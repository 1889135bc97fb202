/*
 * Moves this object along waypoint transforms, taken from _transforms or, when that array is
 * empty, from the children of _path in sibling order. Each segment blends position, and rotation
 * when _rotation is set, from waypoint Current-1 to waypoint Current by the curved progress. A
 * step to the next or previous segment is allowed only once the object sits on that segment's end
 * or start waypoint.
 */
using UnityEngine;

/// <summary>
/// Component : 
/// - Combines ReceiverPath and ReceiverTweenTransform : Move along a path of transforms
/// </summary>

public class ReceiverPathTransforms : ReceiverPath {

	Vector3 _startPos;
	Vector3 _desiredPos;
	[Space(2)]
	[Header("Specific Settings")]
	public Transform _path;
	public Transform[] _transforms;
	public bool _rotation;
	Quaternion _startRotation;
	Quaternion _desiredRotation;
	
	protected override void Awake(){
		base.Awake();
		
		_length = _transforms.Length;
		// An array filled in the Inspector takes precedence, and the children of _path are read
		// only when it is empty.
		if(_transforms.Length > 0){return;}
		_transforms = new Transform[_path.childCount];
		for(int i=0; i < _transforms.Length; i++){_transforms[i] = _path.GetChild(i);}		
		_length = _transforms.Length;
	}
	
	public override void reset(){
		base.reset();
		
		transform.position = _startPos;
		transform.rotation = _startRotation;
	}
	
	protected override void addOnPlaySwitch(){
		base.addOnPlaySwitch();
		
		_startPos = _transforms[Current-1].position;
		_desiredPos = _transforms[Current].position;
		_startRotation = _transforms[Current-1].rotation;
		_desiredRotation = _transforms[Current].rotation;
	}
	
	protected override void addOnRewindSwitch(){
		base.addOnRewindSwitch();
		
		_startPos = _transforms[Current-1].position;
		_desiredPos = _transforms[Current].position;
		_startRotation = _transforms[Current-1].rotation;
		_desiredRotation = _transforms[Current].rotation;
	}
	
	protected override void Update(){
		base.Update();
		
		if(_oneByOne){
			// The endpoints are read again every frame, so moving waypoints are followed. Current
			// must be at least 1, because Current-1 is indexed.
			_desiredPos = _transforms[Current].position;
			_desiredRotation = _transforms[Current].rotation;
			_startPos = _transforms[Current-1].position;
			_startRotation = _transforms[Current-1].rotation;
			
			transform.position = Vector3.Lerp(_startPos,_desiredPos,getProgress());
			
			if(_rotation){
				transform.rotation = Quaternion.Lerp(_startRotation,_desiredRotation,getProgress());
			}
		}
	}
	
	public override void setStartValues(){
		base.setStartValues();
		
		_startPos = _transforms[Current-1].position;
		_desiredPos = _transforms[Current].position;
		_startRotation = _transforms[Current-1].rotation;
		_desiredRotation = _transforms[Current].rotation;
	}
	
	protected override bool testPlaySwitch(){
		// Vector3 == tolerates only a tiny difference, so the object must have actually finished
		// the segment, for example at progress 1 with a curve that ends at 1.
		return transform.position == _transforms[Current].position;
	}
	
	protected override bool testRewindSwitch(){
		return transform.position == _transforms[Current-1].position;
	}
}
