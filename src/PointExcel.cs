/*
 * Loads point data from workbooks in the Art/table folder. SelectPointDataTable turns the first
 * sheet of the full workbook into PointData rows, and SelectPointDataGroupTable turns the second
 * sheet of the other workbook into PointDataGroup rows. Both close the file once the data set is
 * read and start after the header row.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PointExcel
{
    public static string ExcelName = "Acupuncture_Animation.xlsx";
    public static string ExcelName_All = "Acupuncture_Animation_All.xlsx";

    //一般情况
    public static List<PointData> SelectPointDataTable(bool isAll)
    {
        FileStream stream;
        if ( isAll )
        {
            stream = File.Open(FilePath(ExcelName_All), FileMode.Open, FileAccess.Read, FileShare.Read);
        }
        else
        {
            // Only the full workbook is read. Passing false returns null, not an empty list.
            return null;
        }
        var excelReader = Excel.ExcelReaderFactory.CreateOpenXmlReader(stream);
        var ds = excelReader.AsDataSet();
        stream.Close();
        System.Data.DataRowCollection rows = ds.Tables[0].Rows;

        List<PointData> pds = new List<PointData>();

        for (int i = 1; i < rows.Count; i++)
        {
            // Rows with an empty second cell are skipped. In any other row, a non-numeric third
            // cell makes int.Parse throw.
            if ( rows[i][1].ToString() == string.Empty)
            {
                continue;
            }
            PointData pd = new PointData();

            pd.id = rows[i][0].ToString();
            pd.description_name = rows[i][1].ToString();
            pd.Animation_id = int.Parse(rows[i][2].ToString());
            pd.Animation_name = rows[i][3].ToString();
            // Columns 4 to 6 are not read into PointData.
            pd.URL = rows[i][7].ToString();
            pd.illustrate = rows[i][8].ToString();
            pd.image =  rows[i][9].ToString();
            pd.time = rows[i][10].ToString();
            pd.belong = rows[i][11].ToString();
            pds.Add(pd);
        }

        return pds;
    }

    //经络
    public static List<PointDataGroup> SelectPointDataGroupTable()
    {
        FileStream stream = File.Open(FilePath(ExcelName), FileMode.Open, FileAccess.Read, FileShare.Read);

        var excelReader = Excel.ExcelReaderFactory.CreateOpenXmlReader(stream);

        var ds = excelReader.AsDataSet();
        stream.Close();
        // Groups come from the second sheet (index 1) of ExcelName. These rows are not checked for
        // empty cells.
        System.Data.DataRowCollection rows = ds.Tables[1].Rows;

        List<PointDataGroup> pds = new List<PointDataGroup>();

        for (int i = 1; i < rows.Count; i++)
        {
            PointDataGroup pd = new PointDataGroup();

            pd.name = rows[i][0].ToString();
            // The split is on commas only, so "a, b" yields "a" and " b", with the leading space
            // kept in the second ID.
            pd.pointData = rows[i][1].ToString().Split(',');
            pd.animation_id = int.Parse(rows[i][2].ToString());
            pds.Add(pd);

        }

        return pds;
    }

    #region 生成 file path
    public static string FilePath(string name)
    {
        return Application.dataPath + "/Art/table/" + name;
    } 
    #endregion

}
