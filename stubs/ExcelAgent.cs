// Stand-in for the Excel library ExcelX.ExcelLib.ExcelAgent, which drives Excel: it writes real .xls
// files through NPOI, and its _app is the Excel stand-in of ExcelApplication.cs.
using System.IO;
using Microsoft.Office.Interop.Excel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using ReflectionStudio.Core;

namespace ExcelX.ExcelLib
{
    public class ExcelAgent
    {
        public _Application _app = new Application();
        public string Company;
        public string strExcelFile;
        private HSSFWorkbook workbook;
        private ISheet sheet;
        private string fileCreate;

        /// <summary>Reads the template workbook.</summary>
        public void Open(string filePath)
        {
            using (FileStream stream = File.OpenRead(filePath))
            {
                workbook = new HSSFWorkbook(stream);
            }
        }

        /// <summary>
        /// Makes the opened template the new workbook Report\fileName: its one sheet, named
        /// newSheetName, is the template's sheet sheetName.
        /// </summary>
        public void CreateNewSheet(string fileName, string sheetName, string newSheetName, string strPara1, string strPara2)
        {
            fileCreate = Path.Combine(PathHelper.ApplicationPath, "Report\\" + fileName);
            int index = workbook.GetSheetIndex(sheetName);
            for (int i = workbook.NumberOfSheets - 1; i >= 0; i--)
            {
                if (i != index)
                    workbook.RemoveSheetAt(i);
            }
            workbook.SetSheetName(0, newSheetName);
            sheet = workbook.GetSheetAt(0);
        }

        /// <summary>Writes text into the new sheet; row and column count from 1.</summary>
        public void SetCellValue(int row, int column, string value, bool isFormula)
        {
            IRow sheetRow = sheet.GetRow(row - 1) ?? sheet.CreateRow(row - 1);
            (sheetRow.GetCell(column - 1) ?? sheetRow.CreateCell(column - 1)).SetCellValue(value);
        }

        /// <summary>Saves the new workbook to its file, making the folder when it is missing.</summary>
        public void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(fileCreate));
            using (FileStream stream = File.Create(fileCreate))
            {
                workbook.Write(stream);
            }
        }
    }
}
