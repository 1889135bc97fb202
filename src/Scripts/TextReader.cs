/*
 * Loads the punchline data for the configured game file from Resources and hands the result to
 * SearchEngine. readGameData parses an XML asset into one Punchline per child node, in document
 * order, so each node's position becomes its ID. Two older readers, marked obsolete, built the
 * same array from a plain-text line file and then patched children, tags, effects and flags in
 * from a separate info file.
 */
using System.Collections.Generic;
using System.Xml;
using UnityEngine;

public class TextReader : MonoBehaviour
{
    // ============================================ SINGLETON
    static TextReader _instance;
    /// <summary>
    /// Returns the scene instance, or creates a [READER] GameObject for it when none exists.
    /// </summary>
    public static TextReader instance
    {
        get
        {
            if ( _instance == null )
            {
                _instance = FindObjectOfType<TextReader>();

                if ( _instance == null )
                {
                    _instance = new GameObject( "[READER]" ).AddComponent<TextReader>();
                }
            }

            return _instance;
        }
    }





    // ============================================ VARIABLES
    // file to read
    [HideInInspector]
    public string path = string.Empty;
    [HideInInspector]
    public string infoPath = string.Empty;
    /// <summary>
    /// When set, the data is loaded in Start without an explicit setUp call.
    /// </summary>
    public bool launchAtStart;





    // ============================================ MONOBEHAVIOUR
    void Awake()
    {
        // Only the first instance is kept; a duplicate removes just this component.
        if ( _instance == null )
        {
            _instance = this;
        }
        else
        {
            DestroyImmediate( this );
            return;
        }
    }

    void Start()
    {
        if ( launchAtStart ) readGameData();
    }

    public void setUp()
    {
        // Loading is skipped when path is null.
        if ( path == null ) return;

        readGameData();
    }
	




    // ============================================ PRIVATE
	private void readGameData()
	{
		// The asset path is built from settings.fileToLoad; e.g. a value F loads
		// Lines/F/game-data_F.
		TextAsset asset = Resources.Load( "Lines/" + ValuesManager.instance.settings.fileToLoad + "/game-data_" + ValuesManager.instance.settings.fileToLoad ) as TextAsset;
		
		XmlDocument document = new XmlDocument();
		// With no resolver, the parser does not fetch external entities or DTDs referenced by the
		// XML.
		document.XmlResolver = null;
		document.LoadXml( asset.text );

		XmlNode node = document.DocumentElement.SelectSingleNode( "/XMLPunchlinesContainer/objects" );
		List<Punchline> punchlines = new List<Punchline>();

		// Each child of the objects node becomes one Punchline; its list position is the ID that
		// children indexes in SearchEngine refer to.
		foreach( XmlNode subNodes in node )
		{
			punchlines.Add( new Punchline( subNodes ) );
		}

		// Replaces any previously loaded array.
		SearchEngine.instance.punchlines = punchlines.ToArray();
	}

    [System.Obsolete]
    private void readPunchlinesText()
    {
        TextAsset asset = Resources.Load( "Lines/" + ValuesManager.instance.settings.fileToLoad + "/punchlines_game-data_" + ValuesManager.instance.settings.fileToLoad + "_" + LanguageManager.instance.lang ) as TextAsset;
        string[] text = asset.text.Split( '\n' );

        List<Punchline> punchlines = new List<Punchline>();
        for ( int i = 0; i < text.Length; i++ )
        {
            if ( text[i].Trim().Length == 0 ) continue;

            // Blank lines are skipped, so a punchline's ID is its position among non-blank lines
            // only.
            punchlines.Add( new Punchline( text[i] ) );
        }

        SearchEngine.instance.punchlines = punchlines.ToArray();
    }

    [System.Obsolete]
    private void readInfoText()
    {
        TextAsset asset = Resources.Load( "Lines/" + ValuesManager.instance.settings.fileToLoad + "/info_game-data_" + ValuesManager.instance.settings.fileToLoad ) as TextAsset;
        string[] text = asset.text.Split( '\n' );

        for ( int i = 0; i < text.Length; i++ )
        {
            if ( text[i].Trim().Length == 0 ) continue;

            // Each line has the form id|code|value, and the id indexes the array built by
            // readPunchlinesText, which must have run first. E.g. '3|C|7' adds punchline 7 as a
            // child of punchline 3.
            string[] parts = text[i].Split( '|' );

            int punchlineId = int.Parse( parts[0] );
            // Codes: C child, T tag, E effect, N neutral flag, Ti tiles type, P player enum name;
            // unknown codes are ignored.
            switch ( parts[1] )
            {
                case "C":
                SearchEngine.instance.punchlines[punchlineId].addChild( int.Parse( parts[2] ) );
                break;

                case "T":
                SearchEngine.instance.punchlines[punchlineId].addTag( parts[2] );
                break;

                case "E":
                SearchEngine.instance.punchlines[punchlineId].addEffect( parts[2] );
                break;

                case "N":
                SearchEngine.instance.punchlines[punchlineId].setNeutral( bool.Parse( parts[2] ) );
                break;

                case "Ti":
                SearchEngine.instance.punchlines[punchlineId].setTilesType( parts[2] );
                break;

                case "P":
                SearchEngine.instance.punchlines[punchlineId].setPlayerToAffect( (PlayerToAffect)System.Enum.Parse( typeof( PlayerToAffect ), parts[2] ) );
                break;
            }
        }
    }
}
