/*
 * Holds the loaded punchline array and picks which punchlines can be offered next in the dialogue.
 * nextTurn filters a punchline's children by prior use, by the current player's tags and by
 * counter conditions. It then collapses neutral options, shuffles, and moves higher-priority
 * options to the front. A punchline's array index is its ID, which the children lists refer to, so
 * the array must be set before any query. The ban tag list is also kept here, and Simulation
 * snapshots and restores it.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SearchEngine : MonoBehaviour
{
    // ============================================ SINGLETON
    static SearchEngine _instance;
    /// <summary>
    /// Returns the scene instance, or creates a [SEARCH_ENGINE] GameObject for it when none exists.
    /// </summary>
    public static SearchEngine instance
    {
        get
        {
            if ( _instance == null )
            {
                _instance = FindObjectOfType<SearchEngine>();

                if ( _instance == null )
                {
                    _instance = new GameObject( "[SEARCH_ENGINE]" ).AddComponent<SearchEngine>();
                }
            }

            return _instance;
        }
    }





    // ============================================ VARIABLES
    Punchline[] _punchlines;
    public Punchline[] punchlines
    {
        get { return _punchlines; }
        set { _punchlines = value; }
    }

    private List<string> _banTags;
    /// <summary>
    /// Returns the live list, not a copy; callers that need a snapshot must copy it themselves.
    /// </summary>
    public List<string> banTags
    {
        get { return _banTags; }
    }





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

        _banTags = new List<string>();
    }





    // ============================================ INTERFACE
    public int getPunchlineID( Punchline punchline )
    {
        // Looks the punchline up with == and returns its index, which is its ID, or -1 when it is
        // not in the array.
        for ( int i = 0; i < _punchlines.Length; i++ )
        {
            if ( _punchlines[i] == punchline ) return i;
        }

        return -1;
    }

    public Punchline getFirstPunchlineWithTag( string tag )
    {
        // Scans in array order, so when several punchlines carry the tag the lowest ID wins;
        // returns null when none has it.
        for ( int i = 0; i < punchlines.Length; i++ )
        {
            if ( punchlines[i].isTagged( tag ) ) return punchlines[i];
        }

        return null;
    }

    public Punchline[] firstTurn()
    {
        List<Punchline> toReturn = new List<Punchline>();
        for ( int i = 0; i < punchlines.Length; i++ )
        {
            // Every punchline tagged Start is an opening option, listed in array order.
            if ( punchlines[i].isTagged( "Start" ) ) toReturn.Add( punchlines[i] );
        }

        return toReturn.ToArray();
    }

    public Punchline[] nextTurn()
    {
        // Uses the punchline currently selected in GameManager as the parent.
        return nextTurn( GameManager.instance.selectedPunchline );
    }

    public Punchline[] nextTurn( Punchline current )
    {
        List<Punchline> toReturn = new List<Punchline>();

        // Getting sons that meet the requirements (tags + only once + counters)
        for ( int i = 0; i < current.children.Count; i++ )
        {
            // Children are indexes into the punchlines array; an already used child is never
            // offered again.
            if ( punchlines[current.children[i]].wasUsed ) continue;

            // tags
            bool tagsCheck = false;
            if ( punchlines[current.children[i]].tags.Count == 0 )
            {
                tagsCheck = true;
            }
            else
            {
                bool tagsRequirements = true;
                // Every tag of the child, trimmed, must be held by the current player; a single
                // missing tag rejects the child.
                for ( int j = 0; j < _punchlines[current.children[i]].tags.Count; j++ )
                {
                    if ( !GameManager.instance.currentPlayer.containsTag( _punchlines[current.children[i]].tags[j].Trim() ) )
                    {
                        tagsRequirements = false;
                        break;
                    }
                }

                if ( tagsRequirements ) tagsCheck = true;
            }

            // counters
            bool countersCheck = false;
            if ( punchlines[current.children[i]].counters.Count == 0 )
            {
                countersCheck = true;
            }
            else
            {
                bool counterRequirements = true;
                for ( int j = 0; j < _punchlines[current.children[i]].counters.Count; j++ )
                {
                    int valueToTest;
                    bool containsCounter = CountersManager.instance.getCounterValue( _punchlines[current.children[i]].counters[j].name, out valueToTest );
                    // A counter condition rejects the child only when the counter exists and
                    // CompareTo fails against its value; conditions on unknown counters are
                    // ignored.
                    if ( containsCounter && !_punchlines[current.children[i]].counters[j].CompareTo( valueToTest ) )
                    {
                        counterRequirements = false;
                        break;
                    }
                }

                if ( counterRequirements ) countersCheck = true;
            }

            // final check
            if ( tagsCheck && countersCheck ) toReturn.Add( punchlines[current.children[i]] );
        }

        // Removing duplicated neutrals
        if ( toReturn.Count > 1 )
        {
            // Walking backwards, each neutral option is removed while more than one option
            // remains. Neutrals therefore survive only if all options are neutral, and then only
            // the first one. E.g. [N1, A, N2] becomes [A], and [N1, N2] becomes [N1].
            for ( int i = toReturn.Count - 1; i >= 0; i-- )
            {
                if ( toReturn[i].isNeutral && toReturn.Count > 1 ) toReturn.Remove( toReturn[i] );
            }
        }

        // Shuffle
        for ( int i = toReturn.Count - 1; i >= 0; i-- )
        {
            // Fisher-Yates shuffle: Random.Range with int bounds excludes the upper bound, so rand
            // lies in 0..i.
            int rand = Random.Range( 0, i + 1 );
            Punchline tmp = toReturn[i];
            toReturn[i] = toReturn[rand];
            toReturn[rand] = tmp;
        }

        // Sort
        for ( int i = 0; i < toReturn.Count; i++ )
        {
            for ( int j = i; j < toReturn.Count; j++ )
            {
                // For each slot i, any later option with priority over the current occupant is
                // swapped in. This moves prioritized options to the front, and options of equal
                // standing are ordered by the shuffle rather than by ID.
                if ( toReturn[j].hasPriorityOver( toReturn[i] ) )
                {
                    Punchline tmp = toReturn[i];
                    toReturn[i] = toReturn[j];
                    toReturn[j] = tmp;
                }
            }
        }

        return toReturn.ToArray();
    }

    public void addBanTag( string tagToBan )
    {
        _banTags.Add( tagToBan );
    }

    public void copyBanTagsFrom( List<string> from )
    {
        string[] toCopy = new string[from.Count];
        from.CopyTo( toCopy );
        // Replaces the list with a fresh copy, so later changes to the source list do not leak in.
        _banTags = toCopy.ToList();
    }
}
