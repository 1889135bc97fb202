//Unity
using UnityEngine;
using UnityEngine.UI;

//System
using System.Collections;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A UnityEvent that carries a RectTransform, declared as a concrete subclass so Unity can
/// serialize it and show it in the inspector. Chunk raises it with each newly created message.
/// </summary>
[System.Serializable]
public class UnityEventRectTransform : UnityEngine.Events.UnityEvent<RectTransform>
{
}

/// <summary>
/// Root object written to and read back from a chunk's save file. It holds one record per message,
/// and regenerate lays the records out in array order.
/// </summary>
[System.Serializable]
public class MessageXMLSerializer
{
  public XMLMessage[] messages;
}

/// <summary>
/// Per-message record that holds no text. On regeneration, punchlineID is resolved back into either
/// text or a picture.
/// </summary>
[System.Serializable]
public class XMLMessage
{
  public string punchlineID;
  public string tiles;
  public bool isPunchline;
  public bool isNeutral;
  public bool isPicture;
  public PlayerToAffect player;
}

/// <summary>
/// Stacks message RectTransforms from the top of a block inside a scroll view and keeps their
/// records in a per-chunk binary file. It destroys its children when scrolled out of view and
/// rebuilds them from that file when scrolled back.
/// </summary>
public class Chunk : MonoBehaviour
{
  public Material shaderToUse;

  [Header("Animations")]
  public UnityEventRectTransform onMessageCreation;

  /// <summary>
  /// Raised with the change in this chunk's height or position, so that listeners can shift by the
  /// same amount.
  /// </summary>
  public event System.Action<float> eventResizeOrMove;
  //////////////////////////////////////////////

  private int _messages = 0;
  /// <summary>
  /// Running vertical extent of the content. Each message adds its gap above, its own height and
  /// its gap below, and the current value becomes the top of the next message.
  /// </summary>
  private float _ySize = 0;

  private RectTransform _rT;
  private RectTransform _parent;
  private RectTransform _container;
  private RectTransform _scrollRect;

  private MessageCreator _creator;

  /// <summary>
  /// Newest message wired by setupEvents. Only this message forwards its resize events to the
  /// chunk; each earlier message forwards to its successor's replace.
  /// </summary>
  private FlowMessage _lastMessage;

  /// <summary>
  /// Filled by RegexManager while a message's text is treated. specialFeaturesTreatment copies
  /// these features and applies them one frame later.
  /// </summary>
  private List<SpecialMessageFeature> _featuresToAdd;
  //////////////////////////////////////////////

  private bool _visible = true;
  /// <summary>
  /// Empty until setup runs, so OnDisable and OnDestroy skip deletion for a chunk that was never
  /// set up. After setup it is a unique .dat path under persistentDataPath/tmp.
  /// </summary>
  private string _dataPath = string.Empty;
  //////////////////////////////////////////////

  private List<XMLMessage> _retrievingMessages;
  //////////////////////////////////////////////

  public RectTransform rectTransform
  {
    get { return _rT; }
  }
  //////////////////////////////////////////////

  /// <summary>
  /// MonoBehaviour.Awake
  /// </summary>
  void Awake ()
  {
    _rT = GetComponent<RectTransform>();
    _featuresToAdd = new List<SpecialMessageFeature>(5);
  }

  /// <summary>
  /// Setups the root.
  /// </summary>
  /// <param name='width'>Width.</param>
  /// <param name='scrollRectContent'>Scroll rect content.</param>
  public void setup(float width, RectTransform scrollRectContent)
  {
    // Must run before any add call. It places the chunk at its parent's origin with the given
    // width, and resolves the creator, parent, container and scroll rect that later calls and
    // Update rely on.
    rectTransform.anchoredPosition3D = Vector3.zero;
    rectTransform.localScale = Vector3.one;

    _rT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _ySize);
    _rT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);

    _creator = FindObjectOfType<MessageCreator>();
    _parent = _rT.parent.GetComponent<RectTransform>();
    _container = scrollRectContent;
    // Requires a ScrollRect on an ancestor. Its RectTransform is the viewport box that Update
    // compares against.
    _scrollRect = GetComponentInParent<ScrollRect>().GetComponent<RectTransform>();
    _dataPath = Application.persistentDataPath + "/tmp";

    if(!Directory.Exists(_dataPath))
    {
      Directory.CreateDirectory(_dataPath);
    }

    // A fresh GUID per chunk gives each chunk its own file, such as tmp/<guid>.dat.
    _dataPath += ("/" + System.Guid.NewGuid() + ".dat");
  }

  /// <summary>
  /// MonoBehaviour.OnDisable
  /// </summary>
  void OnDisable()
  {
    // The file is removed whenever the chunk is disabled, as well as when it is destroyed.
    if(!string.IsNullOrEmpty(_dataPath))
    {
      File.Delete(_dataPath);
    }
  }

  void OnDestroy()
  {
    if(!string.IsNullOrEmpty(_dataPath))
    {
      File.Delete(_dataPath);
    }
  }
  //////////////////////////////////////////////

  /// <summary>
  /// Adds the message.
  /// </summary>
  /// <param name='text'>Text.</param>
  /// <param name='tilesType'>Tiles type.</param>
  /// <param name='isPunchline'>If set to <c>true</c> is punchline.</param>
  /// <param name='punchlineID'>Punchline I.</param>
  public void addMessage(string text, string tilesType, bool isPunchline, bool isNeutral, string punchlineID, out int deltaSize)
  {
    // Live mode builds and lays out the message now. While retrieving, only the size is computed
    // and a record is queued, and the chunk is marked hidden so that display() later rebuilds it
    // from the file.
    if(!ValuesManager.instance.retrieving)
    {
      text = RegexManager.instance.regularExpressionTreatment(text, ref _featuresToAdd);

      Vector2 sizeDelta;
      TextUpdater.AnchorType anchorType;
      RectTransform rT = _creator.createMessageOfType(null, ("message_" + _messages), tilesType, text, out sizeDelta, out anchorType);
      // When the creator returns no message, deltaSize stays 0 and the message is not counted.
      deltaSize = 0;

      if(rT == null)
      {
        return;
      }

      FlowMessage fM = rT.GetComponent<FlowMessage>();
      fM.setupData(punchlineID, tilesType, isPunchline, isNeutral, false, _creator);
      FlowMessage.lastMessage = fM;

      // sizeDelta.x is the gap above the message and sizeDelta.y the gap below it. Example: _ySize
      // 100 and x 10 put the message's top at 110; a height of 40 and y 5 then leave _ySize at 155
      // after updateAfterNewMessage.
      _ySize += (int)sizeDelta.x;

      // The height before and after gives deltaSize, which is how much the chunk grew.
      int aux = (int)_rT.rect.height;
      setMessage(rT, _ySize, anchorType);
      updateAfterNewMessage(rT, sizeDelta.y);

      deltaSize = (int)_rT.rect.height - aux;
    }
    else
    {
      _visible = false;

      MessageInfo info = _creator.getInfo(tilesType, text);
      _ySize += (int)info.delta.x;

      int aux = (int)_rT.rect.height;

      // Same arithmetic as the live path, but the creator's computed ySize stands in for a real
      // RectTransform height, so the chunk reaches its size without creating objects.
      _ySize += (info.ySize + info.delta.y);
      _rT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _ySize);
      deltaSize = (int)_rT.rect.height - aux;

      XMLMessage xMessage = new XMLMessage();
      xMessage.punchlineID = punchlineID;
      xMessage.tiles = tilesType;
      xMessage.isNeutral = isNeutral;
      xMessage.isPunchline = isPunchline;
      xMessage.isPicture = false;
      // Each record queued here is stored as a non-picture for both players.
      xMessage.player = PlayerToAffect.Both;

      if(_retrievingMessages == null)
      {
        _retrievingMessages = new List<XMLMessage>(ValuesManager.instance.settings.messagesPerChunk);
      }

      _retrievingMessages.Add(xMessage);

      _messages++;
      // The file is written once the chunk holds messagesPerChunk messages or on the last received
      // punchline. Until then the records exist only in _retrievingMessages.
      if( (_messages == ValuesManager.instance.settings.messagesPerChunk) || GameManager.instance.isLastReceivedPunchline() )
      {
        saveData();
      }
    }
  }

  /// <summary>
  /// Width is ratio (clamped to 0..1) times the chunk width, and the gap below is
  /// distanceBetweenPictures. The picture's top is placed at the current _ySize with no extra gap
  /// above.
  /// </summary>
  public void addPicture(Sprite picture, float ratio, string punchlineID, out int deltaSize)
  {
    ratio = Mathf.Clamp01(ratio);
    GameObject go = ObjectsPooler.instance.instantiate("message_template");
    go.name = "message_" + _messages;
    RectTransform rT = go.GetComponent<RectTransform>();

    setupPicture(rT, picture);

    FlowMessage fM = rT.GetComponent<FlowMessage>();
    // Empty tiles and no creator; the picture flag makes regenerate treat punchlineID as a picture
    // id.
    fM.setupData(punchlineID, string.Empty, false, false, true, null);
    FlowMessage.lastMessage = fM;

    int aux = (int)_rT.rect.height;
    setMessage(rT, _ySize, TextUpdater.AnchorType.Center, ratio, true);
    updateAfterNewMessage(rT, ValuesManager.instance.settings.distanceBetweenPictures);

    deltaSize = (int)_rT.rect.height - aux;
  }
  //////////////////////////////////////////////

  /// <summary>
  /// Regenerate entire data from the saved file.
  /// </summary>
  private void regenerate()
  {
    // Rebuilds children from the saved records, laying them out from y 0 and recounting _messages.
    // If nothing is loaded, the chunk is left with no children.
    MessageXMLSerializer result;
    DataManager.LoadBinaryData<MessageXMLSerializer>(_dataPath, out result);

    if(result == null)
    {
      return;
    }

    float ySize = 0;
    _messages = 0;
    _lastMessage = null;

    GameObject temp;
    RectTransform rT;
    FlowMessage fM;

    for(int i = 0; i < result.messages.Length; i++)
    {
      temp = ObjectsPooler.instance.instantiate("message_template");
      rT = temp.GetComponent<RectTransform>();
      fM = rT.GetComponent<FlowMessage>();
      fM.setupData(result.messages[i], _creator);

      // Punchline and neutral records are rebuilt as text on the pooled object. Every other record
      // is treated as a picture.
      if(result.messages[i].isPunchline || result.messages[i].isNeutral)
      {
        string text = returnPunchlineText(result.messages[i].punchlineID);
        text = RegexManager.instance.regularExpressionTreatment(text, ref _featuresToAdd);

        Vector2 sizeDelta;
        TextUpdater.AnchorType anchorType;
        // The pooled object is passed in to be filled, whereas addMessage passes null.
        rT = _creator.createMessageOfType(temp, ("message_" + _messages), result.messages[i].tiles, text, out sizeDelta, out anchorType);

        ySize += (int)sizeDelta.x;
        setMessage(rT, (int)ySize, anchorType);
        // Mirrors addMessage plus updateAfterNewMessage: gap above, then height plus gap below.
        ySize += rT.rect.height + sizeDelta.y;
      }
      else
      {
        string picName = string.Empty;
        float ratio = 0;
        // A picture id has two dash-separated numbers. For example, "12-3" asks punchline 12 for
        // add-picture effect 3, which yields a sprite name (loaded from Resources/Pictures) and a
        // width ratio.
        string[] info = fM.punchlineID.Split('-');
        SearchEngine.instance.punchlines[int.Parse(info[0])].getSpriteFromAddPictureEffect(int.Parse(info[1]), out picName, out ratio);
        Sprite pic = Resources.Load<Sprite>("Pictures/" + picName);

        rT.name = "message_" + _messages;

        setupPicture(rT, pic);
        setMessage(rT, (int)ySize, TextUpdater.AnchorType.Center, ratio, true);
        ySize += rT.rect.height + ValuesManager.instance.settings.distanceBetweenPictures;
      }

      // Rewires the resize chain in rebuild order. No save is made, since the file already holds
      // these records.
      setupEvents(fM);
      _messages++;
    }

    // Resizes, and notifies listeners, only when the rebuilt height differs from the height
    // tracked while hidden.
    if(ySize != _ySize)
    {
      resizeChunk(ySize);
    }

    _ySize = ySize;
  }

  private void setupPicture(RectTransform rT, Sprite picture)
  {
    // Adds an Image to the message root; FlowMessage.destroyAllImages removes it again.
    Image i = rT.gameObject.AddComponent<Image>();
    i.sprite = picture;
    i.color = Color.white;
    i.preserveAspect = true;
    i.type = Image.Type.Simple;
    i.raycastTarget = false;

    // Clears the template's text so only the picture shows. This requires a Text child.
    i.GetComponentInChildren<Text>().text = string.Empty;
  }

  /// <summary>
  /// Saves entire data to a file.
  /// </summary>
  private void saveData()
  {
    MessageXMLSerializer xMessage = new MessageXMLSerializer();

    // Live mode takes records from every FlowMessage child, in hierarchy order. Retrieving mode
    // takes them from the queue.
    if(!ValuesManager.instance.retrieving)
    {
      FlowMessage[] fMs = GetComponentsInChildren<FlowMessage>();

      xMessage.messages = new XMLMessage[fMs.Length];
      for(int i = 0; i < fMs.Length; i++)
      {
        xMessage.messages[i] = new XMLMessage();
        fMs[i].returnData(ref xMessage.messages[i]);
      }
    }
    else
    {
      xMessage.messages = _retrievingMessages.ToArray();
    }

    // Each save overwrites the whole file.
    DataManager.SaveBinaryData<MessageXMLSerializer>(_dataPath, xMessage);
  }

  /// <summary>
  /// Sets the message.
  /// </summary>
  /// <param name='rT'>RectTransform.</param>
  private void setMessage(RectTransform rT, float yPos, TextUpdater.AnchorType anchor, float ratio = 0, bool isPicture = false)
  {
    rT.SetParent(_rT);
    rT.localPosition = Vector3.zero;
    rT.localScale = Vector3.one;

    Vector2 anc;
    // Left anchors at the top-left corner (0,1), Right at the top-right (1,1), and Center or
    // anything else at the top-middle (0.5,1). Anchors and pivot share this point, so yPos is the
    // distance from the chunk's top to the message's top.
    switch(anchor)
    {
      case TextUpdater.AnchorType.Left: anc = Vector2.up; break;
      case TextUpdater.AnchorType.Right: anc = Vector2.one; break;
      case TextUpdater.AnchorType.Center: default: anc = new Vector2(0.5f, 1); break;
    }

    //image need to be resized before changing their anchors (change their final size).
    if(isPicture)
    {
      resize(rT, rT.GetComponent<Image>(), ratio, 0);
    }

    rT.anchorMin = anc;
    rT.anchorMax = anc;
    rT.pivot = anc;
    rT.anchoredPosition = Vector2.down * yPos;

    // shaderToUse is reassigned to every Image and Text under the chunk, not only to the new
    // message.
    Image[] images = GetComponentsInChildren<Image>();
    for(int i = 0; i < images.Length; i++)
    {
      images[i].material = shaderToUse;
    }

    Text[] texts = GetComponentsInChildren<Text>();
    for(int i = 0; i < texts.Length; i++)
    {
      texts[i].material = shaderToUse;
    }

    if(isPicture)
    {
      return;
    }

    StartCoroutine(specialFeaturesTreatment(rT));
  }

  private IEnumerator specialFeaturesTreatment(RectTransform rT)
  {
    // The features are copied now because _featuresToAdd can be refilled by the next message
    // before the coroutine resumes a frame later.
    SpecialMessageFeature[] list = new SpecialMessageFeature[_featuresToAdd.Count];
    _featuresToAdd.CopyTo(list);

    yield return null;

    for(int i = 0; i < list.Length; i++)
    {
      list[i].apply(rT);
    }
  }

  /// <summary>
  /// Updates the grid after new message.
  /// </summary>
  private void updateAfterNewMessage(RectTransform rT, float deltaValue)
  {
    // The new chunk height is what addMessage reports as deltaSize. In live mode, every added
    // message rewrites the save file.
    _ySize += (rT.rect.height + deltaValue);

    _rT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, _ySize);

    if(onMessageCreation != null)
    {
      onMessageCreation.Invoke(rT);
    }

    setupEvents(rT.GetComponent<FlowMessage>());
    _messages++;

    saveData();
  }

  private void setupEvents(FlowMessage message)
  {
    // Builds a chain: the newest message feeds resizeChunkWithDelta, and each older message calls
    // the next one's replace. Example: if message 2 of 3 grows by 20, message 3 moves down 20,
    // then the chunk grows by 20 and raises eventResizeOrMove(20).
    if(_lastMessage != null)
    {
      _lastMessage.eventResizeOrMove -= resizeChunkWithDelta;
      _lastMessage.eventResizeOrMove += message.replace;
    }

    message.eventResizeOrMove += resizeChunkWithDelta;
    _lastMessage = message;
  }

  private void resize(RectTransform rT, Text t, float ratio, float offset)
  {
    // Width is a fraction of the chunk width; height is the text's preferred height plus the
    // offset.
    rT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (_rT.rect.width * ratio));
    rT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, (t.preferredHeight + offset));
  }

  private void resize(RectTransform rT, Image i, float ratio, float offset)
  {
    // Height follows the sprite's aspect. Example: a 400-wide chunk at ratio 0.5 with a 100x50
    // sprite gives a 200x100 rect, plus the offset.
    float p = (i.sprite.rect.height / i.sprite.rect.width);

    rT.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (_rT.rect.width * ratio));
    rT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, ((rT.rect.width * p) + offset));
  }
  //////////////////////////////////////////////

  /// <summary>
  /// Messageses the number.
  /// </summary>
  /// <returns>The number.</returns>
  public int messagesNumber()
  {
    return _messages;
  }

  /// <summary>
  /// Display this instance.
  /// </summary>
  public void display()
  {
    // Rebuilds only when hidden, so repeated calls from Update do nothing.
    if(isVisible())
    {
      return;
    }

    regenerate();
    _visible = true;
  }

  /// <summary>
  /// Hide this instance.
  /// </summary>
  public void hide()
  {
    if(!isVisible())
    {
      return;
    }

    // Children go back to ObjectsPooler; their records stay in the save file for display.
    FlowMessage[] fMs = GetComponentsInChildren<FlowMessage>();
    for(int i = 0; i < fMs.Length; i++)
    {
      ObjectsPooler.instance.destroy(fMs[i].gameObject);
    }

    _visible = false;
  }

  /// <summary>
  /// Determines whether this instance is visible.
  /// </summary>
  /// <returns><c>true</c> if this instance is visible; otherwise, <c>false</c>.</returns>
  public bool isVisible()
  {
    return _visible;
  }
  //////////////////////////////////////////////

  public void Update()
  {
    // While retrieving, visibility is never switched, so chunks queued in that mode stay hidden.
    if(ValuesManager.instance.retrieving)
    {
      return;
    }

    // Container, parent and chunk offsets are summed to get the chunk's top and bottom in the same
    // space as the viewport. The viewport spans from its anchoredPosition.y down by its height.
    float bottom = _container.anchoredPosition.y + _parent.anchoredPosition.y + (_rT.anchoredPosition.y - _rT.rect.size.y);
    float top = _container.anchoredPosition.y + _parent.anchoredPosition.y + _rT.anchoredPosition.y;

    // A chunk is hidden once it lies more than 30 units beyond either edge of the viewport. The
    // display test runs only when that test fails.
    if( bottom > (_scrollRect.anchoredPosition.y  + 30) || top < (_scrollRect.anchoredPosition.y - _scrollRect.rect.size.y - 30) )
    {
      hide();
    }
    else if( bottom < (_scrollRect.anchoredPosition.y + 15) || top > (_scrollRect.anchoredPosition.y - _scrollRect.rect.size.y - 15) )
    {
      display();
    }
  }

  /// <summary>
  /// Sets an absolute height and passes on the difference; for example, going from 300 to 340 sends
  /// 40.
  /// </summary>
  public void resizeChunk(float newSize)
  {
    _ySize = newSize;

    float tempSize = _rT.rect.size.y;
    _rT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, newSize);

    float delta = Mathf.Abs(_rT.rect.size.y) - Mathf.Abs(tempSize);

    if(eventResizeOrMove != null)
    {
      eventResizeOrMove(delta);
    }
  }

  /// <summary>
  /// Grows by delta from the current rect height and forwards the same delta.
  /// </summary>
  public void resizeChunkWithDelta(float delta)
  {
    float tempSize = _rT.rect.size.y + delta;
    _ySize = tempSize;

    _rT.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, tempSize);

    if(eventResizeOrMove != null)
    {
      eventResizeOrMove(delta);
    }
  }

  /// <summary>
  /// Moves the chunk down by deltaPos and forwards the value, so listeners can shift with it.
  /// </summary>
  public void replaceChunk(float deltaPos)
  {
    _rT.anchoredPosition = new Vector2(_rT.anchoredPosition.x, _rT.anchoredPosition.y - deltaPos);

    if(eventResizeOrMove != null)
    {
      eventResizeOrMove(deltaPos);
    }
  }
  //////////////////////////////////////////////

  string returnPunchlineText(string id)
  {
    // An id is either "n" or "n-m". For example, "7" gives punchline 7's text and "7-2" its
    // neutral message 2; int.Parse throws on a non-numeric part.
    string[] s = id.Split('-');
    int i = int.Parse(s[0]);

    if(s.Length == 1)
    {
      return SearchEngine.instance.punchlines[i].text;
    }

    int j = int.Parse(s[1]);
    return SearchEngine.instance.punchlines[i].getTextFromNeutralMessage(j);
  }
  //////////////////////////////////////////////
}
