/*
 * Looks ahead from a punchline to decide which player the next real choice will concern.
 * launchSimulation snapshots both players' tags, the ban tags and the counters. It then walks the
 * chain of single neutral follow-ups, playing only their search-engine effects, and restores every
 * snapshot before classifying the options it reached. isSwitchPlayerRequired compares that result
 * with whose turn it is.
 */
using System.Collections.Generic;
using UnityEngine;

public class Simulation : MonoBehaviour
{
    // ============================================ SINGLETON
    static Simulation _instance;
    /// <summary>
    /// Returns the scene instance, or creates a [SIMULATION] GameObject for it when none exists.
    /// </summary>
    public static Simulation instance
    {
        get
        {
            if ( _instance == null )
            {
                _instance = FindObjectOfType<Simulation>();

                if ( _instance == null )
                {
                    _instance = new GameObject( "[SIMULATION]" ).AddComponent<Simulation>();
                }
            }

            return _instance;
        }
    }





    // ============================================ PROPREITIES
    private bool _on;
    /// <summary>
    /// True only while launchSimulation is walking the neutral chain.
    /// </summary>
    public bool on
    {
        get { return _on; }
    }

    /// <summary>
    /// Caps the neutral walk at 15 steps.
    /// </summary>
    private int _maxIterations = 15;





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





    // ============================================ INTERFACE
    public bool isSwitchPlayerRequired( Punchline startPunchline )
    {
        PlayerToAffect affectedPlayer = launchSimulation( startPunchline );

        if ( affectedPlayer == PlayerToAffect.Both )
        {
            return true;
        }
        else
        {
            // && binds tighter than ||, so this is false only when the affected player is the one
            // whose turn it is. E.g. Player02 during the first player's turn gives true.
            return !( affectedPlayer == PlayerToAffect.Player01 && GameManager.instance.isFirstPlayerTurn()
                   || affectedPlayer == PlayerToAffect.Player02 && !GameManager.instance.isFirstPlayerTurn() );
        }
    }

    public PlayerToAffect launchSimulation( Punchline startPunchline )
    {
        _on = true;

        // Sauvegarde des tags et counters activés
        List<string> p1Tags = new List<string>( GameManager.instance.player01.tags );
        List<string> p2Tags = new List<string>( GameManager.instance.player02.tags );
        List<string> backupBanTags = new List<string>( SearchEngine.instance.banTags );
        // Copies are taken before the walk so this state can be put back afterwards, whatever the
        // played effects change.
        Dictionary<string, int> backupCounters = new Dictionary<string, int>( CountersManager.instance.counters );

        Punchline[] nextPunchlines = SearchEngine.instance.nextTurn( startPunchline );

        // Continues while exactly one neutral option is offered, playing it and asking for its
        // follow-ups. E.g. start -> [N1] -> [N2] -> [A, B]: N1 and N2 are played, and the loop
        // stops on [A, B].
        for ( int i = 0; nextPunchlines.Length == 1 && nextPunchlines[0].isNeutral && i < _maxIterations; nextPunchlines = SearchEngine.instance.nextTurn( nextPunchlines[0] ), i++ )
        {
            nextPunchlines[0].playOnlySearchEngineRelativeEffects();
        }

        _on = false;

        // Restored before the result is used, so the simulation leaves tags, ban tags and counters
        // as they were.
        GameManager.instance.player01.copyTagsFrom( p1Tags );
        GameManager.instance.player02.copyTagsFrom( p2Tags );
        SearchEngine.instance.copyBanTagsFrom( backupBanTags );
        CountersManager.instance.copyCountersFrom( backupCounters );

        // When no option is left at all, GameManager is flagged and Both is returned.
        if ( nextPunchlines.Length == 0 )
        {
            GameManager.instance.onlyNeutralsLeft = true;
            return PlayerToAffect.Both;
        }

        bool allForPlayer01 = true;
        bool allForPlayer02 = true;
        // Player01 is returned when no option targets Player02 or Both, and Player02 when none
        // targets Player01 or Both; otherwise the result is Both.
        for ( int i = 0; i < nextPunchlines.Length; i++ )
        {
            if ( nextPunchlines[i].playerToAffect == PlayerToAffect.Player01 ) allForPlayer02 = false;
            if ( nextPunchlines[i].playerToAffect == PlayerToAffect.Player02 ) allForPlayer01 = false;
            if ( nextPunchlines[i].playerToAffect == PlayerToAffect.Both ) allForPlayer01 = allForPlayer02 = false;
        }

        if ( allForPlayer01 ) return PlayerToAffect.Player01;
        if ( allForPlayer02 ) return PlayerToAffect.Player02;
        return PlayerToAffect.Both;
    }
}
