/*
 * A WPF document page that reads a date range and three text filters from its controls, loads
 * matching records through BELTETORData and writes an Excel report through BELTETORReport. SetUp
 * must run first, since it takes the Oracle connection and service proxy from the parameter
 * dictionary and fills the date boxes with today. The query button stores the criteria in the
 * single row dwUI and merges the result into the "dataSource" resource. Printing reads that row
 * and that resource, so it does nothing until a query has run.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Data;
using System.Data.OracleClient;

using ReflectionStudio.Core.Helpers;
using ReflectionStudio.Core.Events;
using ReflectionStudio.Components.UserControls;
using IntexReport.DataSource;
using ExcelX.ExcelLib;
namespace WPFExcelReport
{
    /// <summary>
    /// BELTETOR.xaml 的交互逻辑
    /// </summary>
    public partial class BELTETOR : DocumentBase
    {
        public System.Data.OracleClient.OracleConnection OracleDB;
        public IntexReptServBLClient proxy;
        private Dictionary<string, object> dicParamater;
        private BELTETORData m_Data;
        private BELTETORData m_DataX;
        public System.Data.DataSet setResult;
        private DataRow dwUI;
        private BELTETORReport m_rpt;
        bool flagstartmtr;
        private ExcelAgent m_exAgent;
        private DataTable tableUI;
        private string LASTINVDATE;
        /// <summary>
        /// Looked up on each access. The query clears and fills this resource and the report reads
        /// from it, so both work on the same data set.
        /// </summary>
        private IntexReport.DataSource.SetData src
        {
            get
            {
                return (SetData)this.TryFindResource("dataSource");
            }
        }

        /// <summary>
        /// Reads the current text of the box named "txtlo" at each access, so the value is taken
        /// when the query runs, not at setup.
        /// </summary>
        private string LO
        {
            get
            {
                return (((System.Windows.Controls.TextBox)(this.FindName("txtlo"))).Text.ToString());
            }
        }
        private string LB
        {
            get
            {
                return (((System.Windows.Controls.TextBox)(this.FindName("txtlb"))).Text.ToString());
            }
        }

        private string ABTYPE
        {
            get
            {
                return (((System.Windows.Controls.TextBox)(this.FindName("txtabtype"))).Text.ToString());
            }
        }
        int ThreadCount = 0;
        int finishedcount = 0;
        int totalrecord = 0;
        public System.Data.OracleClient.OracleCommand orlReadCommand = new System.Data.OracleClient.OracleCommand();

        System.Data.DataSet setANINFOR = new System.Data.DataSet();

        public BELTETOR()
        {
            InitializeComponent();
            this.Name = "委外收发存";
            this.Title = "委外收发存";
        }

        /// <summary>
        /// Expects the keys "OracleDB" and "proxy" in dicParamater. Any exception is only logged,
        /// which can leave later fields unset.
        /// </summary>
        public override void SetUp(  Dictionary<string, object> dicParamater)
        {
            try
            {
                base.SetUp(dicParamater);

                this.dicParamater = dicParamater;

                this.OracleDB = (System.Data.OracleClient.OracleConnection)dicParamater["OracleDB"];
                this.proxy = (IntexReptServBLClient)dicParamater["proxy"];
                this.orlReadCommand = OracleDB.CreateCommand();
                this.orlReadCommand.Parameters.Add("OrdNum", OracleType.NVarChar).Value = "";
                m_Data = new BELTETORData(this.OracleDB, this.proxy,"        ");
                // Holds the query criteria as one row. Its INVDATE column is never filled here.
                this.tableUI = new DataTable("UIData");
                this.tableUI.Columns.Add("INVDATE", typeof(System.String));
                this.tableUI.Columns.Add("STARTDATE", typeof(System.String));
                this.tableUI.Columns.Add("ENDDATE", typeof(System.String));
                this.tableUI.Columns.Add("LO", typeof(System.String));
                this.tableUI.Columns.Add("LB", typeof(System.String));
                this.tableUI.Columns.Add("ABTYPE", typeof(System.String));

                // Puts "00" before the month and passes length 2 to m_Data.Right, so month 3 goes
                // in as "003". The day below gets no such prefix here. The query prefixes it
                // later.
                this.txtBMONTH.Text = m_Data.Right("00" + System.DateTime.Now.Month.ToString(), 2);
                this.txtBYEAR.Text = System.DateTime.Now.Year.ToString();
                this.txtBDAY.Text = System.DateTime.Now.Day.ToString();

                this.txtEMONTH.Text = m_Data.Right("00" + System.DateTime.Now.Month.ToString(), 2);
                this.txtEYEAR.Text = System.DateTime.Now.Year.ToString();
                this.txtEDAY.Text = System.DateTime.Now.Day.ToString();

                flagstartmtr = false;


            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }

        private void btnQuery_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // AcceptChanges after Clear keeps the removed rows from staying as pending changes
                // in the shared resource before new data is merged in.
                finishedcount = 0;
                src.Clear();
                src.AcceptChanges();

                string startYear = this.txtBYEAR.Text.ToString();
                string startMonth = m_Data.Right("00" + this.txtBMONTH.Text.ToString(), 2);
                string startDay = m_Data.Right("00" + this.txtBDAY.Text.ToString(), 2);
               
                string endYear = this.txtEYEAR.Text.ToString();
                string endMonth = m_Data.Right("00" + this.txtEMONTH.Text.ToString(), 2);
                string endDay = m_Data.Right("00" + this.txtEDAY.Text.ToString(), 2); 

                // Joins the year, then the month, then the day into one string. The month and day
                // go through the same "00" and Right step a second time.
                string strInvDateStart = startYear + m_Data.Right("00" + startMonth, 2) + m_Data.Right("00" + (startDay.ToString().Trim()), 2);
                string strInvDateEnd = endYear + m_Data.Right("00" + endMonth, 2) + m_Data.Right("00" + (endDay.ToString().Trim()), 2);

                // Clearing first keeps exactly one criteria row. dwUI stays in the field so
                // GenerateReport can reuse the same dates.
                this.tableUI.Clear();
                dwUI = this.tableUI.NewRow();
                dwUI["STARTDATE"] = strInvDateStart;
                dwUI["ENDDATE"] = strInvDateEnd;
                dwUI["LO"] = this.LO;
                dwUI["LB"] = this.LB;
                dwUI["ABTYPE"] = this.ABTYPE;
               
                this.tableUI.Rows.Add(dwUI);
                // SetUp sets this flag to false and nothing in this class changes it, so the data
                // class always gets false from here.
                m_Data.flagstartmtr = flagstartmtr;
                using (new LongOperation(this, "读取符合条件的记录"))
                {
                    setResult = m_Data.GetData( dwUI);
                    // Merges into the resource rather than replacing it, so anything bound to
                    // "dataSource" sees the new rows.
                    src.Merge(setResult);
                }

            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
            }
        }
        /// <summary>
        /// Returns without output until a query has set dwUI. Each call builds a new data object
        /// from the parameters only to get its Excel agent. It hides that agent's application and
        /// hands the same agent to the report, so the report writes into that hidden instance.
        /// </summary>
        public void GenerateReport( string PrintType)
        {
            if (dwUI == null)
                return;
            m_DataX = new BELTETORData(this.dicParamater);
            m_DataX.exAgent._app.Visible = false;
            m_DataX.OracleDB = this.OracleDB;
            m_DataX.proxy = this.proxy;
            m_rpt = new BELTETORReport(this.dicParamater);
            m_rpt.dsSource = this.src;
            m_rpt.PrintType = PrintType;
            m_rpt.exAgent = m_DataX.exAgent;
            // The date range comes from the criteria row saved by the last query, not from the
            // boxes as they are now.
            m_rpt.WriteExcelReport("EXCEL", dwUI["STARTDATE"].ToString(), dwUI["ENDDATE"].ToString());

        }
           
        /// <summary>
        /// Sends the print type "OpenExcel" to GenerateReport.
        /// </summary>
        private void btnPrint_Click(object sender, RoutedEventArgs e)
        {
            string PrintType = "OpenExcel";
            GenerateReport( PrintType);
        }
    }
}
