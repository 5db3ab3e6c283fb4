/*
 * Opens meridian.xlsx from the Art/table folder, loads its first sheet and walks the rows after
 * the header, passing over rows whose second cell is empty. It then returns the MeridianData list
 * created here.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class MeridianExcel
{
    public static string ExcelName = "meridian.xlsx";

    public static List<MeridianData> SelectMeridianDataTable()
    {
        FileStream stream = File.Open(FilePath(ExcelName), FileMode.Open, FileAccess.Read, FileShare.Read);
        var excelReader = Excel.ExcelReaderFactory.CreateOpenXmlReader(stream);
        var ds = excelReader.AsDataSet();
        stream.Close();
        System.Data.DataRowCollection rows = ds.Tables[0].Rows;

        List<MeridianData> mds = new List<MeridianData>();

        for (int i = 1; i < rows.Count; i++)
        {
            if ( rows[i][1].ToString() == string.Empty)
            {
                continue;
            }
        }

        return mds;
    }

    public static string FilePath(string name)
    {
        // This is the same folder layout that PointExcel and DiseaseLibraryExcel build.
        return Application.dataPath + "/Art/table/" + name;
    }
}
