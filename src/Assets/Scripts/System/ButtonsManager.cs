/*
 * Builds and drives the column of answer buttons. createButtons instantiates a fixed pool. Each
 * turn, a mode-specific pair of methods (first…Update calls SearchEngine.firstTurn, …Update calls
 * nextTurn) fetches punchlines. An empty result ends the game and a lone neutral punchline is
 * played automatically. Otherwise the buttons are filled by setButtons or deactivated. Offline
 * mode clicks a random button for the other side, online and solo modes replay received punchlines
 * while retrieving, and debug mode only shows choices. After each change, reorganizeButtons
 * restacks the buttons and resizes this RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonsManager : MonoBehaviour 
{
    private static ButtonsManager _instance;

    /// <summary>
    /// Pool sized by settings.maxSentencesNumber; it is null until createButtons runs, so every
    /// method that loops over it needs that call first.
    /// </summary>
    private GameButton[] _buttons;
    /// <summary>
    /// Number of slots filled by the last setButtons call; selectRandomPunchline draws from indices
    /// below it.
    /// </summary>
    private int _activeButtons;
    private RectTransform _rectTransform;

    public static ButtonsManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<ButtonsManager>();
                if (_instance == null)
                {
                    _instance = new GameObject("BUTTONS_MANAGER").AddComponent<ButtonsManager>();
                }
            }
            return _instance;
        }
    }

    public GameButton[] buttons
    {
        get
        {
            return _buttons;
        }
    }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            DestroyImmediate(gameObject);
            return;
        }

        _rectTransform = GetComponent<RectTransform>();
    }

    public void createButtons()
    {
        _buttons = new GameButton[ValuesManager.instance.settings.maxSentencesNumber];
        float height = 0;
        for (int i = 0; i < ValuesManager.instance.settings.maxSentencesNumber; ++i)
        {
            GameObject go = Instantiate(ValuesManager.instance.settings.buttonPrefab);
            RectTransform goRect = go.GetComponent<RectTransform>();
            goRect.SetParent(transform);
            goRect.anchorMax = new Vector2(0.5f, 1f);
            goRect.anchorMin = new Vector2(0.5f, 1f);
            goRect.pivot = new Vector2(0.5f, 1f);
            // Width is the container width times buttonsWithRatio, so 400 × 0.8 gives 320.
            goRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _rectTransform.rect.width * ValuesManager.instance.settings.buttonsWithRatio);
            goRect.localScale = Vector3.one;
            // Initial spacing: with 50-unit buttons, i = 0 sits 30 units down and i = 1 sits 90,
            // until reorganizeButtons restacks them.
            goRect.anchoredPosition3D = Vector3.down * (i + 0.5f) * (goRect.rect.size.y + 10f);
            _buttons[i] = go.GetComponent<GameButton>();
            Button btn = _buttons[i].GetComponent<Button>();
            // Listener order matters: the button's own onClick runs before the parameterless
            // deactivateButtons deactivates the whole set.
            btn.onClick.AddListener(_buttons[i].onClick);
            btn.onClick.AddListener(deactivateButtons);

            if (height == 0)
            {
                height = goRect.rect.size.y;
            }

            _buttons[i].deactivate(false);
        }
        _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (height + 10f) * ValuesManager.instance.settings.maxSentencesNumber);
    }

    public void firstOfflineUpdate()
    {
        Punchline[] newPunchlines = SearchEngine.instance.firstTurn();
        setupOffline(ref newPunchlines);
    }

    public void offlineUpdate()
    {
        Punchline[] newPunchlines = SearchEngine.instance.nextTurn();
        // No punchlines are left, so launchEnd runs and no buttons are set up.
        if (newPunchlines.Length == 0)
        {
            GameManager.instance.launchEnd();
            return;
        }
        setupOffline(ref newPunchlines);
    }

    private void setupOffline(ref Punchline[] newPunchlines)
    {
        // A single neutral punchline is played automatically and every button is deactivated.
        if (isNextPunchlineNeutral(ref newPunchlines))
        {
            deactivateButtons(false);
            return;
        }

        setButtons(newPunchlines);

        // On the other side's turn the choices are set, deactivated with stayActive true, and then
        // one is clicked at random for that side.
        if (!GameManager.instance.isThisPlayerTurn())
        {
            deactivateButtons(true);
        }
        selectRandomPunchline();
    }

    private void selectRandomPunchline()
    {
        // A pick happens only on the other side's turn, with no popup open and the game not over.
        if (GameManager.instance.isThisPlayerTurn() || InGamePopup.instance.isActive || GameManager.instance.end)
        {
            return;
        }
        // Int Random.Range excludes the maximum, so with 3 active buttons the index is 0, 1 or 2.
        int rand = Random.Range(0, _activeButtons);
        _buttons[rand].onClick();
    }

    public void firstDebugModeUpdate()
    {
        Punchline[] newPunchlines = SearchEngine.instance.firstTurn();
        setupDebug(ref newPunchlines);
    }

    public void debugModeUpdate()
    {
        Punchline[] newPunchlines = SearchEngine.instance.nextTurn();
        if (newPunchlines.Length == 0)
        {
            GameManager.instance.launchEnd();
            return;
        }
        setupDebug(ref newPunchlines);
    }

    private void setupDebug(ref Punchline[] newPunchlines)
    {
        if (isNextPunchlineNeutral(ref newPunchlines))
        {
            deactivateButtons(false);
            return;
        }

        // Debug mode sets the choices whoever's turn it is, with no automatic pick.
        setButtons(newPunchlines);
    }

    public void firstOnlineUpdate()
    {
        Punchline[] newPunchlines = SearchEngine.instance.firstTurn();
        setupOnline(ref newPunchlines);
    }

    public void onlineUpdate()
    {
        TextUpdater.instance.activateOtherPlayerTurnFeedback(false);
        Punchline[] newPunchlines = SearchEngine.instance.nextTurn();
        if (newPunchlines.Length == 0)
        {
            GameManager.instance.launchEnd();
            return;
        }
        setupOnline(ref newPunchlines);
    }

    private void setupOnline(ref Punchline[] newPunchlines)
    {
        if (isNextPunchlineNeutral(ref newPunchlines))
        {
            deactivateButtons(false);
            return;
        }

        // && binds tighter than ||, so this branch runs on the other side's turn while non-neutral
        // options remain, or whenever saved values are being retrieved.
        if (!GameManager.instance.isThisPlayerTurn() && !GameManager.instance.onlyNeutralsLeft || ValuesManager.instance.retrieving)
        {
            deactivateButtons(false);
            if (GameManager.instance.receivedPunchlines.Count > 0)
            {
                // Replays the first received punchline by its index into SearchEngine.punchlines
                // and passes the turn on.
                GameManager.instance.selectedPunchline = SearchEngine.instance.punchlines[GameManager.instance.receivedPunchlines[0]];
                GameManager.instance.switchTurn();
            }
            else
            {
                GameManager.instance.otherPlayerTurn();
            }
            return;
        }

        // Reached on this side's turn, or on the other side's turn when only neutrals are left
        // outside retrieval; only this side's turn shows choices.
        if (GameManager.instance.isThisPlayerTurn())
        {
            setButtons(newPunchlines);
        }
        else
        {
            deactivateButtons();
        }
    }

    public void firstSoloUpdate()
    {
        Punchline[] newPunchlines = SearchEngine.instance.firstTurn();
        setupSolo(ref newPunchlines);
    }

    public void soloUpdate()
    {
        Punchline[] newPunchlines = SearchEngine.instance.nextTurn();
        if (newPunchlines.Length == 0)
        {
            GameManager.instance.launchEnd();
            return;
        }
        setupSolo(ref newPunchlines);
    }

    private void setupSolo(ref Punchline[] newPunchlines)
    {
        if (isNextPunchlineNeutral(ref newPunchlines))
        {
            deactivateButtons(false);
            return;
        }
        // While retrieving, no choices are shown: the first received punchline is replayed, and if
        // none was received the turn stops here with the buttons deactivated.
        if (ValuesManager.instance.retrieving)
        {
            deactivateButtons(false);
            if (GameManager.instance.receivedPunchlines.Count > 0)
            {
                GameManager.instance.selectedPunchline = SearchEngine.instance.punchlines[GameManager.instance.receivedPunchlines[0]];
                GameManager.instance.switchTurn();
            }
            return;
        }
        setButtons(newPunchlines);
    }

    private bool isNextPunchlineNeutral(ref Punchline[] punchlines, bool automaticSwitchTurn = true)
    {
        // Only a one-element array whose entry is neutral counts; two neutral entries return
        // false.
        if (punchlines.Length == 1 && punchlines[0].isNeutral)
        {
            if (automaticSwitchTurn)
            {
                GameManager.instance.selectedPunchline = punchlines[0];
                GameManager.instance.switchTurn();
            }
            return true;
        }
        return false;
    }

    public bool nextTurnIsEmpty()
    {
        Punchline[] newPunchlines = SearchEngine.instance.nextTurn();
        // True on the other side's turn whatever the options, or when only a neutral punchline
        // follows; passing false keeps the turn from switching.
        if (!GameManager.instance.isThisPlayerTurn() || isNextPunchlineNeutral(ref newPunchlines, false))
        {
            // Ce que finit de dire l'autre joueur était la fin de la partie
            return true;
        }
        return false;
    }

    private void setButtons(Punchline[] newPunchlines)
    {
        _activeButtons = 0;
        for (int i = 0; i < _buttons.Length; ++i)
        {
            // A slot is filled only if it has a non-null punchline and lies below
            // settings.sentencesNumber; with 4 slots, sentencesNumber 3 and 5 punchlines, slots
            // 0–2 are filled.
            if (i >= newPunchlines.Length || newPunchlines[i] == null || i >= ValuesManager.instance.settings.sentencesNumber)
            {
                _buttons[i].deactivate(false);
            }
            else
            {
                _buttons[i].setText(newPunchlines[i]);
                _activeButtons++;
            }
        }
        reorganizeButtons();
    }

    /// <summary>
    /// This parameterless overload lets UnityEvent.AddListener take it as a click listener.
    /// </summary>
    public void deactivateButtons()
    {
        deactivateButtons(false);
    }

    public void deactivateButtons(bool stayActive)
    {
        for (int i = 0; i < _buttons.Length; ++i)
        {
            _buttons[i].deactivate(stayActive);
        }
        reorganizeButtons();
    }

    private void reorganizeButtons()
    {
        float currentButtonPos = 0f;
        for (int i = 0; i < _buttons.Length; ++i)
        {
            // Every button is placed at the running offset, but only active, interactable ones
            // advance it, so the others share a position with the next one.
            _buttons[i].rectTransform.anchoredPosition = Vector2.down * currentButtonPos;
            if (_buttons[i].gameObject.activeSelf && _buttons[i].isInteractable())
            {
                // The offset grows by resize()'s return plus settings.distanceBetweenButtons, so
                // two buttons returning 40 with spacing 10 sit at 0 and 50 and total 100.
                currentButtonPos += _buttons[i].resize() + ValuesManager.instance.settings.distanceBetweenButtons;
            }
        }
        // Container height is the stacked total plus distanceBetweenPictures, for example 100 + 20
        // = 120.
        _rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, currentButtonPos + ValuesManager.instance.settings.distanceBetweenPictures);
    }

    public bool areButtonsDeactivated()
    {
        // True when no button is interactable, including when the pool is empty.
        for (int i = 0; i < _buttons.Length; ++i)
        {
            if (_buttons[i].isInteractable())
            {
                return false;
            }
        }
        return true;
    }
}
