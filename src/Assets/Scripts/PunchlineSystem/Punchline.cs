/*
 * Represents one dialogue line parsed from XML: its localized text, tags, counters, child IDs,
 * priority and a list of effects. Each effect is resolved by name through reflection to a public
 * static method in the Effects region. Its string arguments are converted to that method's
 * parameter types when the punchline is built. read and readDuringRetrieving set the static
 * _currentPunchline, post the text to TextUpdater, then run the stored effects, some at once and
 * some queued on Delayer. Several static effects reach back into that current punchline, so they
 * only work after one of those reads sets it.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Xml;
using UnityEngine;

public class Punchline
{
    // Statics.
    private static Punchline _currentPunchline;

    /// <summary>
    /// Starts true in readDuringRetrieving and is cleared when the simulation says the current
    /// player keeps the turn. It decides whether that method switches players.
    /// </summary>
    private static bool _switchPlayersDuringRetrieving;

    /// <summary>
    /// Holds the single pending message for the next read; the target object is cleared after
    /// sending, so the message reaches one punchline only.
    /// </summary>
    private static GameObject _objectMessage;
    private static string _message;
    private static object _value;
    // !Statics.

    // Privates.
    private string _text;
    private List<string> _tags;
    private List<Counter> _counters;
    private bool _wasUsed;
    /// <summary>
    /// IDs of following punchlines, kept unique by addChild and filled from children nodes and
    /// ReturnTo effects.
    /// </summary>
    private List<int> _children;
    private bool _isNeutral;
    private PlayerToAffect _playerToAffect;
    private PriorityLevel _priorityLevel;
    private string _speakTo;
    /// <summary>
    /// Tiles type handed to TextUpdater with the text; it stays "Test" when the XML has no
    /// tilesType node.
    /// </summary>
    private string _tilesType = "Test";

    /// <summary>
    /// _methods and _parameters are parallel lists in XML order: entry i is an effect method and
    /// its already converted arguments.
    /// </summary>
    private List<MethodInfo> _methods;
    private List<object[]> _parameters;

    // Methos to delay : effects that need to be played at the same time because of their different delay.
    private string[] _methodsToDelay;
    // !Privates.

    // Getters and setters.
    public string text
    {
        get { return _text; }
    }
    public List<string> tags
    {
        get { return _tags; }
    }
    public List<Counter> counters
    {
        get { return _counters; }
    }
    public bool wasUsed
    {
        get { return _wasUsed; }
        set
        {
            // Only true is ever stored, so once set the flag cannot be cleared through this
            // property; OnlyOneTime sets it this way.
            if (!value)
                return;
            _wasUsed = value;
        }
    }
    public List<int> children
    {
        get { return _children; }
    }
    public bool isNeutral
    {
        get { return _isNeutral; }
    }
    public PlayerToAffect playerToAffect
    {
        get { return _playerToAffect; }
    }
    public PriorityLevel priorityLevel
    {
        get { return _priorityLevel; }
    }
    public string speakTo
    {
        get { return _speakTo; }
    }
    // !Getters and setters.

    public Punchline(string text)
    {
        setText(text);
        createLists();

        // Effects named here are queued on Delayer by playEffects instead of running at once; the
        // XML constructor builds the same list, so the two must stay alike.
        _methodsToDelay = new string[]{
            "AddNeutralMessage",
            "LaunchKinematic",
            "FadeInOut",
            "SwipBackground",
            "SwipCharacter",
            "AddPicture",
            "LaunchSound"
        };
    }
    /// <summary>
    /// Reads each child element by name, in document order. Unknown names and "parameters" are
    /// ignored. bool, enum and int values go through Parse, so a malformed value throws instead of
    /// defaulting.
    /// </summary>
    public Punchline(XmlNode node)
    {
        createLists();
        // Methos to delay : effects that need to be played at the same time because of their different delay.
        _methodsToDelay = new string[]{
            "AddNeutralMessage",
            "LaunchKinematic",
            "FadeInOut",
            "SwipBackground",
            "SwipCharacter",
            "AddPicture",
            "LaunchSound"
        };
        foreach (XmlNode item in node)
        {
            switch (item.Name)
            {
                case "text":
                    _text = string.Empty;
                    // Picks the child whose position equals the current Language value, so with
                    // languageID 1 the second child is used; an empty entry or too few children
                    // leaves the text empty.
                    int languageID = (int)LanguageManager.instance.lang;
                    int currentIndex = 0;
                    foreach (XmlNode text in item)
                    {
                        if (currentIndex == languageID)
                        {
                            if (!string.IsNullOrEmpty(text.InnerText))
                                _text = text.InnerText;
                            break;
                        }
                        currentIndex++;
                    }
                    break;
                case "tags":
                    foreach (XmlNode tag in item)
                    {
                        addTag(tag.InnerText);
                    }
                    break;
                case "counters":
                    foreach (XmlNode counter in item)
                    {
                        addCounter(counter);
                    }
                    break;
                // Effects are checked and converted now, so the language choice and any random
                // rolls are fixed when the punchline is built.
                case "effects":
                    foreach (XmlNode effect in item)
                    {
                        addEffect(effect);
                    }
                    break;
                case "parameters":
                    break;
                case "isNeutral":
                    _isNeutral = bool.Parse(item.InnerText);
                    break;
                case "tilesType":
                    _tilesType = item.InnerText;
                    break;
                case "whichPlayer":
                    _playerToAffect = (PlayerToAffect)System.Enum.Parse(typeof(PlayerToAffect), item.InnerText);
                    break;
                case "children":
                    foreach (XmlNode child in item)
                    {
                        addChild(int.Parse(child.InnerText));
                    }
                    break;
                case "priorityLevel":
                    _priorityLevel = (PriorityLevel)System.Enum.Parse(typeof(PriorityLevel), item.InnerText);
                    break;
                case "speakTo":
                    _speakTo = item.InnerText;
                    break;
            }
        }
    }

    /// <summary>
    /// Only one message can wait at a time, and a second call before the next read replaces the
    /// first. It is delivered by read, not by readDuringRetrieving.
    /// </summary>
    public static void addMessageToNextPunchline(GameObject go, string message, object value = null)
    {
        _objectMessage = go;
        _message = message;
        _value = value;
    }

    /// <summary>
    /// Shared across all punchlines and set by AddNeutralMessage, SwipBackground, LaunchKinematic
    /// and AddPicture when they run; the public getDelayerMode checks it for SwipBackground.
    /// </summary>
    private static string _lastEffect = string.Empty;
    #region privates
    private void createLists()
    {
        _tags = new List<string>(3);
        _counters = new List<Counter>(1);
        _methods = new List<MethodInfo>(5);
        _parameters = new List<object[]>(5);
        _children = new List<int>();
    }
    private void setText(string punchline)
    {
        // Takes the part between the first and second '|', so "7|Hello|x" gives "Hello"; the input
        // needs at least one '|'.
        _text = Tools.returnStringWithLineBreaks(punchline.Split('|')[1], '■');
    }
    /// <summary>
    /// Converts one raw string to the target parameter's type. Only float (invariant culture, so
    /// "0.5" and not "0,5"), int, bool and string are supported. Any other type or a failed parse
    /// yields false and a null value.
    /// </summary>
    private bool isParameterValid(string parameterToTest, ParameterInfo info, out object parameter)
    {
        switch (info.ParameterType.ToString())
        {
            case "System.Single":
                float floatBuffer;
                if (!float.TryParse(parameterToTest, NumberStyles.Float, CultureInfo.InvariantCulture, out floatBuffer))
                {
                    parameter = null;
                    return false;
                }
                parameter = floatBuffer;
                break;
            case "System.Int32":
                int intBuffer;
                if (!int.TryParse(parameterToTest, out intBuffer))
                {
                    parameter = null;
                    return false;
                }
                parameter = intBuffer;
                break;
            case "System.Boolean":
                bool boolBuffer;
                if (!bool.TryParse(parameterToTest, out boolBuffer))
                {
                    parameter = null;
                    return false;
                }
                parameter = boolBuffer;
                break;
            case "System.String":
                parameter = Tools.returnStringWithLineBreaks(parameterToTest, '■');
                break;
            default:
                parameter = null;
                return false;
        }
        return true;
    }
    #endregion

    #region Tags
    public void addTag(string tag)
    {
        // Stored trimmed, matching the trimmed lookup in isTagged.
        _tags.Add(tag.Trim());
    }
    #endregion

    #region Counters
    public void addCounter(XmlNode counter)
    {
        Counter newCounter = new Counter();
        // A counter without a name is logged and skipped. The symbol and value children must also
        // be present, and value must parse as an int.
        if (counter["name"] == null)
        {
            Debug.LogError("Counter need to have a name. Punchline : " + text);
            return;
        }
        newCounter.name = counter["name"].InnerText;
        newCounter.symbol = counter["symbol"].InnerText;
        newCounter.value = int.Parse(counter["value"].InnerText);
        _counters.Add(newCounter);
    }
    #endregion

    #region Effects
    /// <summary>
    /// ONLY PROTOTYPE.
    /// </summary>
    public void addEffect(string effectLine)
    {
        // The format is Name~arg1~arg2, so "SetCounter~gold~5" yields the effect SetCounter with
        // the arguments gold and 5.
        string[] effectAndParams = effectLine.Split('~');
        string[] options = new string[effectAndParams.Length - 1];
        for (int i = 1; i < effectAndParams.Length; i++)
        {
            options[i - 1] = effectAndParams[i];
        }

        effectChecker(effectAndParams[0], options);
    }
    public void addEffect(XmlNode effect)
    {
        // The first child holds the effect name and the last child holds one node per argument, in
        // method order.
        string effectName = effect.FirstChild.InnerText.Trim();
        XmlNode parametersListNode = effect.LastChild;

        List<string> parameters = new List<string>();
        int languagesCount = System.Enum.GetNames(typeof(Language)).Length;
        int languageID = (int)LanguageManager.instance.lang;
        int index = 0;
        foreach (XmlNode parameterNode in parametersListNode)
        {
            switch (effectName)
            {
                case "AddNeutralMessage":
                    // The first languagesCount parameters are per-language texts: only the one at
                    // the current language index is kept, and later ones pass through. With 2
                    // languages and languageID 1, [t0, t1, tiles, player] becomes [t1, tiles,
                    // player], matching AddNeutralMessage's three arguments.
                    if (index < languagesCount)
                    {
                        if (index == languageID)
                            parameters.Add(parameterNode.InnerText);
                    }
                    else
                        parameters.Add(parameterNode.InnerText);
                    break;
                case "ReturnTo":
                    // ReturnTo's comma list, such as "4,9", is added to the children right here;
                    // empty nodes are skipped, and the effect itself is never stored.
                    if (string.IsNullOrEmpty(parameterNode.InnerText))
                        break;
                    string[] s = parameterNode.InnerText.Split(',');
                    for (int i = 0; i < s.Length; i++)
                    {
                        addChild(int.Parse(s[i]));
                    }
                    break;
                default:
                    parameters.Add(parameterNode.InnerText);
                    break;
            }
            index++;
        }

        // The last XML parameter is a placeholder, replaced by a Random.value roll between 0 and
        // 1. The roll is written in invariant culture so the float parse reads it back, and every
        // later run of this instance reuses it.
        if (effectName == "ActivateTagWithPercentage")
            parameters[parameters.Count - 1] = Random.value.ToString(CultureInfo.InvariantCulture);

        if (effectName == "ActivatePoolTags")
        {
            // Builds one random index per pool line, each in [0, pool size); for a three-tag pool
            // this might be "2,0,2". It replaces the last placeholder and drives the swaps in
            // ActivatePoolTags.
            string[] pool = parameters[0].Split('\n');
            string randoms = string.Empty;
            for (int i = 0; i < pool.Length; i++)
            {
                randoms += Random.Range(0, pool.Length);
                if (i < pool.Length - 1)
                    randoms += ',';
            }
            parameters[parameters.Count - 1] = randoms;
        }

        if (effectName != "ReturnTo")
            effectChecker(effectName, parameters.ToArray());
    }
    private void effectChecker(string effectName, string[] parametersString)
    {
        // Check if the effect exist
        MethodInfo method = typeof(Punchline).GetMethod(effectName.Trim());
        ParameterInfo[] parametersInfo = null;

        if (method != null)
            parametersInfo = method.GetParameters();
        if (method == null)
            return;

        object[] parameters = new object[parametersInfo.Length];
        // Try to convert each parameter int the correct type of the correct method
        bool parametersAreValid = true;
        // Every argument is converted even after a failure, and one bad argument drops the whole
        // effect. The string array needs at least as many entries as the method has parameters;
        // extra entries are ignored.
        for (int i = 0; i < parametersInfo.Length; i++)
        {
            if (!isParameterValid(parametersString[i].Trim(), parametersInfo[i], out parameters[i]))
                parametersAreValid = false;
        }
        if (!parametersAreValid)
            return;
        
        _methods.Add(method);
        _parameters.Add(parameters);
    }
    #endregion
    #region Children
    public void addChild(int id)
    {
        // Keeps child IDs unique, in first-insertion order.
        if (_children.Contains(id))
            return;
        _children.Add(id);
    }
    #endregion
    #region Neutral Techniques
    public void setNeutral(bool value)
    {
        _isNeutral = value;
    }
    #endregion
    #region Player
    public void setPlayerToAffect(PlayerToAffect whichPlayer)
    {
        _playerToAffect = whichPlayer;
    }
    #endregion
    #region Tiles
    public void setTilesType(string type)
    {
        _tilesType = type.Trim();
    }
    #endregion
    #region Others
    public bool isTagged(string tag)
    {
        for (int i = 0; i < tags.Count; i++)
        {
            // An exact, case-sensitive match after trimming the query.
            if (tags[i] == tag.Trim())
                return true;
        }
        return false;
    }
    public bool isEmpty()
    {
        // Only neutral punchlines can be empty, and whitespace-only text counts as empty.
        return isNeutral && string.IsNullOrEmpty(text.Trim());
    }
    public bool hasPriorityOver(Punchline other)
    {
        if (other == this)
            return false;

        // A strictly higher PriorityLevel wins; equal levels and the same instance never take
        // priority.
        return priorityLevel > other.priorityLevel;
    }
    public Delayer.Mode getDelayerMode(out float delay)
    {
        // The checks run in order and the first match wins. A non-neutral or empty punchline, an
        // empty TextUpdater or a missing last message gives Time with 0. A last SwipBackground
        // gives Time with delayBetweenActions. A last message that is neutral or a picture gives
        // Input. Anything else gives Time with delayBetweenActions.
        delay = 0;
        if (!isNeutral)
            return Delayer.Mode.Time;
        if (isEmpty())
            return Delayer.Mode.Time;

        if (TextUpdater.instance.isEmpty())
            return Delayer.Mode.Time;
        if (FlowMessage.lastMessage == null)
            return Delayer.Mode.Time;

        if (_lastEffect == "SwipBackground")
        {
            delay = ValuesManager.instance.settings.delayBetweenActions;
            return Delayer.Mode.Time;
        }

        if (FlowMessage.lastMessage.isNeutralMessage())
            return Delayer.Mode.Input;

        if (FlowMessage.lastMessage.isPicture())
            return Delayer.Mode.Input;

        delay = ValuesManager.instance.settings.delayBetweenActions;
        return Delayer.Mode.Time;
    }
    #endregion

    public string getTextFromNeutralMessage(int index)
    {
        // index is a position in the effect list and must point to an effect whose first argument
        // is the message text.
        return _parameters[index][0].ToString();
    }

    public void getSpriteFromAddPictureEffect(int index, out string sprite, out float ratio)
    {
        // index must point to an AddPicture effect; its second argument was already converted to
        // float, so the cast unboxes it.
        sprite = _parameters[index][0].ToString();
        ratio = (float)_parameters[index][1];
    }
    #region New methods for dialogue system V3
    public void read()
    {
        // Must come first, because AddNeutralMessage, AddPicture, ReturnTo and OnlyOneTime read
        // _currentPunchline while the effects run. The text is then posted before effects run, and
        // the pending message is sent last.
        _currentPunchline = this;

        if(!isNeutral)
            TagsDelayer.instance.update();
        
        createMessage();
        playEffects(ValuesManager.instance.settings.delayBetweenActions);
        sendMessage();
        
        // In multiplayer, a non-neutral punchline that the simulation says needs no switch keeps
        // the current player through DontSwitchPlayers.
        if (!GameManager.instance.solo && !isNeutral && !Simulation.instance.isSwitchPlayerRequired(this))
        {
            DontSwitchPlayers();
        }
    }
    /// <summary>
    /// Runs effects with a zero delay between them and never sends the pending message. Neutral
    /// punchlines leave the flag set and always switch players, while non-neutral ones switch only
    /// when the simulation requires it. Unlike read, it does not check solo mode.
    /// </summary>
    public void readDuringRetrieving()
    {
        if (!isNeutral)
            TagsDelayer.instance.update();

        _currentPunchline = this;
        // Active punchline's effect if the next punchline will be readen by another player
        _switchPlayersDuringRetrieving = true;
        createMessage();
        playEffects();
        if (!isNeutral && !Simulation.instance.isSwitchPlayerRequired(this))
            _switchPlayersDuringRetrieving = false;
        if(_switchPlayersDuringRetrieving)
            GameManager.instance.switchPlayers();
    }
    private void createMessage()
    {
        // Tags the text with this punchline's SearchEngine ID; neutral effects use that ID plus
        // "-" and their effect index.
        TextUpdater.instance.addNewMessage(text, _tilesType, true, isNeutral, SearchEngine.instance.getPunchlineID(this).ToString());
    }
    private void playEffects(float delayBetweenEffects = 0)
    {
        if (_methods == null)
            return;

        // Outside retrieving, effects listed in _methodsToDelay are queued and the rest run
        // immediately in list order. During retrieving every effect runs immediately, and
        // delayed-type effects that should not replay check retrieving themselves.
        if (!ValuesManager.instance.retrieving)
        {
            List<int> methodsToDelay = new List<int>(_methods.Count);

            for (int i = 0; i < _methods.Count; i++)
            {
                if (mustBeDelayed(_methods[i].Name))
                    methodsToDelay.Add(i);
                else
                    _methods[i].Invoke(null, _parameters[i]);
            }

            // Delay methods
            for (int i = methodsToDelay.Count - 1; i >= 0; i--)
            {
                int currentIndex = methodsToDelay[i];
                float newDelay;
                // i indexes methodsToDelay, not _methods. The queue is filled from the last
                // delayed effect to the first, each getting its mode from its relation to the
                // delayed effect before it.
                Delayer.Mode mode = getDelayerMode(i, ref methodsToDelay, delayBetweenEffects, out newDelay);

                Delayer.instance.addMethodToWaitList<Punchline>(null, _methods[currentIndex].Name, _parameters[currentIndex], mode, newDelay);
            }
        }
        else
        {
            // Retrieving
            for (int i = 0; i < _methods.Count; i++)
            {
                _methods[i].Invoke(null, _parameters[i]);
            }
        }
    }
    /// <summary>
    /// Runs only effects whose name contains "tag" or "counter" in any case, such as ActivateTags,
    /// BanTags or SetCounter; text, sound and visual effects are skipped.
    /// </summary>
    public void playOnlySearchEngineRelativeEffects()
    {
        if (_methods == null)
            return;

        string regex = "tag|counter";
        for (int i = 0; i < _methods.Count; i++)
        {
            if (!Regex.IsMatch(_methods[i].Name, regex, RegexOptions.IgnoreCase))
                continue;
            _methods[i].Invoke(null, _parameters[i]);
        }
    }
    private void sendMessage()
    {
        if (_objectMessage == null)
            return;

        _objectMessage.SendMessage(_message, _value);
        _objectMessage = null;
    }

    private bool mustBeDelayed(string methodName)
    {
        for (int i = 0; i < _methodsToDelay.Length; i++)
        {
            if (_methodsToDelay[i] == methodName)
                return true;
        }
        return false;
    }
    /// <summary>
    /// The rules are checked in order and the first match wins. Example in solo play with a last
    /// message present: for a non-neutral punchline with delayed effects [AddNeutralMessage,
    /// AddPicture], the message at position 0 has no earlier neutral, so it gets Time with
    /// classicDelay. The picture follows neither a SwipBackground nor an AddPicture and falls
    /// through to Input.
    /// </summary>
    private Delayer.Mode getDelayerMode(int currentIndex, ref List<int> methodsToDelay, float classicDelay, out float delay)
    {
        delay = 0;
        if (FlowMessage.lastMessage == null)
        {
            return Delayer.Mode.Time;
        }

        int methodsIndex = methodsToDelay[currentIndex];
        int previousIndex = currentIndex >= 1 ? methodsToDelay[currentIndex - 1] : -1;

        // In multiplayer, an effect aimed at the other player gets no wait.
        if(!GameManager.instance.solo && !isEffectApplyToThisPlayer(methodsIndex))
        {
            return Delayer.Mode.Time;
        }

        if (_methods[methodsIndex].Name == "LaunchSound")
        {
            return Delayer.Mode.Time;
        }

        if (_methods[methodsIndex].Name == "SwipCharacter")
        {
            return Delayer.Mode.Time;
        }

        if (_methods[methodsIndex].Name == "FadeInOut")
        {
            delay = classicDelay;
            return Delayer.Mode.Time;
        }

        // previousIndex is the previous delayed effect, so immediate effects between the two are
        // not considered here.
        if (previousIndex != -1 && _methods[previousIndex].Name == "SwipBackground")
        {
            delay = classicDelay;
            return Delayer.Mode.Time;
        }

        if (previousIndex != -1 && _methods[methodsIndex].Name == "AddPicture" && _methods[previousIndex].Name == "AddPicture")
        {
            delay = classicDelay;
            return Delayer.Mode.Time;
        }

        // A message or background change gets a timed delay only when no neutral text or picture
        // comes before it; otherwise it falls through to Input.
        if(_methods[methodsIndex].Name == "AddNeutralMessage" || _methods[methodsIndex].Name == "SwipBackground")
        {
            if (!isThereAnotherNeutralBeforeThisOne(methodsIndex))
            {
                delay = classicDelay;
                return Delayer.Mode.Time;
            }
        }

        return Delayer.Mode.Input;
    }

    private bool isThereAnotherNeutralBeforeThisOne(int index)
    {
        // A neutral punchline with text counts as an earlier neutral, and an empty neutral one
        // counts only when the last shown message is neutral. Otherwise the method scans earlier
        // effects of any kind backwards: a SwipBackground stops with false, and an
        // AddNeutralMessage or AddPicture gives true. Index 0 or out of range gives false.
        if(isNeutral && !isEmpty())
            return true;
        if (isNeutral && isEmpty() && FlowMessage.lastMessage.isNeutralMessage())
            return true;

        if (index <= 0 || index > _methods.Count - 1)
            return false;

        for (int i = index - 1; i >= 0; i--)
        {
            if (_methods[i].Name == "SwipBackground")
                return false;
            if (_methods[i].Name == "AddNeutralMessage" || _methods[i].Name == "AddPicture")
                return true;
        }
        return false;
    }

    private bool isEffectApplyToThisPlayer(int effectIndex)
    {
        // Scans every argument's string form for the Player01 or Player02 enum names. An effect
        // naming the player whose turn it isn't does not apply; anything else, including Both,
        // does.
        for (int i = 0; i < _parameters[effectIndex].Length; i++)
        {
            string playerInEffect = _parameters[effectIndex][i].ToString();
            if (playerInEffect == PlayerToAffect.Player01.ToString() && !GameManager.instance.isFirstPlayer())
                return false;
            if (playerInEffect == PlayerToAffect.Player02.ToString() && GameManager.instance.isFirstPlayer())
                return false;
        }
        return true;
    }

    public bool hasDontSwitchPlayersEffect()
    {
        // Matches by method name only, whatever the arguments.
        for (int i = 0; i < _methods.Count; i++)
        {
            if (_methods[i].Name == "DontSwitchPlayers")
                return true;
        }
        return false;
    }

    private bool allAreNeutral(ref Punchline[] punchlinesToTest)
    {
        for (int i = 0; i < punchlinesToTest.Length; i++)
        {
            if (!punchlinesToTest[i].isNeutral)
                return false;
        }
        return true;
    }
    #endregion



    #region Effects
    /* Add, remove, setActive, setInactive Counters-Tags */
    public static void ActivateTags(string tagsToActivate, string playerToAffect)
    {
        bool affect01, affect02;
        getPlayersToAffect(playerToAffect, out affect01, out affect02);

        // Tags are newline-separated and trimmed, and each is added to every selected player.
        string[] tags = tagsToActivate.Split('\n');
        for (int i = 0; i < tags.Length; i++)
        {
            if (affect01)
                GameManager.instance.player01.addTag(tags[i].Trim());
            if (affect02)
                GameManager.instance.player02.addTag(tags[i].Trim());
        }
    }
    public static void DeactivateTags(string tagsToDeactivate, string playerToAffect)
    {
        bool affect01, affect02;
        getPlayersToAffect(playerToAffect, out affect01, out affect02);

        string[] tags = tagsToDeactivate.Split('\n');
        for (int i = 0; i < tags.Length; i++)
        {
            if (affect01)
                GameManager.instance.player01.removeTag(tags[i].Trim());
            if (affect02)
                GameManager.instance.player02.removeTag(tags[i].Trim());
        }
    }
    public static void ActivateTagWithPercentage(string tagsToActivate, string tagsToDeactivate, float percent, string playerToAffect, float randomValue)
    {
        // percent uses the same 0-to-1 scale as the stored roll, so percent 0.3 applies with a
        // roll of 0.25 and returns with 0.4. Blank lines in either list are skipped.
        if (randomValue > percent)
            return;
        bool affect01, affect02;
        getPlayersToAffect(playerToAffect, out affect01, out affect02);

        string[] tagsActivate = tagsToActivate.Split('\n');
        string[] tagsDeactivate = tagsToDeactivate.Split('\n');
        
        for (int i = 0; i < tagsActivate.Length; i++)
        {
            if (string.IsNullOrEmpty(tagsActivate[i].Trim()))
                continue;
            if (affect01)
                GameManager.instance.player01.addTag(tagsActivate[i].Trim());
            if (affect02)
                GameManager.instance.player02.addTag(tagsActivate[i].Trim());
        }
        
        for (int i = 0; i < tagsDeactivate.Length; i++)
        {
            if (string.IsNullOrEmpty(tagsDeactivate[i].Trim()))
                continue;
            if (affect01)
                GameManager.instance.player01.removeTag(tagsDeactivate[i].Trim());
            if (affect02)
                GameManager.instance.player02.removeTag(tagsDeactivate[i].Trim());
        }
    }
    public static void ActivatePoolTags(string pool, int number, string playerToAffect, string randoms)
    {
        string[] poolOfTags = pool.Split('\n');
        string[] randomNumberString = randoms.Split(',');

        // A partial shuffle driven by the stored rolls. With pool a,b,c and randoms "2,0,2", the
        // swaps give c,b,a, then b,c,a, then b,c,a, and number 2 activates b and c. randoms needs
        // one entry per pool line, and number must not exceed the pool size.
        for (int i = 0; i < poolOfTags.Length; i++)
        {
            int rand = int.Parse(randomNumberString[i]);
            string buff = poolOfTags[i];
            poolOfTags[i] = poolOfTags[rand];
            poolOfTags[rand] = buff;
        }

        bool affect01, affect02;
        getPlayersToAffect(playerToAffect, out affect01, out affect02);

        for (int i = 0; i < number; i++)
        {
            if (affect01)
                GameManager.instance.player01.addTag(poolOfTags[i].Trim());
            if (affect02)
                GameManager.instance.player02.addTag(poolOfTags[i].Trim());
        }
    }
    public static void ActivateTagsWithDelay(string tagsToActivate, string tagsToDeactivate, int turns, string playerToAffect)
    {
        // Skipped while a simulation is on, so simulated turns schedule no delayed tags.
        if (Simulation.instance.on)
            return;

        TagsDelayer.instance.activateTagWithDelay(tagsToActivate, tagsToDeactivate, turns, playerToAffect);
    }
    
    public static void BanTags(string tagsToBan)
    {
        // Removes the tags from both players, then registers each one with SearchEngine as banned.
        DeactivateTags(tagsToBan, PlayerToAffect.Both.ToString());
        string[] tags = tagsToBan.Split('\n');
        for (int i = 0; i < tags.Length; i++)
        {
            SearchEngine.instance.addBanTag(tags[i].Trim());
        }
    }
    public static void SetCounter(string name, int valueToAdd)
    {
        CountersManager.instance.setCounter(name, valueToAdd);
    }
    /*=============================================*/

    /* Text effects */
    public static void AddNeutralMessage(string text, string tilesType, string playerToAffect)
    {
        // A message aimed at the other player is skipped entirely, including the _lastEffect
        // update.
        if (!AffectThisPlayer(playerToAffect))
            return;
        // The index is looked up by name and text, so two identical messages in one punchline
        // share the first one's index. Punchline 12 with this as its third effect gets the ID
        // "12-2".
        int effectIndex = returnTrueEffectIndex("AddNeutralMessage", text);
        string searchEngineIDNeutralEffect = SearchEngine.instance.getPunchlineID(_currentPunchline) + "-" + effectIndex;
        TextUpdater.instance.addNewMessage(text, tilesType.Trim(), false, true, searchEngineIDNeutralEffect);
        _lastEffect = "AddNeutralMessage";
    }
    public static void SwipBackground(string newBackground)
    {
        EventsManager.instance.changeBackground(newBackground);
        _lastEffect = "SwipBackground";
    }
    public static void SwipCharacter(string newCharacter)
    {
        EventsManager.instance.changeCharacter(newCharacter);
    }
    public static void LaunchKinematic(string kinematic, string playerToAffect)
    {
        // Kinematics are not replayed while retrieving.
        if (ValuesManager.instance.retrieving)
            return;
        if (!AffectThisPlayer(playerToAffect))
            return;
        EventsManager.instance.launchKinematic(kinematic);
        _lastEffect = "LaunchKinematic";
    }
    public static void FadeInOut(float duration, string color)
    {
        if (ValuesManager.instance.retrieving)
            return;
        // Pauses the Delayer and hands PlaneFader the Delayer's restart method as callback. The
        // first fade argument is 1/(duration/2), so duration 2 gives 1. color is "r,g,b,a" in
        // invariant culture, like "0,0,0,1".
        Delayer.instance.pause(true);
        string[] colorsString = color.Split(',');
        PlaneFader.instance.fadeInOut(1f / (duration * 0.5f), new Color(float.Parse(colorsString[0], CultureInfo.InvariantCulture), float.Parse(colorsString[1], CultureInfo.InvariantCulture), float.Parse(colorsString[2], CultureInfo.InvariantCulture), float.Parse(colorsString[3], CultureInfo.InvariantCulture)), Delayer.instance.restart, false);
    }
    public static void AddPicture(string pictureName, float ratio, string playerToAffect)
    {
        if (!AffectThisPlayer(playerToAffect))
            return;
        // Loads the sprite by name from the Pictures folder under Resources; its ID suffix comes
        // from returnTrueEffectIndex, as in AddNeutralMessage.
        Sprite image = Resources.Load<Sprite>("Pictures/" + pictureName);
        int effectIndex = returnTrueEffectIndex("AddPicture", pictureName);
        string searchEngineIDImageEffect = SearchEngine.instance.getPunchlineID(_currentPunchline) + "-" + effectIndex;
        TextUpdater.instance.addNewPicture(image, ratio, searchEngineIDImageEffect);
        _lastEffect = "AddPicture";
    }
    /*=============================================*/

    /* Sounds */
    public static void LaunchSound(string soundName, float volume, string playerToAffect)
    {
        // Sounds are not replayed while retrieving, and a sound aimed at the other player is
        // skipped.
        if (ValuesManager.instance.retrieving)
            return;
        if (!AffectThisPlayer(playerToAffect))
            return;
        SoundsManager.instance.playClip(soundName, volume, false, true);
    }
    /*=============================================*/

    /* Other */
    public static void TradCodedWord(string codedWord, int trad)
    {
        CodedWordsManager.instance.SetTrad(codedWord, trad);
    }
    public static void SetSentencesNumber(int value)
    {
        ValuesManager.instance.settings.sentencesNumber = value;
    }
    #region Checkpoints
    public static void Checkpoint(string checkpointName)
    {
        // In normal play the checkpoint is created at the end of the turn; while retrieving it is
        // only recorded as the last checkpoint.
        if (!ValuesManager.instance.retrieving)
            PlayerData.instance.createCheckpointAtTheEndOfTurn(checkpointName);
        else
            PlayerData.instance.setLastCheckpoint(checkpointName);
    }
    public static void LoadCheckpoint(string checkpointName)
    {
        PlayerData.instance.checkpointToLoad = checkpointName;
    }
    #endregion

    public static void ReturnTo(string children)
    {
        // Comma-separated IDs such as "4,9" are parsed with int.Parse and added to the current
        // punchline's children, with duplicates dropped.
        string[] ids = children.Split(',');
        for (int i = 0; i < ids.Length; i++)
        {
            _currentPunchline.addChild(int.Parse(ids[i]));
        }
    }
    /*=============================================*/

    /* Success */
    public static void CompleteAchievement(string name)
    {
        // Achievements are not granted again while retrieving.
        if (ValuesManager.instance.retrieving)
            return;
        SuccessManager.instance.completeSuccess(name);
    }
    /*=============================================*/

    /* End */
    public static void LaunchEnd()
    {
        EventsManager.instance.launchEnd();
    }
    /*=============================================*/

    #region Neutral Techniques
    public static void DontSwitchPlayers()
    {
        GameManager.instance.dontSwitchPlayersAtTheEndOfTheTurn();
    }

    public static void OnlyOneTime()
    {
        // The wasUsed setter ignores false, so this mark cannot be undone through it.
        _currentPunchline.wasUsed = true;
    }
    #endregion
    #region privates
    private static bool AffectThisPlayer(string playerToAffect)
    {
        // Player01 requires the first player's turn and Player02 the second's; any other string,
        // such as Both, passes.
        if (playerToAffect == PlayerToAffect.Player01.ToString())
            return GameManager.instance.isFirstPlayer();

        if (playerToAffect == PlayerToAffect.Player02.ToString())
            return !GameManager.instance.isFirstPlayer();

        return true;
    }
    private static void getPlayersToAffect(string playerToAffect, out bool affect01, out bool affect02)
    {
        // Unlike AffectThisPlayer, this ignores whose turn it is and picks which stored players to
        // change. Any string other than Player01, Player02 or Both selects neither.
        affect01 = affect02 = false;
        if (playerToAffect == PlayerToAffect.Player01.ToString())
            affect01 = true;
        else if (playerToAffect == PlayerToAffect.Player02.ToString())
            affect02 = true;
        else if (playerToAffect == PlayerToAffect.Both.ToString())
            affect01 = affect02 = true;
    }
    private static int returnTrueEffectIndex(string type, string firstParam)
    {
        // Returns the first effect with this name whose first argument's string form matches, or
        // -1 if none does.
        for (int i = 0; i < _currentPunchline._methods.Count; i++)
        {
            if (_currentPunchline._methods[i].Name != type)
                continue;

            if (firstParam == _currentPunchline._parameters[i][0].ToString())
                return i;
        }
        return -1;
    }
    #endregion
    #endregion
}
