/*
 * Text lookup and objective strings for the UI. InitString loads a table named after the chosen
 * language into a shared dictionary. GetText returns the table's entry for a key, the key itself
 * when it is missing, or "None" before any table is loaded. The objective builders produce text
 * such as "Kill 5 <name>", with an optional colored suffix.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

public class StringUtil
{
    public static string[] MultiLanguageTable = { "English", "Other" };
    public enum LanguageType
    {
        //对应上面MultiLanguageTable 中的顺序
        English,
    }
    private static Dictionary<string, string> GeneralContentDictionary;
    private static StringBuilder stringBuilder = new StringBuilder(1024);
    public static void InitString(LanguageType languageType)
    {
        // The enum value indexes MultiLanguageTable, so English loads the table named "English".
        string fileName = MultiLanguageTable[(int)languageType];
        DataReader.LoadTable(fileName, out GeneralContentDictionary);
    }
    public static string GetText(string source)
    {
        string strRet = null;
        if (GeneralContentDictionary == null)
            return "None";
        if (!GeneralContentDictionary.TryGetValue(source, out strRet))
            return source;
        else
            return strRet;
    }

    /// <summary>
    /// 报告上需要显示的文本
    /// </summary>
    public static string GetObjectInfoStr(LevelManager levelManager)
    {
        LevelData levelData = levelManager.LevelData;
        AnimalData animalData = DataManager.GetAnimData(levelData.target);
        return GetObjectInfoStr(levelData, animalData);
    }
    public static string GetObjectInfoStr(LevelData levelData, AnimalData animalData)
    {
        string objInfoStr;
        // goal is also passed to GetDisplayName, so the displayed name can depend on the count.
        objInfoStr = "Kill " + levelData.goal.ToString() + " " + animalData.GetDisplayName(levelData.goal);
        if (!string.IsNullOrEmpty(levelData.OrgameName))
            objInfoStr = objInfoStr + " with a " + "[65ea37]" + levelData.OrgameName + "[-]" + " shot";
        return objInfoStr;
    }
    public static string GetPlayingObjectInfoStr(LevelManager levelManager)
    {
        LevelData levelData = levelManager.LevelData;
        AnimalData animalData = DataManager.GetAnimData(levelData.target);
        string objInfoStr = GetObjectInfoStr(levelData, animalData);
        // Appends progress as "(HitCount/goal)", e.g. "Kill 5 <name> (2/5)".
        objInfoStr = objInfoStr + " (" + levelManager.HitCount.ToString() + "/" + levelData.goal.ToString() + ")";
        return objInfoStr;
    }
}
