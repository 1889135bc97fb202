/*
 * Abstract base that turns Unity's OnMouse messages into overridable event_ methods. It tracks
 * hover, pressed, selected and pending-click flags for each instance. The static _currentTarget
 * holds the transform under the pointer and is shared by all subclasses, so event_up can report a
 * release over another object. A left click anywhere that is neither over this object nor on a GUI
 * rect flagged through isMouseOnGUIRect deselects the object via event_downOut. Overrides must
 * call the base method to keep the flags right.
 */
using UnityEngine;

public abstract class MouseEvents : MonoBehaviour
{
	public bool _DEBUG;

	private static Transform _currentTarget;
	private bool _mouseOn,
				 _mouseDown,
				 _selected,
				 _click;

	protected static bool _onGUI = false;

	private Rect _debugRect = new Rect(10, 10, 300, 150);


	//	GETTERS

	public static Transform CurrentTarget
	{
		get {
			return _currentTarget;
		}
	}
	
	

	//	OVERRIDES

	protected virtual void Awake()
	{ }
	
	protected virtual void Start()
	{ }
	
	protected virtual void Update()
	{
		// Every instance checks this in its own Update, so each one not under the pointer receives
		// event_downOut from the same click.
		if (Input.GetMouseButtonDown(0) && !isMouseOn() && !_onGUI)
		{
			event_downOut();
		}
	}

	protected virtual void LateUpdate()
	{
		// OnGUI runs after LateUpdate, so a rect flagged in OnGUI is seen by the next frame's
		// Update and then cleared here; the flag must be set again every frame.
		_onGUI = false;
	}



	//	EVENTS
	
	void OnMouseEnter()
	{
		event_on();
	}

	void OnMouseExit()
	{
		event_out();
	}
	
	void OnMouseDown()
	{
		event_down();
	}
	
	void OnMouseUp()
	{
		// The flags are read before event_up clears them. A press and release with no exit gives
		// event_click and then event_upOn. If the pointer left in between, event_out has already
		// cleared _click, so only event_upOn runs.
		bool click = _click, mouseDown = isMouseDown();
		event_up();

		if (click)
		{
			event_click();
		}

		if (mouseDown)
		{
			event_upOn();
		}
	}



	//	GETTERS

	public bool isMouseOn()
	{
		return _mouseOn;
	}

	public bool isMouseDown()
	{
		return _mouseDown;
	}

	public bool isSelected()
	{
		return _selected;
	}



	//	EVENTS MODEL
	
	protected virtual void event_on()
	{
		_mouseOn = true;
		_currentTarget = transform;

		if (_DEBUG)
		{
			Debug.Log("[" + GetType().ToString() + "] " + name + " : event_on");
		}
	}

	protected virtual void event_out()
	{
		_mouseOn = false;
		_click = false;

		_currentTarget = null;
		
		if (_DEBUG)
		{
			Debug.Log("[" + GetType().ToString() + "] " + name + " : event_out");
		}
	}

	protected virtual void event_down()
	{
		_mouseDown = true;
		_selected = true;
		_click = true;

		if (_DEBUG)
		{
			Debug.Log("[" + GetType().ToString() + "] " + name + " : event_down");
		}
	}

	protected virtual void event_up()
	{
		_mouseDown = false;
		_click = false;

		// Because _currentTarget is static, a release while another MouseEvents object is hovered
		// passes that object's transform.
		if (_currentTarget != null && _currentTarget != transform)
		{
			event_upOnOtherObject(_currentTarget);
		}
		
		if (_DEBUG)
		{
			Debug.Log("[" + GetType().ToString() + "] " + name + " : event_up");
		}
	}

	protected virtual void event_upOnOtherObject(Transform t)
	{
		if (_DEBUG)
		{
			Debug.Log("[" + GetType().ToString() + "] " + name + " : event_upOnOtherObject");
		}
	}

	protected virtual void event_click()
	{
		if (_DEBUG)
		{
			Debug.Log("[" + GetType().ToString() + "] " + name + " : event_click");
		}
	}

	protected virtual void event_downOut()
	{
		_selected = false;
		
		if (_DEBUG)
		{
			Debug.Log("[" + GetType().ToString() + "] " + name + " : event_downOut");
		}
	}

	protected virtual void event_upOn()
	{
		_click = false;
		
		if (_DEBUG)
		{
			Debug.Log("[" + GetType().ToString() + "] " + name + " : event_upOn");
		}
	}


	
	//	DEBUG INFO
	
	protected virtual void OnGUI()
	{
		if (!enabled || !_DEBUG) { return; }
		
		GUI.TextArea(_debugRect, toStringDebug());
	}
	
	protected virtual string toStringDebug()
	{
		string ss = "Is Mouse On : " + isMouseOn();
		ss += "\nIs Mouse Down : " + isMouseDown();
		ss += "\nIs Selected : " + isSelected();
		
		ss += "\nOn GUI : " + _onGUI;
		
		return ss;
	}
	
	
	
	//	PUBLIC METHODS

	public static void isMouseOnGUIRect(Rect rect)
	{
		// Uses Event.current in GUI coordinates, so call it from OnGUI, where Event.current is
		// set.
		if (rect.Contains(Event.current.mousePosition))
		{
			_onGUI = true;
		}
	}
}
