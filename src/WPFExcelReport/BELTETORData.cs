/*
 * Builds a stock balance table for a period, with one row per lot and warehouse, from queries sent
 * through Connect2Proxy. GetData clears the shared setINV set and fills its CN_GMBALANCE table in
 * a fixed order. GetEndInv adds rows from the stock snapshot on the end date. GetStartInv then
 * writes start quantities into those rows or adds new ones, and GetMovement hands each grouped
 * movement to BalanceQty, which adds it to an in or out column. End rows must come first, because
 * the later steps look rows up by lot and warehouse.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.IO;
using System.Data.OracleClient;

using ReflectionStudio.Core;
using ReflectionStudio.Core.Events;
using IntexReport.DataSource;

namespace WPFExcelReport
{
    public class BELTETORData: BaseFunction
    {
        public bool flagstartmtr = false;
        public bool flagRegenerateLastMonthData = false;
        private ArrayList ListTris = new ArrayList();
        private string fileGBDATINV = Path.Combine(PathHelper.ApplicationPath, @"Report\Financial\GBDATINV.xml");
        /// <summary>
        /// This is the balance set that every loader reads and writes. GetData clears it at the
        /// start and returns it, so it holds the rows of the last query run.
        /// </summary>
        private SetData setINV = new SetData();
        public int ThreadCount = 0;

        public BELTETORData() { }
        public BELTETORData(Dictionary<string, object> DicGlobalPara)
            :base(DicGlobalPara){}
        /// <summary>
        /// Both constructors with arguments pass them to BaseFunction unchanged; the user ID
        /// defaults to eight spaces.
        /// </summary>
        public BELTETORData(OracleConnection _myConnection, IntexReptServBLClient _proxy, string userID="        ")
            :base(_myConnection, _proxy, userID) { }
        /// <summary>
        /// get the start balance of movement
        /// 获得月初结存量量
        /// </summary>
        /// <param name="dwProperty"></param>
        public void GetStartInv(DataRow dwProperty)
        {
            DataSet ds = new DataSet();
            DataTable dt = null;
            string warehouseFI = "FI";
            string startDate, endDate;
            string startBalanceDate = "";
            startDate = dwProperty["STARTDATE"].ToString().Trim();
            endDate = dwProperty["ENDDATE"].ToString().Trim();
            // startBalanceDate is the start date as returned by GetDateAddDays with a zero day
            // offset, and it is the ICCGLDAT value the snapshot query matches.
            startBalanceDate = GetDateAddDays(startDate, 0);
            try
            {
                SetData setTemp = new SetData();
                string endBalanceDate = GetDateAddDays(endDate, 0);
                OracleCommand _myCommand = OracleDB.CreateCommand();
                // Rows take the column shape of CN_GMBALANCE. Characters 0-3, 4-5 and 6-7 of the
                // end balance date fill GMJJJJ, GMMM and GMTT, and only GMSTARTQTY carries a
                // quantity. Stock is summed per GPGART, GPGVAR, GPGFARBE, lot and warehouse, with
                // warehouse FI left out, and scaled by 0.001, so 12500 becomes 12.5. A date
                // shorter than eight characters makes Substring throw, and the catch below only
                // logs it.
                _myCommand.CommandText = "SELECT '00' AS GMMANDANT,'" + endBalanceDate.Substring(0, 4) + "' AS GMJJJJ,'" + endBalanceDate.Substring(4, 2) + "' AS GMMM,'" + endBalanceDate.Substring(6, 2) + "' AS GMTT," +
                    "ICCGLLO AS GMLO,MAX(ICCGLLB) AS GMLB, GPGART AS GMGART,GPGVAR AS GMGVAR,GPGFARBE AS GMGCOLOR,MAX(GSGARNBEZ) AS GMGDES," +
                    " ICCGLPARTIE AS GMPARTIE,ICCGLPARTIE AS GMBATCH,SUM( ICCGLBSTKG) *0.001 AS GMSTARTQTY,0 AS GMEKIN ,0 AS GMELSEIN," +
                    "0 AS GMABOUT ,0 AS  GMYJOUT,0 AS GMEXDYEOUT ,0 AS GMDEVOUT,0 AS GMEKOUT,0 AS GMENDQTY,0 AS GMEXPOUT,0 AS GMEXPIN ," +
                    "0 AS GMABYARN ,0 AS GMYJYARN  ,0 AS GMDYEDYARN,0 AS GMENDDAT,0 AS GMSTARTDAT," +
                    "' ' AS GMREMARK  FROM ICC_GLLG LEFT JOIN GPDAT ON ICCGLPARTIE=GPPARTIE LEFT JOIN GSDAT ON " +
                    "GSART=GPGART AND GSVAR=GPGVAR  WHERE ICCGLDAT='" + startBalanceDate.Replace("'", "''") + "' AND ICCGLLO<>'" + warehouseFI + "' " +
                   " GROUP BY GPGART,GPGVAR,GPGFARBE,ICCGLPARTIE,ICCGLLO ORDER BY 1,2,3,4,5,6,7"; 
                // Renaming the first table to CN_GMBALANCE lets Merge put its rows into the typed
                // table of setTemp, because DataSet.Merge matches tables by name.
                ds = Connect2Proxy(_myCommand);
                if (ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                    dt.TableName = "CN_GMBALANCE";
                }
                setTemp.Merge(ds);

                DataRow dwTemp = null;
                foreach (SetData.CN_GMBALANCERow dwX in setTemp.CN_GMBALANCE.Rows)
                {
                    //如果期初存在该批号，则看主表是否存在该批记录，如果不是，则增加一行期末为0的记录；若是，则
                    //将期初的数量赋值到该记录，有可能该批期初的库存在数据库中无记录，此时库存为0
                    dwTemp = null;
                    // The loop keeps the last row with the same lot and warehouse. Values are
                    // compared as strings without trimming, so differences in padding give no
                    // match.
                    foreach (DataRow drow in setINV.CN_GMBALANCE.AsEnumerable().Where(dwX2 => dwX2["GMPARTIE"].ToString() == dwX["GMPARTIE"].ToString() &&
                        dwX2["GMLO"].ToString() == dwX["GMLO"].ToString()))
                    {
                        dwTemp = drow;
                    }
                    // A lot held at the start but not at the end gets a full copy of the start row
                    // with GMENDQTY 0. A matched row, which came from GetEndInv, takes only the
                    // start quantity.
                    if (dwTemp == null)
                    {
                        dwTemp = setINV.CN_GMBALANCE.NewCN_GMBALANCERow();
                        dwTemp.ItemArray = dwX.ItemArray;
                        dwTemp["GMENDQTY"] = 0;
                        setINV.CN_GMBALANCE.Rows.Add(dwTemp);
                    }
                    else dwTemp["GMSTARTQTY"] = dwX["GMSTARTQTY"];
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown, so GetData goes on to GetMovement with the
                // rows added so far.
                Tracer.Error(ex.StackTrace, ex);
            }
         }
         /// <summary>
         /// get the end balance of movement
         /// 获得期末结存量
         /// </summary>
         /// <param name="dwProperty"></param>
        public void GetEndInv(DataRow dwProperty)
        {
            DataSet ds = new DataSet();
            DataTable dt = null;
            string warehouseFI = "FI";
            string startDate, endDate;
            string endBalanceDate = "";
            startDate = dwProperty["STARTDATE"].ToString().Trim();
            endDate = dwProperty["ENDDATE"].ToString().Trim();
            endBalanceDate = GetDateAddDays(endDate, 0);
            //增加本期期末记录
            try
            {
                OracleCommand _myCommand = OracleDB.CreateCommand();
                // The query has the same shape as in GetStartInv, but it reads the end date and
                // puts the sum in GMENDQTY with GMSTARTQTY at zero; for example, 3000 summed
                // becomes 3.0.
                _myCommand.CommandText = "SELECT '00' AS GMMANDANT,'" + endBalanceDate.Substring(0, 4) + "' AS GMJJJJ,'" + endBalanceDate.Substring(4, 2) + "' AS GMMM,'" + endBalanceDate.Substring(6, 2) + "' AS GMTT," +
                    "ICCGLLO AS GMLO,MAX(ICCGLLB) AS GMLB, GPGART AS GMGART,GPGVAR AS GMGVAR,GPGFARBE AS GMGCOLOR,MAX(GSGARNBEZ) AS GMGDES," +
                    " ICCGLPARTIE AS GMPARTIE,ICCGLPARTIE AS GMBATCH,0 AS GMSTARTQTY,0 AS GMEKIN ,0 AS GMELSEIN," +
                    "0 AS GMABOUT ,0 AS  GMYJOUT ,0 AS GMEXDYEOUT ,0 AS GMDEVOUT,0 AS GMEKOUT,SUM( ICCGLBSTKG)*0.001 AS GMENDQTY,0 AS GMEXPOUT,0 AS GMEXPIN ," +
                    "0 AS GMABYARN ,0 AS GMYJYARN  ,0 AS GMDYEDYARN,0 AS GMENDDAT,0 AS GMSTARTDAT," +
                    "' ' AS GMREMARK  FROM ICC_GLLG LEFT JOIN GPDAT ON ICCGLPARTIE=GPPARTIE LEFT JOIN GSDAT ON " +
                    "GSART=GPGART AND GSVAR=GPGVAR  WHERE ICCGLDAT='" + endBalanceDate.Replace("'", "''") + "' AND ICCGLLO<>'" + warehouseFI + "' " +
                   " GROUP BY GPGART,GPGVAR,GPGFARBE,ICCGLPARTIE,ICCGLLO ORDER BY 1,2,3,4,5,6,7";
                ds = Connect2Proxy(_myCommand);
                if (ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                    dt.TableName = "CN_GMBALANCE";
                }
                DataRow dwTemp = null;
                // Each result row is copied into a new setINV row through ItemArray, which assigns
                // values by position, so the SELECT's column order must match the columns of
                // CN_GMBALANCE.
                foreach (DataRow dw in dt.Rows)
                {
                    dwTemp = setINV.CN_GMBALANCE.NewCN_GMBALANCERow();
                    dwTemp.ItemArray = dw.ItemArray;
                    setINV.CN_GMBALANCE.Rows.Add(dwTemp);
                }
            }
            catch (Exception ex)
            {
                // The error is logged only, and GetData then goes on to GetStartInv.
                Tracer.Error(ex.StackTrace, ex);
            }
            
        }
        /// <summary>
        /// get movement record
        /// 获得出入库记录
        /// </summary>
        /// <param name="dwProperty"></param>
        public void GetMovement(DataRow dwProperty)
        {
            DataSet ds = new DataSet();
            DataTable dt = null;
            string startDate,endDate;
            startDate = dwProperty["STARTDATE"].ToString().Trim();
            endDate = dwProperty["ENDDATE"].ToString().Trim();
            try
            {
                OracleCommand _myCommand = OracleDB.CreateCommand();
                // Movements are read from the start date inclusive to the end date exclusive,
                // summed per warehouse, lot and the codes BalanceQty branches on. Three kinds
                // pass. The first is order type K with GABBS 21, GABAUFKRS 00 and GABFC VV20. The
                // second is GABFC GB11 with GABBS 42. The third is GABAUFKRS ES or D7 with GABBS
                // 38, and only the first two leave out warehouse FI.
                _myCommand.CommandText = "SELECT GABLO,GABPARTIE,GABFC,GABBS,GABAUFTYP,GABLB,GABAUFKRS,SUM(GABKG) AS GABKG FROM GABEW " + 
                   " WHERE  GABBUCHDAT>='" + startDate.Replace("'", "''") + "' AND GABBUCHDAT<'" + endDate.Replace("'", "''") + "' AND " +
                   " ((GABAUFTYP = 'K' AND GABBS='21' AND GABAUFKRS = '00' AND GABFC ='VV20' AND GABLO<>'FI' ) OR " +
                   " (GABFC ='GB11' AND GABBS = '42' AND GABLO<>'FI' ) OR ((GABAUFKRS ='ES' OR GABAUFKRS = 'D7') AND GABBS = '38')) " +
                   "GROUP BY GABLO,GABPARTIE,GABFC,GABBS,GABAUFTYP,GABLB,GABAUFKRS";
                ds = Connect2Proxy(_myCommand);
                if (ds.Tables.Count > 0)
                {
                    dt = ds.Tables[0];
                    dt.TableName = "GABEW";
                    // Rows are folded into setINV one at a time, so an exception in BalanceQty
                    // stops the remaining rows.
                    foreach (DataRow dwGABEW in dt.Rows)
                    {
                        EventDispatcher.Instance.RaiseStatus("计算结存", StatusEventType.Doing);
                        BalanceQty(dwGABEW);
                    }
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
                // Unlike the two balance loaders, this rethrows, so GetData skips its success
                // status.
                throw;
            }
            

        }
        /// <summary>
        /// This finds the balance row for the movement's lot and warehouse, creating one when none
        /// exists. It then adds the movement quantity, divided by 1000, to the column its codes
        /// select.
        /// </summary>
        private void BalanceQty(DataRow dwGABEW)
        {
            //条件是:1、如果主表中存在该批次、该仓库则将出入库数量累加到该记录
            //       2、主表不存在则新增一条记录
            bool flagTemp = false;
            DataRow dwTemp = null;
            try
            {
                OracleCommand _myCommand = OracleDB.CreateCommand();
                string intexlot = dwGABEW["GABPARTIE"].ToString();
                string LO = dwGABEW["GABLO"].ToString();
                if (intexlot.Contains("37013"))
                {
                    flagTemp = false;
                }
                // The lot and the stored warehouse are trimmed before comparing, but the
                // movement's warehouse is not; as in GetStartInv, the last match wins.
                foreach (DataRow dwX in setINV.CN_GMBALANCE.AsEnumerable().Where(dwX => dwX["GMPARTIE"].ToString().Trim() == intexlot.Trim() 
                    && dwX["GMLO"].ToString().Trim() == LO) )
                {
                    dwTemp = dwX;
                }
                // A movement for a lot and warehouse with no balance row gets a new row with its
                // lot and warehouse; the other fields are filled only when GPDAT has the lot.
                if (dwTemp == null)
                {
                    flagTemp = true;
                    //不包含该批
                    dwTemp = setINV.CN_GMBALANCE.NewCN_GMBALANCERow();
                    dwTemp["GMLO"] = LO;
                    dwTemp["GMPARTIE"] = intexlot;
                    // GMGDES, GMGART, GMGVAR and GMGCOLOR come from GPDAT left-joined to GSDAT.
                    // Only the first result row is used, and the result is kept in the inherited
                    // setResult.
                    _myCommand.CommandText = "SELECT GPGART,GPGVAR,GPGFARBE,GPPARTIE,GSGARNBEZ FROM GPDAT " + 
                        " LEFT JOIN GSDAT ON GSART=GPGART AND GSVAR=GPGVAR " +
                        " WHERE GPPARTIE='" + intexlot.Replace("'", "''") + "'";
                    setResult = Connect2Proxy(_myCommand);
                    if (setResult.Tables.Count > 0)
                    {
                        if (setResult.Tables[0].Rows.Count > 0)
                        {
                            DataRow dtrowTemp = setResult.Tables[0].Rows[0];
                            dwTemp["GMGDES"] = dtrowTemp["GSGARNBEZ"];
                            dwTemp["GMGART"] = dtrowTemp["GPGART"];
                            dwTemp["GMGVAR"] = dtrowTemp["GPGVAR"];
                            dwTemp["GMGCOLOR"] = dtrowTemp["GPGFARBE"];
                            dwTemp["GMPARTIE"] = dtrowTemp["GPPARTIE"];
                            // Quantity columns are set to zero here so the additions below have a
                            // number to add to.
                            dwTemp["GMSTARTQTY"] = 0;
                            dwTemp["GMENDQTY"] = 0;
                            dwTemp["GMEKIN"] = 0;
                            dwTemp["GMELSEIN"] = 0;
                            dwTemp["GMABOUT"] = 0;
                            dwTemp["GMYJOUT"] = 0;
                            dwTemp["GMEXDYEOUT"] = 0;
                            dwTemp["GMDEVOUT"] = 0;
                            dwTemp["GMEKOUT"] = 0;
                            dwTemp["GMEXPOUT"] = 0;
                            dwTemp["GMEXPIN"] = 0;
                            dwTemp["GMABYARN"] = 0;
                            dwTemp["GMYJYARN"] = 0;
                            dwTemp["GMDYEDYARN"] = 0;
                            dwTemp["GMENDDAT"] = 0;
                            dwTemp["GMSTARTDAT"] = 0;
                        }
                    }
                }
                //性质
                string partieID = dwGABEW["GABPARTIE"].ToString().Trim();
                string LOID = dwGABEW["GABLO"].ToString().Trim();
                string typeID = dwGABEW["GABAUFTYP"].ToString().Trim();
                string AUFKRSID = dwGABEW["GABAUFKRS"].ToString().Trim();
                string BSID = dwGABEW["GABBS"].ToString().Trim();
                string FCID = dwGABEW["GABFC"].ToString().Trim();
                // The summed GABKG is divided by 1000 before it is added, so 2500 adds 2.5 to the
                // chosen column.
                decimal qtytemp = Convert.ToDecimal(dwGABEW["GABKG"].ToString()) / 1000;
                decimal qty = 0;
                // Each row the query lets through matches exactly one of the three checks, because
                // they need different GABBS codes: 21 goes to GMEXPOUT, 42 to GMELSEIN, and 38 to
                // GMEXPIN.
                if (typeID == "K" && BSID == "21")
                {
                    qty = Convert.ToDecimal(dwTemp["GMEXPOUT"].ToString());
                    dwTemp["GMEXPOUT"] = qty + qtytemp;
                }
                if (FCID == "GB11" && BSID == "42")
                {
                    //移库入
                    qty = Convert.ToDecimal(dwTemp["GMELSEIN"].ToString());
                    dwTemp["GMELSEIN"] = qty + qtytemp;
                }
                if (AUFKRSID == "ES" || AUFKRSID == "D7")
                {
                    //代表加工单
                    if (BSID == "38")
                    {
                        qty = Convert.ToDecimal(dwTemp["GMEXPIN"].ToString());
                        dwTemp["GMEXPIN"] = qty + qtytemp;
                    }
                }
            }
            catch (Exception ex)
            {
                Tracer.Error(ex.StackTrace, ex);
                flagTemp = false;
                throw;
            }
            finally
            {
                // A new row is added only when it was filled without an error; an error goes on
                // through GetMovement to GetData, so the query does not end as a success.
                if (flagTemp)
                {
                    setINV.CN_GMBALANCE.Rows.Add(dwTemp);
                }
            }
        }
        /// <summary>
        /// This runs one query for the period in the STARTDATE and ENDDATE columns of dwUI and
        /// returns setINV, whose CN_GMBALANCE table then holds the balance rows.
        /// </summary>
        public DataSet GetData(DataRow dwUI)
        {
            DataSet ds = new DataSet();
            DataSet dsTemp = new DataSet();
            try
            {
                EventDispatcher.Instance.RaiseStatus("查询开始", StatusEventType.Start);
                // Clearing first keeps rows from an earlier query out of this one.
                setINV.Clear();
                EventDispatcher.Instance.RaiseStatus("装载期末结存表", StatusEventType.Doing);
                // The order is fixed: end balances, then start balances, then movements, because
                // each later step updates rows the earlier ones added.
                GetEndInv(dwUI);
                EventDispatcher.Instance.RaiseStatus("装载期初结存表", StatusEventType.Doing);
                GetStartInv(dwUI);
                EventDispatcher.Instance.RaiseStatus("装载出入库记录", StatusEventType.Doing); 
                GetMovement(dwUI);
                EventDispatcher.Instance.RaiseStatus("计算结存", StatusEventType.Doing);
                ds.Merge(dsTemp);
                EventDispatcher.Instance.RaiseStatus("保存结存表", StatusEventType.Doing);  
                EventDispatcher.Instance.RaiseStatus("查询完成", StatusEventType.Successed);
            }
            catch (Exception ex)
            {
                // On an error the Successed status is not raised, and setINV is still returned
                // with whatever rows were added before the failure.
                Tracer.Error(ABPOS + ex.StackTrace, ex);
            }
            return setINV;
        }
    }
}
