using UnityEngine;

/// <summary>
/// Reads the first touch each frame and exposes which direction a quick swipe was released in.
/// </summary>
public class Swipe : MonoBehaviour {
	
	public enum Direction {
		Right,
		Left,
		Up,
		Down
	}

	public float quickSwipeTime = 0.75f;
	public float minDistance = 0.1f;
	
	// STATIC
	
	private static bool _quickRightSwiping = false;
	/// <summary>
	/// These flags are static, so every Swipe instance writes the same values, and the last one to
	/// update wins.
	/// </summary>
	private static bool _quickLeftSwiping = false;
	private static bool _quickUpSwiping = false;
	private static bool _quickDownSwiping = false;
	
	// PRIVATE
	private Vector2 _firstPressPos;
	private Vector2 _secondPressPos;
	private Vector2 _currentSwipe;
	
	private float _timer;
	
	private bool _start;
	private bool _end;
	private Vector2 _position;

	// UPDATE
	
	void Update() {
		//-- Bool Reset --//
		_quickDownSwiping = _quickUpSwiping = _quickLeftSwiping = _quickRightSwiping = false;
		
		//-- Input Tricks --//
		_start = _end = false;
		
		// Each frame clears all flags before detection, so a swipe is reported only until the next
		// Swipe Update.
		if(Input.touchCount > 0) {
			Touch touch = Input.GetTouch(0);
			_start = (touch.phase == TouchPhase.Began);
			_end = (touch.phase == TouchPhase.Ended);
			_position = touch.position;
		}
		
		//-- Effective Code --//
		// If user has started a touch
		// we store position
		//////////////////////////
		if(_start) {
			_firstPressPos = _position;
			_timer = 0.0f;
		}
		
		// Only a release within quickSwipeTime seconds of the touch start counts. _timer keeps
		// growing until the next touch begins.
		if(_timer < quickSwipeTime) {
			quickSwipe();
		}
		
		_timer += Time.deltaTime;
	}
	
	private void quickSwipe() {
		// If user has ended the touch
		// we store position
		// we store all informations
		// we call functions corresponding to Swipe
		/////////////////////////////
		if(_end) {
			_secondPressPos = _position;
			_currentSwipe = new Vector2(_secondPressPos.x - _firstPressPos.x, _secondPressPos.y - _firstPressPos.y);
			// Keep only the dominant axis: a drag of (30, -80) becomes (0, -80), so at most one
			// direction flag is set.
			_currentSwipe = (Mathf.Abs(_currentSwipe.x) > Mathf.Abs(_currentSwipe.y)) ? Vector2.right * _currentSwipe.x : Vector2.up * _currentSwipe.y;
			
			// Touch positions are in pixels, so minDistance is in pixels too. Shorter releases
			// count as taps.
			if( _currentSwipe.magnitude < minDistance) {
				return;
			}
			
			_currentSwipe.Normalize();
			
			// Swipe up
			if(_currentSwipe.y > 0.0f) {
				_quickUpSwiping = true;
			}
			// Swipe down
			if(_currentSwipe.y < 0.0f) {
				_quickDownSwiping = true;
			}
			// Swipe left
			if(_currentSwipe.x < 0.0f) {
				_quickLeftSwiping = true;
			}
			// Swipe right
			if (_currentSwipe.x > 0.0f) {
				_quickRightSwiping = true;
			}
		}
	}
	
	// STATIC
	public static bool QuickSwipe(Direction dir) {
		switch (dir) {
			case Direction.Right: return _quickRightSwiping;
			case Direction.Left: return _quickLeftSwiping;
			case Direction.Up: return _quickUpSwiping;
			case Direction.Down: return _quickDownSwiping;
			default: return false;
		}
	}
}
