/*
 * Covers the save file in the temp save folder. Save writes it encrypted, and the next start reads
 * it back. A plain JSON file, an empty file, text that isn't base64, or truncated JSON must all
 * still let loading finish. Engine.Quit ends one run so that StartMain can begin the next on the
 * same folder. Other tests cover the filename suffix with its debug copy, LoadOnlyTime,
 * PrestigeEarningsCheck and Decrypt's handling of spaces.
 */
using System;
using System.IO;
using System.Linq;
using Alrenix.CarMerger;
using UnityEngine;
using Xunit;

public class SaveTests : GameTest
{
    /// <summary>
    /// Builds an unencrypted GameData with the given currency, zeroed lists of CarLevels length and
    /// the current save time.
    /// </summary>
    static string PlainSave(double currency) => JsonUtility.ToJson(new GameData
    {
        currency = currency,
        carsBought = Enumerable.Repeat(0, MainScene.CarLevels).ToList(),
        carDiscountCounter = Enumerable.Repeat(0, MainScene.CarLevels).ToList(),
        saveTime = DateTime.Now.ToBinary()
    });

    [Fact]
    public void SaveWritesAnEncryptedFileThatTheNextStartLoads()
    {
        StartMain();
        scene.game.CurrCurrency = 1234;
        scene.game.HighestCarLevelUnlock = 5;
        scene.game.SpawnNewCar(2, false, true, false);
        scene.ads.ExtendHypermode(30);
        scene.data.Save();
        string saved = File.ReadAllText(saveFolder + "/data.txt");
        // The number must be absent from the file as written but present once it is decrypted.
        Assert.DoesNotContain("1234", saved);
        Assert.Contains("1234", EncryptionHelper.Decrypt(saved));

        // Quit followed by StartMain acts as the next start on the same save folder.
        Engine.Quit();
        StartMain();
        Assert.True(scene.game.CurrCurrency == (Value)1234);
        Assert.Equal(5, scene.game.HighestCarLevelUnlock);
        Assert.Equal(2, scene.spots[0].ParkedCar.Level);
        Assert.Equal(1, ParkedCars());
        // The saved hypermode resumes at start and keeps counting down.
        Assert.InRange(scene.ads.currHypermodeDuration, 29f, 30f);
        Assert.Equal(2f, scene.game.HypermodeTimescale);
    }

    [Fact]
    public void FirstLaunchReadsPlainJsonAndAnEmptyOrCorruptFileKeepsTheScene()
    {
        File.WriteAllText(saveFolder + "/data.txt", PlainSave(777));
        StartMain();
        Assert.True(scene.game.CurrCurrency == (Value)777);
        Engine.Quit();

        File.WriteAllText(saveFolder + "/data.txt", "");
        StartMain();
        Assert.True(scene.data.DoneLoading);
        // An empty file leaves the starting currency of 500.
        Assert.True(scene.game.CurrCurrency == (Value)500);
        Engine.Quit();

        File.WriteAllText(saveFolder + "/data.txt", "not base64!");
        StartMain();
        Assert.True(scene.data.DoneLoading);
        Engine.Quit();

        // Properly encrypted but truncated JSON exercises the parse failure after decryption.
        File.WriteAllText(saveFolder + "/data.txt", EncryptionHelper.Encrypt("{\"currCurrency\":"));
        StartMain();
        Assert.True(scene.data.DoneLoading);
    }

    [Fact]
    public void FilenameSuffixSeparatesSavesAndTakesTheDebugCopy()
    {
        // With debug on, the load takes this copy from Application.dataPath. The finally block
        // deletes it so a failed start leaves nothing in the project folder.
        string projectSave = Application.dataPath + "/data.txt";
        File.WriteAllText(projectSave, PlainSave(321));
        try
        {
            StartMain(s =>
            {
                s.data.filenameSuffix = "_2";
                s.data.debug = true;
            });
        }
        finally
        {
            File.Delete(projectSave);
        }
        Assert.True(scene.game.CurrCurrency == (Value)321);
        scene.data.Save();
        // Save writes only under the suffixed name.
        Assert.True(File.Exists(saveFolder + "/data_2.txt"));
        Assert.False(File.Exists(saveFolder + "/data.txt"));
    }

    [Fact]
    public void LoadOnlyTimeAndPrestigeEarningsCheck()
    {
        StartMain();
        scene.game.CurrCurrency = 1000;
        scene.game.LifetimeEarnings = 10;
        scene.data.Save();
        DateTime saveTime = DateTime.FromBinary(JsonUtility.FromJson<GameData>(EncryptionHelper.Decrypt(File.ReadAllText(saveFolder + "/data.txt"))).saveTime);
        // PrevTime is moved three days back and currency is changed, so LoadOnlyTime must restore
        // the saved time alone.
        scene.game.PrevTime = saveTime.AddDays(-3);
        scene.game.CurrCurrency = 5;
        scene.data.LoadOnlyTime();
        Assert.Equal(saveTime, scene.game.PrevTime);
        Assert.True(scene.game.CurrCurrency == (Value)5);

        // The saved lifetime earnings of 10 rise to 1000, the saved currency, while a higher value
        // of 5000 stays unchanged.
        scene.data.PrestigeEarningsCheck();
        Assert.True(scene.game.LifetimeEarnings == (Value)1000);
        scene.game.LifetimeEarnings = 5000;
        scene.data.PrestigeEarningsCheck();
        Assert.True(scene.game.LifetimeEarnings == (Value)5000);
    }

    [Fact]
    public void DecryptTurnsSpacesBackIntoPlus()
    {
        // Finds the first of 100 texts whose ciphertext contains a plus, then turns every plus
        // into a space; Decrypt must still return the text.
        string text = Enumerable.Range(0, 100).Select(i => "save " + i).First(t => EncryptionHelper.Encrypt(t).Contains('+'));
        Assert.Equal(text, EncryptionHelper.Decrypt(EncryptionHelper.Encrypt(text).Replace('+', ' ')));
    }
}
