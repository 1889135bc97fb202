/*
 * Replaces words with invented coded forms until the player picks a translation. loadWords reads
 * the current language's word list from Resources and gives each word a fresh random code.
 * getWordToDisplay returns the chosen translation, or the code if none is chosen, and SetTrad
 * records a choice by index. returnWordsTraduction exports the choices as word → index pairs that
 * can be fed back through SetTrad. Every method but Awake needs loadWords to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Xml;
using System.Collections.Generic;

/// <summary>
/// Array wrapper holding one entry per word node of the loaded file.
/// </summary>
public class Words
{
    public CodedWord[] words;
}

public class CodedWord
{
    public string word;
    public string[] choices;
    public string codedWord;
    /// <summary>
    /// Text of the chosen choice; it stays null until SetTrad runs, and getWordToDisplay shows
    /// codedWord in the meantime.
    /// </summary>
    public string trad;

    public override string ToString()
    {
        return "Word : " + word + " ; CodedWord : " + codedWord + " ; Trad : " + trad;
    }
}

public class CodedWordsManager : MonoBehaviour
{
    private static CodedWordsManager _instance;
    public static CodedWordsManager instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<CodedWordsManager>();
                if (_instance == null)
                {
                    _instance = new GameObject("[CODED_WORDS]").AddComponent<CodedWordsManager>();
                }
            }
            return _instance;
        }
    }

    /// <summary>
    /// generateCodedWord reads this in 3-character chunks and uses only the first 100 chunks, that
    /// is, the first 300 characters.
    /// </summary>
    private string syllable = "ActtisrifkomAlmnalkilgulAneldurmanAsalmtelsemAvoensumAzalcerzocBarraxamgalBarsulendelaBartardagrisBilkesgulrylBrourtalnalCamadkessavCormimnogtarCronbanlephinDanarbkilbonDanrishbanmasDuradbartroDurkurkilkarEladargamondElajacamkessEramrintarFedineholmasFedtalalaronFirmerbriltaGalsenxedanGamthfiramGanyinnogtelGloglikomwatGlohokomxGohtopguldurHolmurylvarHonkarjosenIlinemelsemIneyatarrutIsakcrontopIsfedalmjaJoraxborbKalbelnikbilKesasgessrylKessbanonenLanbrilkilantLeonunphiLexantrylLidtessdormanLorkombakkarLoruntrosnogMimalmyinholMimzalumkarMusjolbakNabmelvarmimNicerrishtopNikmerineiNogendthalNubsengallidNuzocantakOmonelvoOndmasoorifOnwatsavimOoasjumumOobinankamOrdArblidasphiOrdArbvalnogbinOrdKamtessmanadOrdNalzalwatgalOrdRinjumkammusOrdUngallorlanOrisjumphiOumglikarPhilanzeluPinookadarRessenmelssRinnalelagulRishhotatalaRishlidrinlanRishomgessrifRoncajumooRylsemnaldanRyltromyrbelSavzelakvoSelpinakniSemleslusbonSulyinnablanTahonkarraxTalanborgloTartalcalerTatphinrishonTattantardarTopkedorcomTopverholerUkurtanvoUladonddarUlkamkagliVarbanelnikVarkaglionVarnatvolidXbakgalrutXebaknabrylXelecortalXmuskarbonZelantrosphin";

    private Words _words;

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
    }

    public void loadWords()
    {
        // The resource name is coded_words_ plus LanguageManager.instance.lang; if that asset is
        // missing, text is null and reading text.text throws.
        TextAsset text = (TextAsset)Resources.Load("Data/CodedWords/coded_words_" + LanguageManager.instance.lang);
        XmlDocument data = new XmlDocument();
        data.LoadXml(text.text);
        XmlNode node = data.DocumentElement.SelectSingleNode("/Words/words");
        _words = new Words();
        _words.words = new CodedWord[node.ChildNodes.Count];
        int numWord = 0;
        foreach (XmlNode wordNode in node)
        {
            _words.words[numWord] = new CodedWord();
            // The word is the first child of each word node, whatever its element name, and the
            // choices must sit under a child named choices.
            _words.words[numWord].word = wordNode.FirstChild.InnerText;
            _words.words[numWord].choices = new string[wordNode["choices"].ChildNodes.Count];
            int numChoice = 0;
            foreach (XmlNode choicesNode in wordNode["choices"])
            {
                _words.words[numWord].choices[numChoice] = choicesNode.InnerText;
                numChoice++;
            }
            // Codes are drawn fresh on each load, so reloading gives a word a new code and a new
            // CodedWord with no trad.
            _words.words[numWord].codedWord = generateCodedWord();

            numWord++;
        }
    }

    ///////////////////////////////////////////////
    // GET / SET
    ///////////////////////////////////////////////

    public string getWordToDisplay(string word)
    {
        int index = getWordIndex(word);
        // Words not in the list are shown unchanged.
        if (index == -1)
        {
            return word;
        }

        if (string.IsNullOrEmpty(_words.words[index].trad))
        {
            return _words.words[index].codedWord;
        }
        else
        {
            return _words.words[index].trad;
        }
    }

    public void SetTrad(string word, int trad)
    {
        int index = getWordIndex(word);
        if (index == -1)
        {
            return;
        }
        // trad indexes choices, so an index outside the array throws IndexOutOfRangeException.
        _words.words[index].trad = _words.words[index].choices[trad];
    }

    ///////////////////////////////////////////////
    // PRIVATE
    ///////////////////////////////////////////////

    private string generateCodedWord()
    {
        // Int ranges exclude the maximum: 2 to 4 syllables, and randHyphen equals 1 one time in
        // six.
        int rand = UnityEngine.Random.Range(2, 5);
        int randHyphen = UnityEngine.Random.Range(0, 6);
        string syllables = string.Empty;
        while (rand > 0)
        {
            // The hyphen goes before the final syllable, so three syllables come out as three
            // letters, three letters, a hyphen, then three letters.
            if (randHyphen == 1 && rand == 1)
            {
                syllables += "-";
            }
            int randSyllable = UnityEngine.Random.Range(0, 100);
            randSyllable *= 3;
            syllables += syllable.Substring(randSyllable, 3);
            rand--;
        }
        return syllables.ToUpper();
    }

    private int getWordIndex(string word)
    {
        for (int i = 0; i < _words.words.Length; ++i)
        {
            if (_words.words[i].word == word)
            {
                return i;
            }
        }
        // Returns the first match, or -1 when the word is absent.
        return -1;
    }

    public Dictionary<string, int> returnWordsTraduction()
    {
        Dictionary<string, int> dic = new Dictionary<string,int>();
        for (int i = 0; i < _words.words.Length; ++i)
        {
            if (string.IsNullOrEmpty(_words.words[i].trad))
            {
                // Words without a chosen translation are left out of the result.
                continue;
            }

            int currentIndex = 0;
            for (int j = 0; j < _words.words[i].choices.Length; ++j)
            {
                if (_words.words[i].choices[j] == _words.words[i].trad)
                {
                    // There is no break, so a choice text listed twice gives its last index, and a
                    // trad not found among the choices gives 0.
                    currentIndex = j;
                }
            }

            // A word listed twice with translations on both would make Add throw on the repeated
            // key.
            dic.Add(_words.words[i].word, currentIndex);
        }
        return dic;
    }
}
