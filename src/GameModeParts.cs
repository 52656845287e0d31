/*
 * Keeps the prefab arrays of every mode, filled from outside, and exposes through a static field
 * the instance that last ran Awake. GenerateRandomPhrase loads the phrase database on first use.
 * It then returns a new dictionary with the keys phraseVal and phraseManNameVal from one random
 * row. The row comes from the Russian table when the system language is Russian, and from the
 * other table otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameDBDB_Data;

/// <summary>
/// Holds the prefabs of every mode and hands out sayings from the phrase database.
/// </summary>
public class GameModeParts : MonoBehaviour
{
    public static GameModeParts instance;

    public GameObject[] boards;
    public GameObject[] cylinders;
    public GameObject[] boardBlocks;
    public GameObject[] blocks;
    public GameObject[] particleSystems;
    public GameObject[] MerryChristmasBlocks;
    public GameObject[] Match3Blocks;
    public GameObject[] MatchRingsBlocks;
    public GameObject[] ThinkerBlocks;
    public GameObject[] ThinkerBlocks_GoalBlocks;

    private GameDB gameDB;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Loads the database once, from Resources/GameDB, and picks a random row of the table for
    /// the device language.
    /// </summary>
    public Dictionary<string, string> GenerateRandomPhrase()
    {
        // The database is created on the first call only. A load error is logged but the object is
        // kept, so later calls do not try to load again.
        if (gameDB == null)
        {
            gameDB = new GameDB("GameDB");
            System.Exception error = gameDB.Load("GameDB");
            if (error != null)
            {
                Debug.LogException(error);
            }
        }

        Dictionary<string, string> phrase = new Dictionary<string, string>();
        if (Application.systemLanguage == SystemLanguage.Russian)
        {
            List<SmartPhrases_ru> rows = gameDB.SmartPhrases_ruTable.GetRows().Values.ToList();
            // The int version of Random.Range excludes its max, so any row from 0 to Count-1 can
            // be picked.
            SmartPhrases_ru row = rows[Random.Range(0, rows.Count)];
            phrase["phraseVal"] = row.PhraseVal;
            phrase["phraseManNameVal"] = row.PhraseManNameVal;
        }
        else
        {
            List<SmartPhrases> rows = gameDB.SmartPhrasesTable.GetRows().Values.ToList();
            SmartPhrases row = rows[Random.Range(0, rows.Count)];
            phrase["phraseVal"] = row.PhraseVal;
            phrase["phraseManNameVal"] = row.PhraseManNameVal;
        }
        return phrase;
    }
}
