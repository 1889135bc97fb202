/*
 * Turns this rect's vertical position inside a ScrollRect into a 0 to 1 progress and broadcasts
 * it. It recomputes on every scroll change, and every frame while the ScrollRect is disabled. It
 * expects three RectTransform ancestors, read one frame after enabling; until then updateValue
 * does nothing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Controller_ScrollRect : AnimationController
{
	public ScrollRect scrollRect;


	private RectTransform _rectTransform;

	private RectTransform _chunk, _chunkParent, _container, _scrollRectTransform;

	[Range(0, 1)]
	public float relativeTopPos = 1;
	[Range(0, 1)]
	public float relativeBottomPos = 0.3F;



	void Awake()
	{
		_rectTransform = GetComponent<RectTransform>();
	}
	
	void OnEnable()
	{
		if (scrollRect == null)
		{
			scrollRect = FindObjectOfType<ScrollRect>();
		}

		if (scrollRect != null)
		{
			scrollRect.onValueChanged.AddListener(onValueChanged);

			_scrollRectTransform = scrollRect.GetComponent<RectTransform>();
		}

		StartCoroutine("findParents");
	}
	
	void OnDisable()
	{
		if (scrollRect != null)
		{
			scrollRect.onValueChanged.RemoveListener(onValueChanged);
		}
	}

	IEnumerator findParents()
	{
		yield return null;

		_chunk = _rectTransform.parent.GetComponent<RectTransform>();
		_chunkParent = _chunk.parent.GetComponent<RectTransform>();
		_container = _chunkParent.parent.GetComponent<RectTransform>();
	}



    void Update()
    {
		if (!scrollRect.enabled)
		{
			updateValue();
		}
    }
	
	
	
	void onValueChanged(Vector2 vector)
	{
		updateValue();
	}



	void updateValue()
	{
		if (_chunk == null) { return; }

		// Sums the anchored y of this rect and its three ancestors, minus this rect's height; a
		// positive result sends full progress.
		float d = _container.anchoredPosition.y + _chunkParent.anchoredPosition.y + _chunk.anchoredPosition.y + _rectTransform.anchoredPosition.y - _rectTransform.rect.height;

		if (d > 0)
		{
			launchEvent(1);
		}
		else
		{
			// With a viewport 1000 high: d -100 gives v 0.9, then 0.143, and sends 0.857. d -500
			// sends 0.286, and any d at or below -700 clamps to 0.3 and sends 0. Equal top and
			// bottom bounds make the divisor zero.
			float v = 1 - Mathf.Abs(d) / _scrollRectTransform.rect.height;
			v = Mathf.Clamp(v, relativeBottomPos, relativeTopPos);
			v = (relativeTopPos - v) / (relativeTopPos - relativeBottomPos);

			launchEvent(1 - v);
		}
	}
}
