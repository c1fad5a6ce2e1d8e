using System;
using sytazo.common;
using sytazo.common.easchema;

namespace sytazo.tools.dbms
{
    /// <summary>
    /// Formats table and column names and SQL tokens for the DBMS of the open model
    /// </summary>
    public class DBMSManager : IDBMS
    {
        /// <summary>
        /// ADOJET is used until SetDBMS is called.
        /// </summary>
        private DBType _dbType = DBType.ADOJET;

        public DBMSManager()
        {
        }

        public void SetDBMS(DBType dbType)
        {
            _dbType = dbType;
        }

        public DBType getType()
        {
            return _dbType;
        }

        /// <summary>
        /// Names are returned as given, with no quoting or prefix.
        /// </summary>
        public string formatTableName(EADBTableType tableName)
        {
            return tableName.ToString();
        }

        public string formatColumnName(string columnName)
        {
            return columnName;
        }

        public string formatColumnName(Enum column)
        {
            return formatColumnName(column.ToString());
        }

        /// <summary>
        /// ADOJET and ACCESS2007 both count as Access.
        /// </summary>
        private bool IsAccess()
        {
            return _dbType == DBType.ADOJET || _dbType == DBType.ACCESS2007;
        }

        public string getAsteriskWildCard()
        {
            // Access LIKE patterns use * and ?. The other databases use the SQL % and _.
            return IsAccess() ? "*" : "%";
        }

        public string getSingleCharacterWildCard()
        {
            return IsAccess() ? "?" : "_";
        }

        public string getNull()
        {
            return "NULL";
        }

        public string getNotEqual()
        {
            return "<>";
        }
    }
}
