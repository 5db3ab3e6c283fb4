using System.Collections.Generic;

/// <summary>
/// Splits the list cells of the tables. Items are separated by commas, e.g. "3,5,8"; GetIntArray
/// also splits a date's parts, e.g. "1990-5-12".
/// </summary>
public class TableHelp
{
    public static List<int> GetIntArray(string str)
    {
        List<int> list = new List<int>();
        string[] items = str.Split(',', '-');
        for (int i = 0; i < items.Length; i++)
        {
            list.Add(int.Parse(items[i]));
        }
        return list;
    }

    public static List<string> GetStringArray(string str)
    {
        return new List<string>(str.Split(','));
    }

    public static List<string> GetStrArray(string str)
    {
        return GetStringArray(str);
    }
}
