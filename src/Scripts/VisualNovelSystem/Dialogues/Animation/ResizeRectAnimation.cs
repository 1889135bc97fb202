/*
 * Reacts to the dialogue rect being resized. Once it holds text and grows taller than the canvas,
 * it turns scrolling on. It then shifts the rect upward through ReceiverRectMoveAdd, or directly
 * when that component is absent.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent (typeof(ReceiverRectMoveAdd))]
public class ResizeRectAnimation : MonoBehaviour
{
	private ReceiverRectMoveAdd _moveAdd;
	private RectTransform _transform, _canvas;
	private ScrollRect _scrollRect;
	
	void Awake ()
	{
		_moveAdd = GetComponent<ReceiverRectMoveAdd>();
		_transform = GetComponent<RectTransform>();
		_canvas = GetComponentInParent<Canvas>().GetComponent<RectTransform>();
	}

	void Start()
	{
		_scrollRect = GetComponentInParent<ScrollRect>();
	}
	
	public void onResizeRect()
	{
		if (!TextUpdater.instance.isEmpty())
		{
			if (_transform.rect.size.y > _canvas.rect.height)
			{
				_scrollRect.enabled = true;
			}
		}

		if (_transform.anchoredPosition.y-_transform.rect.size.y > _canvas.rect.height) { return; }

		// With anchored y 0, height 1300 and canvas height 1000, y is 300, so the rect moves up
		// 300.
		float y = -_transform.anchoredPosition.y + _transform.rect.size.y - _canvas.rect.height;

		if (_moveAdd == null)
		{
			_transform.anchoredPosition += Vector2.up * y;
			return;
		}

		_moveAdd.setEmpty();

		_moveAdd.target = Vector2.up * y;

		// Velocity is zeroed and inertia turned off so the scroll rect stays still during the
		// tween; the tween's end callback passes true to restore inertia.
		setScrollRectInertiaActive(false);
		_moveAdd.play(gameObject, "setScrollRectInertiaActive", true);
	}

	public void setScrollRectInertiaActive(bool value)
	{
		_scrollRect.velocity = Vector2.zero;
		_scrollRect.inertia = value;
	}
}
