using System.IO;
using System.Xml.Serialization;
using UnityEngine;

// The player's saved progress and stock, kept in a file under Application.persistentDataPath.
public class PlayerGameSettings
{
    const string FileName = "PlayerGameSettings.xml";

    static PlayerGameSettings instance;

    public int PlayerLevel = 1;
    public int Feathers;
    public int TotalBerries;
    public int NestAmount;
    public int ShieldAmount;
    public int MagnetAmount;

    // Loaded from the file on first read; without a file, a new player at level 1.
    public static PlayerGameSettings Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Load();
            }
            return instance;
        }
    }

    static string DefaultPath
    {
        get { return Path.Combine(Application.persistentDataPath, FileName); }
    }

    static PlayerGameSettings Load()
    {
        if (!File.Exists(DefaultPath))
        {
            return new PlayerGameSettings();
        }
        using (var stream = File.OpenRead(DefaultPath))
        {
            return (PlayerGameSettings)new XmlSerializer(typeof(PlayerGameSettings)).Deserialize(stream);
        }
    }

    public void SaveToDefaultPath()
    {
        using (var stream = File.Create(DefaultPath))
        {
            new XmlSerializer(typeof(PlayerGameSettings)).Serialize(stream, this);
        }
    }
}
