/*
 * A ScriptableObject asset of tuning values, reached through ValuesManager.settings. GameButton
 * adds buttonsOffset to text height, and SetValuesManager writes delayBetweenActions at runtime.
 */
using UnityEngine;

public class ValuesManagerSettings : ScriptableObject {

    [HideInInspector] public string fileToLoad;

    [Header("UI Settings")]
    public GameObject buttonPrefab;

    [Header("Game Settings")]
    public string currentFile = "Test";

    public int maxSentencesNumber = 10;
    public int sentencesNumber = 3;

    public float delayBetweenActions = 0.7f;

    /// <summary>
    /// The Range attribute limits this to 0 to 1 in the inspector.
    /// </summary>
    [Range(0, 1)] public float buttonsWithRatio = 0.9f;
    public int distanceBetweenButtons = 30;

    public int distanceBetweenPictures = 20;
    public int distanceBetweenMessagesAndButtons = 10;
    public int buttonsOffset = 80;

    public Vector2 refResolution = new Vector2(1000, 1600);

    [Header("UI Others")]
    public float backgroundDisplayTime = 3;

    public int messagesPerChunk = 20;

    [Header("Kinematics")]
    public int kinematicMessageOffset = 20;

}
