/*
 * A dialogue choice button that shows one Punchline. setText fills and enables it, resize fits its
 * height to the text, and deactivate collapses it. A click stores the punchline on GameManager and
 * switches the turn.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameButton : MenuAction {

    private Text _text;
    private Button _button;
    private Image _portrait;

    private Punchline _currentPunchline;
    private RectTransform _rectTransform;

    /****************/

    public Punchline currentPunchline { get { return _currentPunchline; } }
    public RectTransform rectTransform { get { return _rectTransform; } }

    /****************/

    void Awake() {
        _text = GetComponentInChildren<Text>();
        _button = GetComponent<Button>();
        // Needs a child named "portrait" with an Image; without it, FindChild returns null and
        // Awake throws.
        _portrait = transform.FindChild("portrait").GetComponent<Image>();
        _rectTransform = GetComponent<RectTransform>();
    }

    /// <summary>
    /// Makes the button transparent and non-interactable, collapses it to zero height and clears
    /// its text. With stayActive true, it keeps an empty slot active instead of hiding it.
    /// </summary>
    public void deactivate(bool stayActive) {
        _button.interactable = false;
        var alphaColor = Color.white;
        alphaColor.a = 0;
        _button.targetGraphic.color = alphaColor;
        _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 0);
        _text.text = string.Empty;
        _portrait.enabled = false;
        gameObject.SetActive(stayActive);
    }

    /// <summary>
    /// Reactivates and restores whatever deactivate changed, except height, which resize sets.
    /// </summary>
    public void setText(Punchline punchline) {
        gameObject.SetActive(true);
        _button.interactable = true;
        _button.targetGraphic.color = Color.white;

        _currentPunchline = punchline;
        // The text shown is the punchline text after RegexManager's treatment, not the raw text.
        string text = RegexManager.instance.regularExpressionTreatment(punchline.text);

        _text.text = text;
        _portrait.enabled = false;

        // A portrait appears only when the punchline names a speakTo target; otherwise it stays
        // hidden from the line above.
        if(!string.IsNullOrEmpty(punchline.speakTo)) {
            _portrait.enabled = true;
            _portrait.sprite = PortraitsContainer.instance.getSprite(punchline.speakTo);
        }
    }

    public void setColor(Color color) {
        _text.color = color;
    }

    /// <summary>
    /// Height is the text's preferred height plus settings.buttonsOffset, e.g. 120 + 80 = 200.
    /// Callers get the resulting rect height back for stacking buttons.
    /// </summary>
    public float resize() {
        _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _text.preferredHeight + ValuesManager.instance.settings.buttonsOffset);
        return _rectTransform.rect.height;
    }

    public bool isInteractable() {
        return _button.interactable;
    }

    /// <summary>
    /// The selection is stored on GameManager before switchTurn is called.
    /// </summary>
    public void onClick() {
        GameManager.instance.selectedPunchline = _currentPunchline;
        GameManager.instance.switchTurn();
    }
}
