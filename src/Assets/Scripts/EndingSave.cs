/*
 * Writes ending data to ending.dat in persistent storage through DataManager. The data is the
 * player's seed and the coded-word translations. Ending is the serializable container, and its
 * words dictionary starts empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class EndingSave : MonoBehaviour
{
    void Awake()
    {
    }

    public void save()
    {
        string path = Application.persistentDataPath + "/ending.dat";
        Ending endingData = new Ending();
        endingData.seed = PlayerData.instance.getSeed();
        endingData.words = CodedWordsManager.instance.returnWordsTraduction();

        DataManager.SaveBinaryData(path, endingData);
    }
}

[System.Serializable]
public class Ending
{
    public int seed;
    public Dictionary<string, int> words;

    public Ending()
    {
        words = new Dictionary<string, int>();
    }
}
