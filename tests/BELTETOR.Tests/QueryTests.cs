/*
 * Each test gets a fresh SQLite file built from intex.sql and two articles in GPDAT and GSDAT. It
 * adds stock snapshots to ICC_GLLG and movements to GABEW, runs BELTETORData.GetData through the
 * service client, and inspects CN_GMBALANCE. xUnit creates the class for each test and disposes it
 * afterwards, so rows never carry over.
 */
using System;
using System.Data;
using System.Data.OracleClient;
using System.IO;
using System.Linq;
using IntexReport.DataSource;
using Mono.Data.Sqlite;
using WPFExcelReport;
using Xunit;

namespace BELTETOR.Tests
{
    /// <summary>
    /// The query job as SetUp and btnQuery_Click join it, on a database made from stubs/intex.sql.
    /// </summary>
    public class QueryTests : IDisposable
    {
        /// <summary>
        /// The temp file starts empty, and SQLite opens a zero-length file as an empty database.
        /// </summary>
        private readonly string databasePath = Path.GetTempFileName();
        private readonly SqliteConnection connection;

        public QueryTests()
        {
            connection = new SqliteConnection("Data Source=" + databasePath);
            connection.Open();
            // intex.sql must be copied into the test output directory.
            Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "intex.sql")));
            Execute("INSERT INTO GPDAT VALUES (@p0, @p1, @p2, @p3)", "L1", "ART1", "V1", "RED");
            Execute("INSERT INTO GPDAT VALUES (@p0, @p1, @p2, @p3)", "L2", "ART2", "V2", "BLUE");
            Execute("INSERT INTO GSDAT VALUES (@p0, @p1, @p2)", "ART1", "V1", "COTTON 40S");
            Execute("INSERT INTO GSDAT VALUES (@p0, @p1, @p2)", "ART2", "V2", "POLY 30S");
        }

        public void Dispose()
        {
            connection.Dispose();
            File.Delete(databasePath);
        }

        private void Execute(string sql, params object[] values)
        {
            using (SqliteCommand command = connection.CreateCommand())
            {
                command.CommandText = sql;
                for (int i = 0; i < values.Length; i++)
                    command.Parameters.AddWithValue("@p" + i, values[i]);
                command.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The LB column is always LB1. Quantities come back divided by 1000, so 1000 becomes 1.
        /// </summary>
        private void Stock(string date, string lo, string lot, decimal kg)
        {
            Execute("INSERT INTO ICC_GLLG VALUES (@p0, @p1, @p2, @p3, @p4)", date, lo, "LB1", lot, kg);
        }

        private void Movement(string date, string lo, string lot, string fc, string bs, string auftyp, string aufkrs, decimal kg)
        {
            Execute("INSERT INTO GABEW VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, @p8)", date, lo, "LB1", lot, fc, bs, auftyp, aufkrs, kg);
        }

        /// <summary>
        /// Fills the UI row as the screen would, leaving INVDATE unset. With LO, LB and ABTYPE
        /// empty, rows from several warehouses come back.
        /// </summary>
        private SetData.CN_GMBALANCEDataTable Query(string startDate, string endDate)
        {
            DataTable tableUI = new DataTable("UIData");
            foreach (string name in new[] { "INVDATE", "STARTDATE", "ENDDATE", "LO", "LB", "ABTYPE" })
                tableUI.Columns.Add(name, typeof(string));
            DataRow dwUI = tableUI.NewRow();
            dwUI["STARTDATE"] = startDate;
            dwUI["ENDDATE"] = endDate;
            dwUI["LO"] = "";
            dwUI["LB"] = "";
            dwUI["ABTYPE"] = "";
            tableUI.Rows.Add(dwUI);
            BELTETORData data = new BELTETORData(new OracleConnection(), new IntexReptServBLClient(databasePath), "        ");
            // GetData's result must be a SetData, or the cast throws.
            return ((SetData)data.GetData(dwUI)).CN_GMBALANCE;
        }

        [Fact]
        public void LotWithStockAndOutToProcessingGivesOneBalanceRow()
        {
            Stock("20240101", "W1", "L1", 1000);
            Stock("20240131", "W1", "L1", 600);
            Movement("20240115", "W1", "L1", "VV20", "21", "K", "00", 400);

            // Trace: the start snapshot of 1000 gives GMSTARTQTY 1, the movement of 400 gives
            // GMEXPOUT 0.4, and the end snapshot of 600 gives GMENDQTY 0.6.
            DataRow row = Query("20240101", "20240131").Rows.Cast<DataRow>().Single();

            Assert.Equal("L1", row["GMPARTIE"]);
            Assert.Equal("COTTON 40S", row["GMGDES"]);
            Assert.Equal(1m, row["GMSTARTQTY"]);
            Assert.Equal(0.4m, row["GMEXPOUT"]);
            Assert.Equal(0.6m, row["GMENDQTY"]);
        }

        [Fact]
        public void TransferInAddsToElseInAndReceiptForNewLotAddsRow()
        {
            Stock("20240101", "W1", "L1", 1000);
            Stock("20240131", "W1", "L1", 1500);
            Movement("20240110", "W1", "L1", "GB11", "42", "", "", 500);
            Movement("20240120", "W2", "L2", "FE10", "38", "", "ES", 250);

            // Sorting by lot puts L1 before L2.
            DataRow[] rows = Query("20240101", "20240131").Select("", "GMPARTIE");

            Assert.Equal(2, rows.Length);
            Assert.Equal(0.5m, rows[0]["GMELSEIN"]);
            Assert.Equal(1.5m, rows[0]["GMENDQTY"]);
            // L2 gets 0.25 in GMEXPIN, yet GMENDQTY stays 0. The end quantity therefore comes from
            // the end-date snapshot, not from start plus movements.
            Assert.Equal(new object[] { "W2", "ART2", "V2", "BLUE", "POLY 30S", 0.25m, 0m, 0m },
                new[] { "GMLO", "GMGART", "GMGVAR", "GMGCOLOR", "GMGDES", "GMEXPIN", "GMSTARTQTY", "GMENDQTY" }.Select(c => rows[1][c]));
        }

        [Fact]
        public void MovementForLotMissingFromGPDATKeepsLotAndWarehouse()
        {
            // L9 has no GPDAT row, but the balance row still carries the lot and warehouse.
            Movement("20240120", "W3", "L9", "FE10", "38", "", "ES", 300);

            DataRow row = Query("20240101", "20240131").Rows.Cast<DataRow>().Single();

            Assert.Equal(new object[] { "W3", "L9", 0.3m }, new[] { "GMLO", "GMPARTIE", "GMEXPIN" }.Select(c => row[c]));
        }

        [Fact]
        public void WarehouseFIAndMovementsOnTheEndDateStayOut()
        {
            Stock("20240101", "FI", "L1", 1000);
            Stock("20240131", "FI", "L1", 1000);
            Stock("20240131", "W1", "L2", 300);
            Movement("20240110", "FI", "L1", "VV20", "21", "K", "00", 100);
            Movement("20240131", "W1", "L2", "VV20", "21", "K", "00", 200);

            // FI rows are left out entirely. W1 appears only through its end snapshot, because its
            // movement falls on the end date and is not counted.
            DataRow row = Query("20240101", "20240131").Rows.Cast<DataRow>().Single();

            Assert.Equal("W1", row["GMLO"]);
            Assert.Equal(0m, row["GMEXPOUT"]);
        }

        [Fact]
        public void EmptyDayFieldGivesNoRows()
        {
            Stock("20240101", "W1", "L1", 1000);

            // An end date with day 00 yields an empty table rather than an exception.
            Assert.Empty(Query("20240101", "20240100").Rows);
        }
    }
}
