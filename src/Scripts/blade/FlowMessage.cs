//Unity
using UnityEngine;
using UnityEngine.UI;

//System
using System;

/// <summary>
/// Sits on each message object. It holds the record fields Chunk saves, can rebuild its own content
/// in place, and reports height changes or moves through eventResizeOrMove.
/// </summary>
public class FlowMessage : MonoBehaviour
{
  private string _punchlineID;
  private string _tiles;
  private bool _isPunchline;
  private bool _isNeutral;
  private bool _isPicture;
  /// <summary>
  /// Left as Both unless set from a loaded record or from the turn when a text message is created.
  /// </summary>
  private PlayerToAffect _player = PlayerToAffect.Both;

  private RectTransform _rectTransform;
  private MessageCreator _creator;
  //////////////////////////////////////////////

  public static FlowMessage lastMessage;
  //////////////////////////////////////////////

  public event System.Action<float> eventResizeOrMove;
  //////////////////////////////////////////////

  public string punchlineID
  {
    get { return _punchlineID; }
  }

  public string tiles
  {
    get { return _tiles; }
  }

  public PlayerToAffect player
  {
    get { return _player; }
  }
  //////////////////////////////////////////////

  void Awake()
  {
    _rectTransform = GetComponent<RectTransform>();
  }

  /// <summary>
  /// Clears leftover images and every event subscriber, so a reused object does not keep the
  /// previous resize chain.
  /// </summary>
  void onPoolEnable()
  {
    destroyAllImages();
    eventResizeOrMove = null;
  }
  //////////////////////////////////////////////

  public void destroyAllImages()
  {
    // Child objects that carry an Image are destroyed whole, while on the root only the Image
    // component goes. DestroyImmediate removes them at once rather than at frame end.
    Image[] images = GetComponentsInChildren<Image>();
    for(int i = 0; i < images.Length; i++)
    {
      if(images[i].gameObject != gameObject)
      {
        DestroyImmediate(images[i].gameObject);
      }
      else
      {
        DestroyImmediate(images[i]);
      }
    }
  }

  /// <summary>
  /// Restores exactly what returnData writes, including the saved player.
  /// </summary>
  public void setupData(XMLMessage message, MessageCreator creator)
  {
    _punchlineID = message.punchlineID;
    _tiles = message.tiles;
    _isNeutral = message.isNeutral;
    _isPicture = message.isPicture;
    _isPunchline = message.isPunchline;
    _player = message.player;
    _creator = creator;
  }

  public void setupData(string id, string tilesType, bool isPunchline, bool isNeutral, bool isPicture, MessageCreator creator)
  {
    _punchlineID = id;
    _tiles = tilesType;
    _isPunchline = isPunchline;
    _isNeutral = isNeutral;
    _isPicture = isPicture;
    _creator = creator;

    // A text message takes its player from whose turn it is at creation.
    if(!_isNeutral && !_isPicture)
    {
      _player = GameManager.instance.isFirstPlayerTurn() ? PlayerToAffect.Player01 : PlayerToAffect.Player02;
    }
  }

  public void returnData(ref XMLMessage message)
  {
    message.punchlineID = _punchlineID;
    message.tiles = _tiles;
    message.isNeutral = _isNeutral;
    message.isPicture = _isPicture;
    message.isPunchline = _isPunchline;
    message.player = _player;
  }

  public bool isPunchline()
  {
    return _isPunchline;
  }

  public bool isNeutralMessage()
  {
    return _isNeutral;
  }

  public bool isPlayer01Message()
  {
    return _player == PlayerToAffect.Player01;
  }

  public bool isPlayer02Message()
  {
    return _player == PlayerToAffect.Player02;
  }

  public bool isPicture()
  {
    return _isPicture;
  }
  //////////////////////////////////////////////

  public void testResize()
  {
    // Rebuilds only when the shown text no longer matches the punchline's current text.
    string tText = GetComponentInChildren<Text>().text;
    string testText = returnPunchlineText(punchlineID);

    if(tText == testText)
    {
      return;
    }

    // Keeps the old height and position, rebuilds content on this same object, then reattaches at
    // the old place. Example: growing from 60 to 80 sends 20 down the chain.
    float tempSize = _rectTransform.rect.size.y;
    destroyAllImages();

    Vector2 sizeDelta;
    TextUpdater.AnchorType anchorType;

    Vector3 anchoredPosition = _rectTransform.anchoredPosition3D;
    RectTransform chunk = (RectTransform)_rectTransform.parent;

    _rectTransform.SetParent(null);
    _rectTransform = _creator.createMessageOfType(gameObject, name, tiles, testText, out sizeDelta, out anchorType);
    _rectTransform.SetParent(chunk);
    _rectTransform.anchoredPosition3D = anchoredPosition;
    _rectTransform.localScale = Vector3.one;

    float delta = Mathf.Abs(_rectTransform.rect.size.y) - Mathf.Abs(tempSize);

    if(eventResizeOrMove != null)
    {
      eventResizeOrMove(delta);
    }
  }

  public void replace(float deltaPos)
  {
    // Moves down by deltaPos, truncated to whole units, and forwards the same delta to the next
    // message or to the chunk.
    float newPos = (int)(_rectTransform.anchoredPosition.y - deltaPos);
    _rectTransform.anchoredPosition = new Vector2(_rectTransform.anchoredPosition.x, newPos);

    if(eventResizeOrMove != null)
    {
      eventResizeOrMove(deltaPos);
    }
  }


  
  /// <summary>
  /// Same id format as Chunk.returnPunchlineText: "n" or "n-m".
  /// </summary>
  string returnPunchlineText(string id)
  {
    string[] s = id.Split('-');
    int i = int.Parse(s[0]);

    if(s.Length == 1)
    {
      return SearchEngine.instance.punchlines[i].text;
    }

    int j = int.Parse(s[1]);
    return SearchEngine.instance.punchlines[i].getTextFromNeutralMessage(j);
  }

  /// <summary>
  /// Same rebuild as testResize, but uses the given text and skips the equality check.
  /// </summary>
  public void debugResize(string testText)
  {
    float tempSize = _rectTransform.rect.size.y;
    destroyAllImages();

    Vector2 sizeDelta;
    TextUpdater.AnchorType anchorType;

    Vector3 anchoredPosition = _rectTransform.anchoredPosition3D;
    RectTransform chunk = (RectTransform)_rectTransform.parent;

    _rectTransform.SetParent(null);
    _rectTransform = _creator.createMessageOfType(gameObject, name, tiles, testText, out sizeDelta, out anchorType);
    _rectTransform.SetParent(chunk);
    _rectTransform.anchoredPosition3D = anchoredPosition;
    _rectTransform.localScale = Vector3.one;

    float delta = Mathf.Abs(_rectTransform.rect.size.y) - Mathf.Abs(tempSize);

    if(eventResizeOrMove != null)
    {
      eventResizeOrMove(delta);
    }
  }



  public void onCodedWordsUpdate(string word)
  {
  }
  //////////////////////////////////////////////
}
