/*
 * Keeps the player's SaveState and mirrors it to save.xml under Application.persistentDataPath.
 * Awake reads that file, or starts a new state with level 0 unlocked when there is none. Changes
 * stay in memory until Save rewrites the whole file.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class SaveManager : GenericSingletonClass<SaveManager>
{
    public SaveState state;

    private string path;
    private XmlSerializer serializer = new XmlSerializer(typeof(SaveState));

    void Awake()
    {
        path = Path.Combine(Application.persistentDataPath, "save.xml");
        if (File.Exists(path))
        {
            using (StreamReader reader = new StreamReader(path))
            {
                state = (SaveState)serializer.Deserialize(reader);
            }
        }
        else
        {
            state = new SaveState();
            UnlockLevel(0);
        }
    }

    public void Save()
    {
        using (StreamWriter writer = new StreamWriter(path))
        {
            serializer.Serialize(writer, state);
        }
    }

    public bool isLevelUnlocked(int level)
    {
        return state.unlockedLevels.Contains(level);
    }

    public void UnlockLevel(int level)
    {
        // There is no duplicate check, so unlocking a level twice lists it twice.
        state.unlockedLevels.Add(level);
    }
}
