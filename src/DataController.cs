using UnityEngine;
using System.IO;
using System;
using System.Collections.Generic;

/// <summary>
/// Singleton that stores GameData as an encrypted file under persistentDataPath and loads it in
/// Awake.
/// </summary>
public class DataController : MonoBehaviour
{

    public static DataController Instance;

    public bool DoneLoading { get { return doneLoading; } }

    [HeaderAttribute("DEBUGGING ONLY")]
    public bool debug;
    GameData data;

    bool doneLoading;
    bool firstLaunch;
    [SerializeField] string filePath = "/";
    public string filenameSuffix = string.Empty;
    string saveFilePath = "/data.txt";
    private static string FirstLaunchKey = "FirstLaunchDataControllerKey";

    [NonSerialized]
    public List<int> racerIDs = new List<int>();

    void Awake()
    {
        if (DataController.Instance == null)
        {
            DataController.Instance = this;
        }
        // In a debug build with debug ticked, the project's data.txt overwrites the persistent save
        // of this filenameSuffix before loading.
        if (Debug.isDebugBuild && debug)
        {
            string dataAsJson = System.IO.File.ReadAllText(Application.dataPath + saveFilePath);
            System.IO.File.WriteAllText(Application.persistentDataPath + GetSavePath(), dataAsJson);
        }
        // When VoodooTest exists, no file is read or written and loading counts as done at once.
        if(VoodooTest.Instance != null)
        {
            doneLoading = true;
            return;
        }
        data = new GameData();
        Load();
    }

    private string GetSavePath()
    {
        // filenameSuffix keeps separate saves apart. "_2" gives "/data_2.txt".
        return "/data" + filenameSuffix + ".txt";
    }
    public void Save()
    {
        if (VoodooTest.Instance != null)
            return;

        data.SetAllData();
        string dataAsJson = JsonUtility.ToJson(data, true);
        dataAsJson = Encrypt(dataAsJson);

        try
        {
            // The write goes to a .temp file first, so a failed write leaves the previous save
            // intact. The old file is deleted before Move because File.Move fails when the target
            // exists.
            System.IO.File.WriteAllText(Application.persistentDataPath + GetSavePath() + ".temp", dataAsJson);
            System.IO.File.Delete(Application.persistentDataPath + GetSavePath());
            System.IO.File.Move(Application.persistentDataPath + GetSavePath() + ".temp", Application.persistentDataPath + GetSavePath());
        }
        catch (IOException ex)
        {
            Debug.LogError("Error writing save file!:" + ex);
        }
    }

    public void Load()
    {
        if (VoodooTest.Instance != null)
            return;

        try
        {
            Debug.Log("Application.persistentDataPath + GetSavePath():" + Application.persistentDataPath + GetSavePath());
            if (System.IO.File.Exists(Application.persistentDataPath + GetSavePath()))
            {
                string dataAsJson = System.IO.File.ReadAllText(Application.persistentDataPath + GetSavePath());
                // An empty file counts as a read error and is caught below, so loading still
                // finishes with default data.
                if (dataAsJson == string.Empty || dataAsJson == null)
                {
                    throw new IOException("Loaded save file is empty.");
                }
                dataAsJson = Decrypt(dataAsJson);
                data = JsonUtility.FromJson<GameData>(dataAsJson);
                data.LoadAllData();
            }
        }
        // A corrupt save (bad base64, ciphertext or JSON) is caught too, so loading still finishes.
        catch (Exception ex) when (ex is IOException || ex is FormatException || ex is System.Security.Cryptography.CryptographicException || ex is ArgumentException)
        {
            Debug.LogError("Error loading save file!:" + ex);
        }
        doneLoading = true;

    }

    string Encrypt(string data)
    {
        data = EncryptionHelper.Encrypt(data);
        firstLaunch = false;
        // From now on the save on this device is encrypted, also on a device that never had a save.
        PlayerPrefs.SetInt(FirstLaunchKey, 0);
        return data;
    }

    string Decrypt(string data)
    {
        // On a device without the PlayerPrefs key, the file is returned as plain JSON. The key is
        // set at once, and Encrypt clears firstLaunch and sets it, so later reads decrypt.
        if (!PlayerPrefs.HasKey(FirstLaunchKey))
        {
            firstLaunch = true;
        }
        PlayerPrefs.SetInt(FirstLaunchKey, 0);
        if (!firstLaunch)
        {
            data = EncryptionHelper.Decrypt(data);
        }
        return data;
    }


    public void PrestigeEarningsCheck()
    {
        data.PrestigeEarningsCheck();
    }

    public void LoadOnlyTime()
    {
        if (VoodooTest.Instance != null)
            return;

        // With the key marked here, Decrypt below sees it present, but firstLaunch stays true, so a
        // first-launch file is still read as plain text.
        if (!PlayerPrefs.HasKey(FirstLaunchKey))
        {
            firstLaunch = true;
        }
        PlayerPrefs.SetInt(FirstLaunchKey, 0);
        if (System.IO.File.Exists(Application.persistentDataPath + GetSavePath()))
        {
            string dataAsJson = System.IO.File.ReadAllText(Application.persistentDataPath + GetSavePath());
            dataAsJson = Decrypt(dataAsJson);
            data = JsonUtility.FromJson<GameData>(dataAsJson);
            data.LoadOnlyTime();
        }
    }

}
