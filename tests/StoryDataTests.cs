/*
 * Checks the test story data file against what the game builds from it. The first test sets the
 * language, loads the "Test" story through TextReader and compares each XML line with the matching
 * punchline: effect count, text and child indices. It then checks that translations, background
 * sprites and coded words named in effect parameters resolve. The second test completes every
 * achievement named by a CompleteAchievement effect and checks what the social platform reports.
 * Each call to story() reloads the XML from disk, and parameters() pulls one parameter per
 * matching effect.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class StoryDataTests : EngineTest
{
    static XmlDocument story()
    {
        XmlDocument document = new XmlDocument();
        document.Load(Path.Combine(System.AppContext.BaseDirectory, "Resources", "Lines", "Test", "game-data_Test.xml"));
        return document;
    }

    /// <summary>
    /// Matches effects anywhere in the document by their name child and takes the text of the first
    /// node inside each effect's last child. Values come back in document order with duplicates
    /// kept.
    /// </summary>
    static List<string> parameters(XmlDocument document, string effect)
    {
        List<string> values = new List<string>();
        foreach (XmlNode node in document.SelectNodes("//effect[name='" + effect + "']"))
        {
            values.Add(node.LastChild.FirstChild.InnerText);
        }
        return values;
    }

    [Theory]
    [InlineData(Language.English)]
    [InlineData(Language.French)]
    public void theStoryAndItsDataLoadInEachLanguageWithEveryEffectAccepted(Language language)
    {
        // Runs the French case under the fr-FR culture, so the story also loads with that
        // culture's formatting in effect.
        if (language == Language.French) System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
        values().settings.fileToLoad = "Test";
        LanguageManager.instance.lang = language;
        TextReader.instance.setUp();

        XmlNodeList lines = story().SelectNodes("/XMLPunchlinesContainer/objects/*");
        Punchline[] punchlines = SearchEngine.instance.punchlines;
        Assert.Equal(lines.Count, punchlines.Length);
        // Reads the private _methods list by reflection to count the effects each punchline
        // actually holds.
        FieldInfo methods = typeof(Punchline).GetField("_methods", BindingFlags.NonPublic | BindingFlags.Instance);
        for (int i = 0; i < lines.Count; i++)
        {
            // ReturnTo effects are left out of the expected count, so they must not appear in
            // _methods.
            int expected = lines[i].SelectNodes("effects/effect[name!='ReturnTo']").Count;
            Assert.True(expected == ((IList<MethodInfo>)methods.GetValue(punchlines[i])).Count, "effects of line " + i);
            // The text child is picked by the Language value's integer, so the XML text children
            // must follow the enum's order.
            Assert.Equal(lines[i]["text"].ChildNodes[(int)language].InnerText, punchlines[i].text);
            foreach (int child in punchlines[i].children)
            {
                // Every child index must point inside the punchlines array.
                Assert.InRange(child, 0, punchlines.Length - 1);
            }
        }

        Assert.Equal(language == Language.English ? "Do you really want to quit this online game?" : "Voulez-vous vraiment quitter cette partie en ligne ?",
            LanguageManager.instance.loadTraduction("ui", 2));
        foreach (string background in parameters(story(), "SwipBackground"))
        {
            Assert.NotEmpty(LanguageManager.instance.loadTraduction("places", background));
            Assert.NotNull(Resources.Load<Sprite>("Backgrounds/" + background));
        }

        CodedWordsManager.instance.loadWords();
        // The set removes repeated words, so each word is checked once even when several effects
        // name it.
        foreach (string word in new HashSet<string>(parameters(story(), "TradCodedWord")))
        {
            string coded = CodedWordsManager.instance.getWordToDisplay(word);
            // Before SetTrad the displayed form must differ from the word and be all upper case.
            // After SetTrad(word, 0) the display must change again.
            Assert.NotEqual(word, coded);
            Assert.Equal(coded.ToUpper(), coded);
            CodedWordsManager.instance.SetTrad(word, 0);
            Assert.NotEqual(coded, CodedWordsManager.instance.getWordToDisplay(word));
        }
    }

    [Fact]
    public void eachAchievementTheStoryCompletesIsReportedUnderItsPlatformId()
    {
        GooglePlayManager manager = new GameObject("google_play").AddComponent<GooglePlayManager>();
        // One frame runs after authenticate and before any achievement is completed.
        manager.authenticate();
        frames(1);
        foreach (string achievement in parameters(story(), "CompleteAchievement"))
        {
            SuccessManager.instance.completeSuccess(achievement);
        }

        IAchievement[] reported = null;
        // The assertions read reported straight after this call, so the callback must run before
        // LoadAchievements returns.
        Social.LoadAchievements(a => reported = a);
        Assert.Equal(parameters(story(), "CompleteAchievement").Count, reported.Length);
        Assert.All(reported, a => Assert.StartsWith("CgkItest_", a.id));
    }
}
