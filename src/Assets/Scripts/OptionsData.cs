/*
 * Loads and saves menu options to options.dat through DataManager: the music and FX slider values
 * and the language dropdown index. On Start it loads; if saved data exists, it applies the values
 * and deactivates the object at once. Without saved data and with setDefaultLanguage set, a
 * coroutine picks the language from the system language and then deactivates the object. With
 * neither, the object stays active. When no dropdown is assigned, save stores the current
 * LanguageManager language instead.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class OptionsData : MonoBehaviour
{
    public Slider musicVolume;
    public Slider FXVolume;
    public Dropdown language;

    public bool setDefaultLanguage;

    bool _load;

    void Start()
    {
        load();
        if (_load)
            gameObject.SetActive(false);
    }

    public void load()
    {
        OptionsValues optionsValues;
        if (DataManager.LoadBinaryData(Application.persistentDataPath + "/options.dat", out optionsValues))
        {
            musicVolume.value = optionsValues.musicVolume;
            FXVolume.value = optionsValues.FXVolume;
            if (language != null)
            {
                language.value = optionsValues.language;
            }
            _load = true;
        }
        else if(setDefaultLanguage)
        {
            StartCoroutine("loadCorrectLanguage");
        }
    }

    IEnumerator loadCorrectLanguage()
    {
        // Waits one frame before touching the dropdown. A French system language selects French
        // and any other selects English. This path needs the language dropdown to be assigned.
        yield return null;
        if(Application.systemLanguage == SystemLanguage.French)
            language.value = (int)Language.French;
        else
            language.value = (int)Language.English;
        gameObject.SetActive(false);
    }

    public void save()
    {
        OptionsValues optionsValues = new OptionsValues();
        optionsValues.musicVolume = musicVolume.value;
        optionsValues.FXVolume = FXVolume.value;
        if (language != null)
        {
            optionsValues.language = language.value;
        }
        else
        {
            optionsValues.language = (int)LanguageManager.instance.lang;
        }

        DataManager.SaveBinaryData(Application.persistentDataPath + "/options.dat", optionsValues);
    }
}

[System.Serializable]
public class OptionsValues
{
    public float musicVolume;
    public float FXVolume;
    public int language;
}
