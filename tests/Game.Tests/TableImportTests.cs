/*
 * Builds small .xlsx workbooks on disk and checks that the point, point-group and disease-library
 * table readers parse them, and that asset bundles resolve to a path inside the Android package.
 * Each table test first calls FreshDataPath so that Application.dataPath points under
 * persistentDataPath, because Workbook derives its target folder from dataPath. Workbook writes
 * the four package parts and one worksheet part per sheet into a zip. Every cell is an inline
 * string, so no shared-string part is needed.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Security;
using Assets.Script.Utils;
using UnityEngine;
using Xunit;

public class TableImportTests
{
    /// <summary>Writes an .xlsx workbook into Application.dataPath/Art/table: one sheet per
    /// (name, rows), every cell an inline string.</summary>
    private static void Workbook(string file, params (string name, string[][] rows)[] sheets)
    {
        // The folder is derived from dataPath, so FreshDataPath must run first; CreateDirectory
        // does nothing when the folder already exists.
        string dir = Path.Combine(Application.dataPath, "Art", "table");
        Directory.CreateDirectory(dir);
        // Create mode opens the file with FileMode.CreateNew, so writing the same workbook name
        // twice into one data path throws.
        using var zip = ZipFile.Open(Path.Combine(dir, file), ZipArchiveMode.Create);
        // Each entry's writer is disposed before the next entry is created, since a ZipArchive in
        // Create mode allows only one open entry at a time.
        void Part(string path, string xml) { using var w = new StreamWriter(zip.CreateEntry(path).Open()); w.Write(xml); }
        const string main = "http://schemas.openxmlformats.org/spreadsheetml/2006/main";
        const string rel = "http://schemas.openxmlformats.org/officeDocument/2006/relationships";
        // Sheet overrides are numbered from 1 in argument order, matching the worksheet paths
        // written in the loop below.
        Part("[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/>"
            + string.Concat(sheets.Select((s, i) => $"<Override PartName=\"/xl/worksheets/sheet{i + 1}.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/>")) + "</Types>");
        Part("_rels/.rels", $"<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"r1\" Type=\"{rel}/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>");
        // Sheet names are inserted unescaped, so they must not contain XML special characters;
        // relationship ids s1, s2 and so on tie each sheet to its worksheet part.
        Part("xl/workbook.xml", $"<workbook xmlns=\"{main}\" xmlns:r=\"{rel}\"><sheets>" + string.Concat(sheets.Select((s, i) => $"<sheet name=\"{s.name}\" sheetId=\"{i + 1}\" r:id=\"s{i + 1}\"/>")) + "</sheets></workbook>");
        Part("xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\">" + string.Concat(sheets.Select((s, i) => $"<Relationship Id=\"s{i + 1}\" Type=\"{rel}/worksheet\" Target=\"worksheets/sheet{i + 1}.xml\"/>")) + "</Relationships>");
        // Cell references are the letter 'A'+c followed by r+1, so row r=2, column c=1 gives B3;
        // only 26 columns fit, and PointRow's 12 cells reach L.
        for (int i = 0; i < sheets.Length; i++)
            Part($"xl/worksheets/sheet{i + 1}.xml", $"<worksheet xmlns=\"{main}\"><sheetData>" + string.Concat(sheets[i].rows.Select((row, r) => $"<row r=\"{r + 1}\">"
                + string.Concat(row.Select((cell, c) => $"<c r=\"{(char)('A' + c)}{r + 1}\" t=\"inlineStr\"><is><t>{SecurityElement.Escape(cell)}</t></is></c>")) + "</row>")) + "</sheetData></worksheet>");
    }

    /// <summary>
    /// Redirects dataPath so the workbooks land in the session's persistent folder rather than in
    /// the project's assets.
    /// </summary>
    private static void FreshDataPath()
    {
        Session.Start();
        Application.dataPath = Path.Combine(Application.persistentDataPath, "Assets");
    }

    /// <summary>
    /// The first test reads these cells back: cell 2 as the name, cell 3 as the animation id, cell
    /// 9 as illustrate and cell 12 as belong.
    /// </summary>
    private static string[] PointRow(string id, string name, string animation) => new[] { id, name, animation, "act", "", "", "", "url", "说明", "img", "3", "dumai" };

    [Fact]
    public void PointsAndGroupsAreReadSkippingNamelessRows()
    {
        FreshDataPath();
        // The first row is a header and the "gap" row has an empty name, so two points are
        // expected; the gap row's non-numeric animation must not throw, so nameless rows are
        // skipped before the number is read.
        Workbook(PointExcel.ExcelName_All, ("points", new[] { PointRow("head", "名", "0"), PointRow("Zbaihui01", "百会", "6"), PointRow("gap", "", "x"), PointRow("Zrenzhong01", "人中", "7") }));
        // The groups workbook has a filler first sheet, so the expected group comes from the
        // second sheet; its first row is a header, and its point list keeps its written order.
        Workbook(PointExcel.ExcelName, ("a", new[] { new[] { "x" } }), ("groups", new[] { new[] { "name", "points", "anim" }, new[] { "醒神", "Zrenzhong01,Zbaihui01", "3" } }));
        // With false the reader is expected to return null even though the workbook exists.
        Assert.Null(PointExcel.SelectPointDataTable(false));
        var points = PointExcel.SelectPointDataTable(true);
        Assert.Equal(new[] { "Zbaihui01", "Zrenzhong01" }, points.Select(p => p.id));
        Assert.Equal((7, "人中", "dumai", "说明"), (points[1].Animation_id, points[1].description_name, points[1].belong, points[1].illustrate));
        var group = PointExcel.SelectPointDataGroupTable().Single();
        Assert.Equal(("醒神", 3), (group.name, group.animation_id));
        Assert.Equal(new[] { "Zrenzhong01", "Zbaihui01" }, group.pointData);
    }

    [Fact]
    public void ANonNumberAnimationStopsThePointLoad()
    {
        FreshDataPath();
        // The only data row has a named point with non-numeric animation text, and the reader is
        // expected to let the FormatException escape rather than skip the row.
        Workbook(PointExcel.ExcelName_All, ("points", new[] { PointRow("head", "名", "0"), PointRow("Zbaihui01", "百会", "六") }));
        Assert.Throws<FormatException>(() => PointExcel.SelectPointDataTable(true));
    }

    [Fact]
    public void EachDiseaseSheetIsALibraryEntryWithItsImagesFirst()
    {
        FreshDataPath();
        // Each sheet should become one library entry named after the sheet; its first row supplies
        // img1 and img2, and each later row is one disease of name, comma-separated points and
        // description.
        Workbook(DiseaseLibraryExcel.ExcelName_1,
            ("头面部", new[] { new[] { "tou1", "tou2" }, new[] { "头痛", "Ltaiyang01,Zbaihui01", "头部疼痛" } }),
            ("腹部", new[] { new[] { "fu1", "fu2" }, new[] { "腹痛", "Lzusanli01", "腹部疼痛" }, new[] { "便秘", "Ltianshu01", "大便不通" } }));
        var library = DiseaseLibraryExcel.SelectDiseaseLibraryTable(DiseaseLibraryExcel.ExcelName_1);
        Assert.Equal(new[] { "头面部", "腹部" }, library.Select(d => d.name));
        Assert.Equal(("fu1", "fu2"), (library[1].img1, library[1].img2));
        Assert.Equal(new[] { "腹痛", "便秘" }, library[1].dc.Select(d => d.diseaseName));
        Assert.Equal(new[] { "Ltaiyang01", "Zbaihui01" }, library[0].dc[0].points);
    }

    [Fact]
    public void AssetBundlesLieInTheAndroidPackage()
    {
        // On Android dataPath is the package file, and the expected bundle path is a jar URL into
        // its assets/Android folder with the bundle name appended.
        Application.dataPath = "/data/app/base.apk";
        Assert.Equal("jar:file:///data/app/base.apk!/assets/Android/point_data", AssetBundleHelper.GetAssetsBundlesPath(AssetBundleHelper.POINT_DATA));
    }
}
