/*
 * Builds two balance rows in memory and prints them through BELTETORReport with a fresh Excel
 * agent. It then reopens the saved .xls with NPOI and checks the period cell and every printed
 * value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IntexReport.DataSource;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using WPFExcelReport;
using Xunit;

namespace BELTETOR.Tests
{
    /// <summary>
    /// The print job as GenerateReport joins it, read back with NPOI.
    /// </summary>
    public class PrintTests
    {
        [Fact]
        public void ReportHoldsThePeriodAndEachBalanceRow()
        {
            // No connection or service client is supplied, so printing runs from dsSource alone.
            Dictionary<string, object> dicParamater = new Dictionary<string, object> { { "Company", "ZENVAREL" }, { "ExcelFile", "" } };
            SetData src = new SetData();
            src.CN_GMBALANCE.Rows.Add(src.CN_GMBALANCE.NewCN_GMBALANCERow());
            src.CN_GMBALANCE.Rows.Add(src.CN_GMBALANCE.NewCN_GMBALANCERow());
            string[] columns = { "GMLO", "GMGDES", "GMGART", "GMGVAR", "GMGCOLOR", "GMPARTIE", "GMSTARTQTY", "GMEXPOUT", "GMEXPIN", "GMELSEIN", "GMENDQTY" };
            for (int r = 0; r < 2; r++)
            {
                // The first six columns get text such as "GMLO1", and the rest get 10*r+c, so row
                // 1's GMSTARTQTY (c = 6) is 16.
                for (int c = 0; c < columns.Length; c++)
                    src.CN_GMBALANCE.Rows[r][columns[c]] = c < 6 ? (object)(columns[c] + r) : (decimal)(10 * r + c);
            }

            BELTETORReport report = new BELTETORReport(dicParamater);
            report.dsSource = src;
            report.PrintType = "OpenExcel";
            report.exAgent = new BELTETORData(dicParamater).exAgent;
            report.WriteExcelReport("EXCEL", "20240101", "20240131");

            // The file name uses today's date, not the report period.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Report", "Financial",
                "委外收发存_" + DateTime.Now.ToString("yyyyMMdd") + ".xls");
            ISheet sheet;
            using (FileStream stream = File.OpenRead(file))
            {
                sheet = new HSSFWorkbook(stream).GetSheetAt(0);
            }
            // Cell C1 holds start and end joined by a hyphen.
            Assert.Equal("20240101-20240131", sheet.GetRow(0).GetCell(2).StringCellValue);
            for (int r = 0; r < 2; r++)
            {
                // Source row r lands on sheet row 7+r, from column A in the array's order. The
                // values are compared as text, so 16 must be written as "16".
                Assert.Equal(columns.Select(c => src.CN_GMBALANCE.Rows[r][c].ToString()),
                    Enumerable.Range(0, columns.Length).Select(c => sheet.GetRow(6 + r).GetCell(c).StringCellValue));
            }
        }
    }
}
