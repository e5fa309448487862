/*
 * Shares a database connection, a report-service client and an Excel agent with the classes built
 * on it, and adds date and text helpers. The dictionary constructor creates only the Excel agent,
 * and the three-argument one only stores the connection and client, so querying and printing need
 * separate instances.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OracleClient;
using System.Globalization;
using ExcelX.ExcelLib;

namespace WPFExcelReport
{
    public class BaseFunction
    {
        public OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        public ExcelAgent exAgent;
        public DataSet setResult;
        public string ABPOS = "";

        public BaseFunction() { }

        public BaseFunction(Dictionary<string, object> DicGlobalPara)
        {
            exAgent = new ExcelAgent();
        }

        public BaseFunction(OracleConnection _myConnection, IntexReptServBLClient _proxy, string userID)
        {
            OracleDB = _myConnection;
            proxy = _proxy;
        }

        /// <summary>
        /// Runs the command's SQL through the report service.
        /// </summary>
        public DataSet Connect2Proxy(OracleCommand _myCommand)
        {
            // Only the command's text goes to the service, so any parameters set on the command
            // are not used.
            return proxy.GetDataSet(_myCommand.CommandText);
        }

        /// <summary>
        /// Adds days to a yyyyMMdd date; an impossible date throws.
        /// </summary>
        public string GetDateAddDays(string date, int days)
        {
            // The date is parsed with the invariant culture, so ("20240131", 1) gives "20240201".
            return DateTime.ParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture).AddDays(days).ToString("yyyyMMdd");
        }

        public string Right(string text, int length)
        {
            // Math.Max keeps the start at 0, so a length past the text returns it whole, e.g.
            // Right("ab", 5) is "ab".
            return text.Substring(Math.Max(0, text.Length - length));
        }
    }
}
