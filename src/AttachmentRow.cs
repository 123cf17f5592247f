/*
 * Typed row for the attachment table: each string property reads and writes one column of the
 * underlying DataRow by name, and RowNumber holds an int. AttachmentTable creates its rows through
 * NewRowFromBuilder, so every row in that table is this type. The constructor fills each
 * property-backed column before any caller sees the row.
 */
using System.Data;

namespace PDXplorerDB
{
    public class AttachmentRow : DataRow
    {
        #region Constructors
        internal AttachmentRow(DataRowBuilder builder, string physicalFileFolder) : base(builder)
        {

            // Writing empty strings and zero keeps DBNull out of the property-backed columns, so
            // the casts in the getters succeed on a freshly created row; the WorkingPath column
            // has no property here and is left unset.
            this.IsFileIn = string.Empty;
            this.UniversalResourceIdentifier = string.Empty;
            this.FileIdentifier = string.Empty;
            this.ReferenceName = string.Empty;
            this.GlobalMimeTypeQualifierCode = string.Empty;
            this.FileSize = string.Empty;
            this.AttachmentModificationDate = string.Empty;
            this.VersionIdentifer = string.Empty;
            this.CheckSum = string.Empty;
            this.Description = string.Empty;
            this.RowNumber = 0;

        }
        #endregion Constructors

        #region properties
        public string AttachmentModificationDate
        {
            get
            {
                // The key is lower-camel while AttachmentTable names its columns in PascalCase;
                // DataTable column lookup falls back to a case-insensitive match, so this key
                // resolves to the AttachmentModificationDate column, and the same holds for every
                // property below.
                return (string)this["attachmentModificationDate"];
            }
            set
            {
                this["attachmentModificationDate"] = value;
            }
        }
        public string CheckSum
        {
            get
            {
                // Each getter throws InvalidCastException if its column holds DBNull or a
                // non-string, so any code that writes DBNull into these columns breaks later
                // reads.
                return (string)this["checkSum"];
            }
            set
            {
                this["checkSum"] = value;
            }
        }
        public string Description
        {
            get
            {
                return (string)this["description"];
            }
            set
            {
                this["description"] = value;
            }
        }
        public string FileIdentifier
        {
            get
            {
                return (string)this["fileIdentifier"];
            }
            set
            {
                this["fileIdentifier"] = value;
            }
        }
        public string FileSize
        {
            get
            {
                return (string)this["fileSize"];
            }
            set
            {
                this["fileSize"] = value;
            }
        }
        public string GlobalMimeTypeQualifierCode
        {
            get
            {
                return (string)this["globalMimeTypeQualifierCode"];
            }
            set
            {
                this["globalMimeTypeQualifierCode"] = value;
            }
        }
        public string IsFileIn
        {
            get
            {
                return (string)this["isFileIn"];
            }
            set
            {
                this["isFileIn"] = value;
            }
        }
        public string ReferenceName
        {
            get
            {
                return (string)this["referenceName"];
            }
            set
            {
                this["referenceName"] = value;
            }
        }
        public string UniversalResourceIdentifier
        {
            get
            {
                return (string)this["universalResourceIdentifier"];
            }
            set
            {
                this["universalResourceIdentifier"] = value;
            }
        }
        public string VersionIdentifer
        {
            get
            {
                return (string)this["versionIdentifer"];
            }
            set
            {
                this["versionIdentifer"] = value;
            }
        }
        /// <summary>
        /// AttachmentTable.Add sets it to the row's one-based position when the row is added.
        /// </summary>
        public int RowNumber
        {
            get
            {
                // AttachmentTable types this column as int, so the unboxing cast matches; it stays
                // 0 until Add assigns the position.
                return (int)this["rowNumber"];
            }
            set
            {
                this["rowNumber"] = value;
            }
        }
        #endregion properties
    }
}
