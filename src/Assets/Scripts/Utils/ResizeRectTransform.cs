/*
 * Sets this RectTransform's width to its child Text's preferred width plus horizontalOffset on
 * each side, only when resize is called. E.g. 200 + 2 × 10 = 220.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResizeRectTransform : MonoBehaviour {

    // ne resize que quand les resize action sont appelées

    public float horizontalOffset = 10;

    /****************/

    private RectTransform _rectTransform;
    private Text _text;

    /****************/

    void Awake() {
        _rectTransform = GetComponent<RectTransform>();
        _text = GetComponentInChildren<Text>();
    }

    public void resize() {
        _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _text.preferredWidth + horizontalOffset * 2);
    }
}
