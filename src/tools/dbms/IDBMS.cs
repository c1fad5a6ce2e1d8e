/*
 * Abstracts database dialect details: table and column name formatting, wildcard, null and
 * not-equal tokens, and the database type.
 */
using sytazo.common;
using sytazo.common.easchema;


namespace sytazo.tools.dbms
{
    internal interface IDBMS
    {
        string formatTableName(EADBTableType tableName);
        string formatColumnName(string columnName);
        string getAsteriskWildCard();
        string getSingleCharacterWildCard();
        string getNull();
        string getNotEqual();
        DBType getType();
    }
}
