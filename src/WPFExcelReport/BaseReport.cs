/*
 * Holds the Excel agent, the source DataSet and the print type, which a derived report sets before
 * it prints.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using ExcelX.ExcelLib;

namespace WPFExcelReport
{
    public class BaseReport
    {
        public ArrayList columns = new ArrayList();
        public ExcelAgent exAgent;
        public DataSet dsSource;
        public string PrintType;

        public BaseReport() { }

        public BaseReport(Dictionary<string, object> dicParamater) { }

        /// <summary>
        /// Saves the report and, for "OpenExcel", shows it in Excel.
        /// </summary>
        public void WriteExcelReport(string PrintType)
        {
            // exAgent must be set first. The PrintType parameter decides here, not the field, and
            // only the exact "OpenExcel" shows Excel.
            exAgent.Save();
            if (PrintType == "OpenExcel")
            {
                exAgent._app.Visible = true;
            }
        }
    }
}
