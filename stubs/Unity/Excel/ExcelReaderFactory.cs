// Stands in for the Excel reader plug-in (namespace Excel) that the table import uses: it hands on
// to the ExcelDataReader package, and AsDataSet lays each sheet out as a DataTable of its cells.
using System.Data;
using System.IO;
using ExcelDataReader;

namespace Excel
{
    public static class ExcelReaderFactory
    {
        static ExcelReaderFactory()
        {
            // The package reads its fallback encoding (1252) from the code page provider.
            System.Text.Encoding.RegisterProvider(System.Text.CodePagesEncodingProvider.Instance);
        }

        public static ExcelOpenXmlReader CreateOpenXmlReader(Stream fileStream)
        {
            return new ExcelOpenXmlReader(ExcelDataReader.ExcelReaderFactory.CreateOpenXmlReader(fileStream));
        }
    }

    public class ExcelOpenXmlReader
    {
        private readonly IExcelDataReader reader;

        internal ExcelOpenXmlReader(IExcelDataReader reader)
        {
            this.reader = reader;
        }

        /// <summary>Every sheet as a table, one row per sheet row; empty cells read as "".</summary>
        public DataSet AsDataSet()
        {
            var set = new DataSet();
            do
            {
                var table = new DataTable(reader.Name);
                for (int i = 0; i < reader.FieldCount; i++) table.Columns.Add("Column" + i, typeof(object));
                while (reader.Read())
                {
                    var cells = new object[reader.FieldCount];
                    for (int i = 0; i < cells.Length; i++) cells[i] = reader.GetValue(i) ?? "";
                    table.Rows.Add(cells);
                }
                set.Tables.Add(table);
            } while (reader.NextResult());
            reader.Dispose();
            return set;
        }
    }
}
