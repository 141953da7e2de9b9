/*
 * Loads a comma-separated list of names from a TextAsset in Awake and serves random picks from it
 * through a static accessor backed by the last awakened instance.
 */
using System.Linq;
using UnityEngine;


public class PlayerNamesCreater : MonoBehaviour
{
    static PlayerNamesCreater _instance;

    [SerializeField]
    TextAsset namesFile;

    System.Collections.Generic.List<string> namesList;

    void Awake()
    {
        _instance = this;
        namesList = new System.Collections.Generic.List<string>();
        parseNamesFile();
    }

    public static string GetRandomName()
    {
        // Returns an empty string before Awake has run or when the file gave no names, so callers
        // never get null here.
        if (_instance == null || _instance.namesList == null || _instance.namesList.Count == 0)
        {
            return string.Empty;
        }

        return _instance.namesList[Random.Range(0, _instance.namesList.Count)];
    }

    void parseNamesFile()
    {
        if (namesFile == null || string.IsNullOrEmpty(namesFile.text))
        {
            return;
        }

        try
        {
            namesList = namesFile.ToString().Split(',').ToList();
            clearListFromBadString();
        }
        catch (System.Exception)
        {
            Debug.Log("Error parsing names file");
        }
    }

    /// <summary>
    /// Trims every entry and drops blank ones; i steps back after RemoveAt so the element shifted
    /// into slot i is checked too, e.g. "a, ,b" ends as a and b.
    /// </summary>
    void clearListFromBadString()
    {
        for (int i = 0; i < namesList.Count; i++)
        {
            namesList[i] = namesList[i].Trim();
            if (namesList[i] == string.Empty)
            {
                namesList.RemoveAt(i);
                i--;
            }
        }
    }
}
