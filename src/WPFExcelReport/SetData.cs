/*
 * Typed DataSet with one table, CN_GMBALANCE, whose rows are CN_GMBALANCERow because the table
 * overrides GetRowType and NewRowFromBuilder. The columns are text identifiers first, then decimal
 * quantities, then GMREMARK. Merge fills it by table and column name.
 */
using System;
using System.Data;

namespace IntexReport.DataSource
{
    /// <summary>
    /// The typed DataSet of the document: CN_GMBALANCE holds one balance row per lot and warehouse,
    /// its columns in the order of the balance queries' SELECT list.
    /// </summary>
    public class SetData : DataSet
    {
        public SetData()
        {
            DataSetName = "SetData";
            Tables.Add(new CN_GMBALANCEDataTable());
        }

        public CN_GMBALANCEDataTable CN_GMBALANCE
        {
            // The constructor always adds this table, so the lookup by name and the cast succeed.
            get { return (CN_GMBALANCEDataTable)Tables["CN_GMBALANCE"]; }
        }

        public class CN_GMBALANCEDataTable : DataTable
        {
            public CN_GMBALANCEDataTable()
                : base("CN_GMBALANCE")
            {
                foreach (string name in new[] { "GMMANDANT", "GMJJJJ", "GMMM", "GMTT", "GMLO", "GMLB", "GMGART", "GMGVAR",
                    "GMGCOLOR", "GMGDES", "GMPARTIE", "GMBATCH" })
                {
                    Columns.Add(name, typeof(string));
                }
                foreach (string name in new[] { "GMSTARTQTY", "GMEKIN", "GMELSEIN", "GMABOUT", "GMYJOUT", "GMEXDYEOUT", "GMDEVOUT",
                    "GMEKOUT", "GMENDQTY", "GMEXPOUT", "GMEXPIN", "GMABYARN", "GMYJYARN", "GMDYEDYARN", "GMENDDAT", "GMSTARTDAT" })
                {
                    // A new row holds 0 in every quantity column rather than DBNull.
                    Columns.Add(name, typeof(decimal)).DefaultValue = 0m;
                }
                Columns.Add("GMREMARK", typeof(string));
            }

            public CN_GMBALANCERow NewCN_GMBALANCERow()
            {
                // The cast holds because NewRowFromBuilder builds every row of this table.
                return (CN_GMBALANCERow)NewRow();
            }

            protected override Type GetRowType()
            {
                return typeof(CN_GMBALANCERow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // DataTable calls this for each row it makes, including NewRow.
                return new CN_GMBALANCERow(builder);
            }
        }

        public class CN_GMBALANCERow : DataRow
        {
            internal CN_GMBALANCERow(DataRowBuilder builder)
                : base(builder)
            {
            }
        }
    }
}
