/*
 * Rewrites inline markup tags of the form <keyword args> in message text into Unity rich-text
 * output, through a scene-wide singleton. Both public overloads run one shared pattern through
 * Regex.Replace. The plain overload only substitutes text, while the list overload routes matches
 * through getTextAndFeatures, which also appends hyperlink features to the caller's list via the
 * shared _featuresToAdd field. Coded words and counter values are looked up at replacement time
 * through CodedWordsManager and CountersManager.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class RegexManager : MonoBehaviour
{
    private static RegexManager _instance;
    /// <summary>
    /// Lazily resolves the singleton: an existing scene instance is preferred, otherwise a new
    /// GameObject carrying the component is created.
    /// </summary>
    public static RegexManager instance
    {
        get
        {
            if ( _instance == null )
            {
                _instance = GameObject.FindObjectOfType<RegexManager>();

                if ( _instance == null )
                {
                    _instance = new GameObject( "[REGEX_MANAGER]" ).AddComponent<RegexManager>();
                }
            }

            return _instance;
        }
    }

    string _pattern;
    MatchEvaluator _evaluator;
    MatchEvaluator _lightEvaluator;
    /// <summary>
    /// Points at the caller's list only during the list overload, so getTextAndFeatures can append
    /// to it from inside Regex.Replace.
    /// </summary>
    List<SpecialMessageFeature> _featuresToAdd;



    // ============================================ MONOBEHAVIOUR
    void Awake()
    {
        // The first instance claims the singleton; any later one destroys its whole GameObject and
        // skips the setup below.
        if ( _instance == null )
        {
            _instance = this;
        }
        else
        {
            DestroyImmediate( gameObject );
            return;
        }

        _evaluator = new MatchEvaluator( getTextAndFeatures );
        _lightEvaluator = new MatchEvaluator( getText );
        // Matches '<', then one or more letters, digits or any of - . _ = , : / + ? and space,
        // then '>'. Since '>' is not in the class, each tag ends at its first '>'. Space is
        // allowed so a tag can carry space-separated arguments.
        _pattern = "<[-a-zA-Z0-9._=,:/" + Regex.Escape( "+?. " ) + "]+>";
    }





    // ============================================ INTERFACE
    public string regularExpressionTreatment( string text )
    {
        // Display-only pass: same substitutions as the other overload, but no features are
        // collected.
        return Regex.Replace( text, _pattern, _lightEvaluator );
    }

    public string regularExpressionTreatment( string text, ref List<SpecialMessageFeature> featuresToAdd )
    {
        // The list is emptied first, so when the method returns it holds only the features of this
        // text.
        featuresToAdd.Clear();
        _featuresToAdd = featuresToAdd;

        // After the replacement, every '« ' and ' »' two-character pair is removed, which drops
        // guillemets together with their inner space, e.g. '« yes »' becomes 'yes'.
        string toReturn = Regex.Replace( text, _pattern, _evaluator );

        while ( toReturn.Contains( "« " ) ) toReturn = toReturn.Remove( toReturn.IndexOf( "« " ), 2 );
        while ( toReturn.Contains( " »" ) ) toReturn = toReturn.Remove( toReturn.IndexOf( " »" ), 2 );

        return toReturn;
    }





    // ============================================ PRIVATE
    private string getTextAndFeatures( Match match )
    {
        // Arguments are split on single spaces: split[0] is '<' plus the keyword, and the last
        // token still carries the closing '>'. For '<href word target>' the shown text is 'word',
        // and the feature stores 'target' (with '>' cut) and then 'word', the order
        // SpecialMessageFeature.apply reads for HyperLink.
        string[] split = match.Value.Split( ' ' );
        switch ( split[0] )
        {
            // '<name' tags, unknown keywords and '<href' with fewer than two arguments all fall
            // through to the single-space result below.
            case "<name": break;

            case "<href":
            if ( split.Length < 3 )
            {
                break;
            }

            _featuresToAdd.Add( new SpecialMessageFeature( SpecialMessageFeature.Features.HyperLink, new object[] { split[2].Substring( 0, split[2].Length - 1 ), split[1] } ) );
            return "<color=blue>" + split[1] + "</color>";

            case "<coded":
            // Needs one argument; a trailing '>' is cut because the word is the last token.
            string word = split[1];
            if ( word[word.Length - 1] == '>' ) word = word.Substring( 0, word.Length - 1 );

            string returner = CodedWordsManager.instance.getWordToDisplay( word ).ToUpper();
            return "<color=#9630ff>" + returner + "</color>";

            case "<counter":
            string counter = split[1];
            if ( counter[counter.Length - 1] == '>' ) counter = counter.Substring( 0, counter.Length - 1 );

            int counterValue;
            // Counter names are trimmed the same way; the value written by getCounterValue is
            // shown as plain digits.
            CountersManager.instance.getCounterValue( counter, out counterValue );
            return counterValue.ToString();
        }

        return " ";
    }

    private string getText( Match match )
    {
        // Mirrors getTextAndFeatures case by case but records no hyperlink feature, so the two
        // methods must be changed together.
        string[] split = match.Value.Split( ' ' );
        switch ( split[0] )
        {
            case "<name": break;

            case "<href":
            if ( split.Length < 3 )
            {
                break;
            }

            return "<color=blue>" + split[1] + "</color>";

            case "<coded":
            string word = split[1];
            if ( word[word.Length - 1] == '>' ) word = word.Substring( 0, word.Length - 1 );

            string returner = CodedWordsManager.instance.getWordToDisplay( word ).ToUpper();
            return "<color=#9630ff>" + returner + "</color>";

            case "<counter":
            string counter = split[1];
            if ( counter[counter.Length - 1] == '>' ) counter = counter.Substring( 0, counter.Length - 1 );

            int counterValue;
            CountersManager.instance.getCounterValue( counter, out counterValue );
            return counterValue.ToString();
        }

        return " ";
    }
}
