/*
 * Finds the class or race that matches a SpecialCommand by scanning the configured parameter
 * lists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// キャラクアビリティ追加時に様々な初期パラメータを参照する
/// </summary>
public class InitParameterManager : MonoBehaviour
{
    // 職業
    public List<ClassParameter> ClassParameters = new List<ClassParameter>();

    // 種族
    public List<RaceParameter> RaceParameters = new List<RaceParameter>();

    /// <summary>
    /// Returns true and sets job to the index of the first entry whose ClassCommand matches, cast
    /// to ClassJob, so the list order must follow the enum. With no match, job is left as passed
    /// in.
    /// </summary>
    public bool GetClassJob(SpecialCommand command, ref ClassJob job)
    {
        bool isMatch = false;
        for (int i = 0; i < ClassParameters.Count; i++)
        {
            if (command == ClassParameters[i].ClassCommand)
            {
                isMatch = true;
                job = (ClassJob)i;
                break;
            }
        }
        return isMatch;
    }

    public bool GetRace(SpecialCommand command, ref Race race)
    {
        bool isMatch = false;
        for (int i = 0; i < RaceParameters.Count; i++)
        {
            if (command == RaceParameters[i].RaceCommand)
            {
                isMatch = true;
                race = (Race)i;
                break;
            }
        }
        return isMatch;
    }
}
