/*
 * Reads a disease library workbook from the project's Art/table folder into a list with one
 * DiseaseLibraryDic per sheet, named after the sheet. Each sheet's first row gives two image
 * names, and each later row gives one DiseaseData record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DiseaseLibraryExcel
{
    public static string ExcelName_1 = "diseaselibrary01.xlsx";
    public static string ExcelName_2 = "diseaselibrary02.xlsx";
    public static string ExcelName_3 = "diseaselibrary03.xlsx";
    public static List<DiseaseLibraryDic> SelectDiseaseLibraryTable(string excelName)
    {
        FileStream stream = File.Open(FilePath(excelName), FileMode.Open, FileAccess.Read, FileShare.Read);
        var excelReader = Excel.ExcelReaderFactory.CreateOpenXmlReader(stream);
        var ds = excelReader.AsDataSet();
        // AsDataSet has already read the whole workbook into memory, so the stream can be closed
        // before the rows are walked.
        stream.Close();
        List<DiseaseLibraryDic> dic = new List<DiseaseLibraryDic>();
        //遍历表
        for (int a = 0; a < ds.Tables.Count; a++)
        {
            string tableName = ds.Tables[a].TableName;
            DiseaseLibraryDic disDic = new DiseaseLibraryDic();
            disDic.name = tableName;
            disDic.dc = new List<DiseaseData>();
            //遍历每行
            System.Data.DataRowCollection rows = ds.Tables[a].Rows;
            for (int i = 0; i < rows.Count; i++)
            {
                // Row 0 is not a disease: its first two cells fill img1 and img2.
                if ( i == 0 )
                {
                    disDic.img1 = rows[i][0].ToString();
                    disDic.img2 = rows[i][1].ToString();
                }
                else
                {
                    DiseaseData d = new DiseaseData();
                    d.diseaseName = rows[i][0].ToString();
                    // Points are split on commas only, so "A,B" becomes two entries, and any
                    // spaces next to the commas stay in them.
                    d.points = rows[i][1].ToString().Split(',');
                    d.describe = rows[i][2].ToString();
                    disDic.dc.Add(d);
                }
            }
            dic.Add(disDic);
        }
        Debug.Log("dc size = " + dic.Count);
        return dic;
    }

    public static string FilePath(string name)
    {
        return Application.dataPath + "/Art/table/" + name;
    }
}
