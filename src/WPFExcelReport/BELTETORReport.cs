/*
 * Builds a dated stock movement workbook from a standard template. The constructor fixes which
 * eleven fields are written and in what order. WriteExcelReport opens the template, deletes any
 * same-day output file and creates the new sheet. It then writes the date range into the header
 * and calls FillInExcelData. That method writes one row per CN_GMBALANCE record before the base
 * class handles output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using ReflectionStudio.Core.Events;
using ReflectionStudio.Core;

namespace WPFExcelReport
{
    public class BELTETORReport : BaseReport
    {
        string strCompany = "ZENVAREL";
        string strExcelFile = "";
        string sheetName = "";
        string Standard = "GBMOV";

        public BELTETORReport()
        { }

        /// <summary>
        /// Missing "Company" or "ExcelFile" keys make the dictionary lookup throw
        /// KeyNotFoundException, and a null value throws on ToString.
        /// </summary>
        public BELTETORReport(Dictionary<string, object> dicParamater)
            : base(dicParamater)
        {
            strCompany = dicParamater["Company"].ToString().Trim();
            strExcelFile = dicParamater["ExcelFile"].ToString().Trim();
            strExcelFile = "GALMETRA\\GALMETRAInventory.xls";
            //设置需要写入到Excel的字段顺序
            base.columns.Add("GMLO");
            base.columns.Add("GMGDES");
            base.columns.Add("GMGART");
            base.columns.Add("GMGVAR");
            base.columns.Add("GMGCOLOR");
            base.columns.Add("GMPARTIE");
            base.columns.Add("GMSTARTQTY");
            base.columns.Add("GMEXPOUT");
            base.columns.Add("GMEXPIN");
            base.columns.Add("GMELSEIN");
            base.columns.Add("GMENDQTY");
        }
        string filePath = System.IO.Path.Combine(PathHelper.ApplicationPath, "Report\\ZENVAREL\\ZENVARELPlanningReport.xls");
        //填充Excel Sheet
        public void FillInExcelData(System.Collections.ArrayList columns, DataSet setSource, int xStart = 7, int yStart = 1)
        {
            // An error is traced and passed on, so WriteExcelReport does not save a partly filled sheet.
            try
            {
                // xIndex advances once per record and yIndex once per field, so with the defaults
                // the third record's GMGART value goes to (9, 3).
                int xIndex = xStart;
                int yIndex = yStart;
                DataTable dt = setSource.Tables["CN_GMBALANCE"];
                foreach (DataRow dr in dt.Rows)
                {
                    // Resetting yIndex makes every record start again at the first column instead
                    // of continuing to the right of the previous one.
                    yIndex = yStart;
                    foreach (string col in columns)
                    {
                        // A field name missing from the table makes dr[col] throw, which the catch
                        // below traces and rethrows.
                        exAgent.SetCellValue(xIndex, yIndex, dr[col].ToString(), false);
                        yIndex++;
                    }
                    xIndex++;
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
                throw;
            }
        }

        //写入Excel
        public void WriteExcelReport(string fileType, string STARTDATE, string ENDDATE)
        {
            try
            {
                #region Excel 标准模式
                string strDifferFile = "";
                string sheetName = "EXGBMOV";
                strExcelFile = "GALMETRA\\GALMETRAStandard.xls";

                string filePath = System.IO.Path.Combine(PathHelper.ApplicationPath, "Report\\" + strExcelFile);
                exAgent.Open(filePath);

                ///预置Company标识
                exAgent.Company = strCompany;
                exAgent.strExcelFile = strExcelFile;

                // The file name holds only the date, so a second run on the same day targets the
                // same path, and the existing file is deleted before the sheet is created.
                string strDate = DateTime.Now.ToString("yyyyMMdd");
                strDifferFile = "Financial\\委外收发存_" + strDate + ".xls";
                string strFileCreate = System.IO.Path.Combine(PathHelper.ApplicationPath, "Report\\" + strDifferFile);

                // With a colon-separated time such as 14:05, removing the colons gives "1405".
                string strTime = DateTime.Now.ToShortTimeString().Replace(":", "");

                if (System.IO.File.Exists(strFileCreate))
                {
                    System.IO.File.Delete(strFileCreate);
                }
                exAgent.CreateNewSheet(strDifferFile, sheetName, strTime, "", "");

                //更新Excel 表头变更日期
                exAgent.SetCellValue(1, 3, STARTDATE + "-" + ENDDATE, false);
                //填充Excel Sheet
                FillInExcelData(columns, dsSource);

                // This runs only after FillInExcelData returns, so the base output receives the
                // filled sheet.
                base.WriteExcelReport(PrintType);
                #endregion
            }
            catch (Exception ex)
            {
                // Errors here, including those rethrown by FillInExcelData, are traced and not
                // passed on to the caller.
                Tracer.Error(ex.StackTrace, ex);
            }
        }
    }
}
