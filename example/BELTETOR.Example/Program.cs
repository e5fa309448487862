using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using IntexReport.DataSource;
using WPFExcelReport;

namespace BELTETOR.Example
{
    /// <summary>
    /// Does the shell's part on a console: builds the parameters the document reads, then runs the
    /// query as btnQuery_Click does and the print as GenerateReport does.
    /// Arguments: the SQLite database file, the start date and the end date as yyyyMMdd.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            Dictionary<string, object> dicParamater = new Dictionary<string, object>
            {
                { "OracleDB", new OracleConnection() },
                { "proxy", new IntexReptServBLClient(args[0]) },
                { "Company", "ZENVAREL" },
                { "ExcelFile", "" }
            };

            BELTETORData m_Data = new BELTETORData((OracleConnection)dicParamater["OracleDB"], (IntexReptServBLClient)dicParamater["proxy"], "        ");
            DataTable tableUI = new DataTable("UIData");
            foreach (string name in new[] { "INVDATE", "STARTDATE", "ENDDATE", "LO", "LB", "ABTYPE" })
                tableUI.Columns.Add(name, typeof(string));
            DataRow dwUI = tableUI.NewRow();
            dwUI["STARTDATE"] = args[1];
            dwUI["ENDDATE"] = args[2];
            dwUI["LO"] = "";
            dwUI["LB"] = "";
            dwUI["ABTYPE"] = "";
            tableUI.Rows.Add(dwUI);
            SetData src = new SetData();
            src.Merge(m_Data.GetData(dwUI));
            foreach (DataRow row in src.CN_GMBALANCE.Rows)
                Console.WriteLine(string.Join(" | ", row.ItemArray));

            BELTETORReport m_rpt = new BELTETORReport(dicParamater);
            m_rpt.dsSource = src;
            m_rpt.PrintType = "OpenExcel";
            m_rpt.exAgent = new BELTETORData(dicParamater).exAgent;
            m_rpt.WriteExcelReport("EXCEL", args[1], args[2]);
        }
    }
}
