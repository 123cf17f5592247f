/*
 * Builds a typed, numbered copy of an attachment DataTable. The constructor defines the column
 * set, copies each source row value by value into a new AttachmentRow, and appends it through Add,
 * which stamps its one-based position. NewRowFromBuilder and GetRowType make DataTable create
 * AttachmentRow instances, which the casts in the indexer and GetNewRow depend on.
 */
using System.Data;
using System.Linq;

namespace PDXplorerDB
{
    class AttachmentTable : DataTable
    {
        #region Fields
        private DataTable dtAttachment;
        private string physicalFileFolder = string.Empty;
        #endregion Fields

        #region Constructors
        public AttachmentTable(DataTable sourceTable, string workingPackageFolder)
        {
            // Initialize must run first: the copy loop writes into these columns by name, and
            // NewRowFromBuilder reads the physicalFileFolder set there.
            Initialize(workingPackageFolder);
            dtAttachment = sourceTable;
            var columns = from DataColumn x in dtAttachment.Columns select x.ColumnName;
            var colnames = columns.ToList();
            foreach (DataRow r in dtAttachment.Rows)
            {
                var NewRow = GetNewRow();
                var idx = 0;
                foreach (var colname in colnames)
                {
                    // idx advances for every source column, including the skipped Attachments_Id,
                    // so it stays aligned with ItemArray; for source columns FileIdentifier,
                    // Attachments_Id, FileSize, it copies ItemArray[0] and ItemArray[2]. Every
                    // other source column name must exist here, or the indexer throws.
                    if (!colname.Equals("Attachments_Id"))
                    {
                        // ToString turns DBNull into an empty string, so null source values are
                        // stored as empty text.
                        NewRow[colname] = r.ItemArray[idx].ToString();
                    }
                    idx++;
                }
                Add(NewRow);    
            }
        }

        private void Initialize(string workingFolder)
        {
            Columns.Add(new DataColumn("RowNumber", typeof(int)));
            Columns.Add(new DataColumn("IsFileIn", typeof(string)));
            Columns.Add(new DataColumn("UniversalResourceIdentifier", typeof(string)));
            Columns.Add(new DataColumn("FileIdentifier", typeof(string)));
            Columns.Add(new DataColumn("ReferenceName", typeof(string)));
            Columns.Add(new DataColumn("GlobalMimeTypeQualifierCode", typeof(string)));
            Columns.Add(new DataColumn("FileSize", typeof(string)));
            Columns.Add(new DataColumn("AttachmentModificationDate", typeof(string)));
            Columns.Add(new DataColumn("VersionIdentifer", typeof(string)));
            Columns.Add(new DataColumn("CheckSum", typeof(string)));
            Columns.Add(new DataColumn("Description", typeof(string)));
            Columns.Add(new DataColumn("WorkingPath", typeof(string)));
            physicalFileFolder = workingFolder;
        }
        #endregion Constructors

        #region Methods
        protected override System.Type GetRowType()
        {
            return typeof(AttachmentRow);
        }

        protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
        {
            return new AttachmentRow(builder, physicalFileFolder);
        }

        public AttachmentRow this[int idx]
        {
            get
            {
                return (AttachmentRow)Rows[idx];
            }
        }

        public void Add(AttachmentRow row)
        {
            Rows.Add(row);
            // Numbering uses the count after insertion, so the first row gets 1; Remove does not
            // renumber, so gaps remain after a removal.
            row.RowNumber = Rows.Count;
        }

        public void Remove(AttachmentRow row)
        {
            Rows.Remove(row);
        }
        
        public AttachmentRow GetNewRow()
        {
            return (AttachmentRow)NewRow();
        }
        #endregion Methods
    }
}
