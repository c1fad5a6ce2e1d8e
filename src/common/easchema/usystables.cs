/*
 * Lists five column identifiers, DisplayName through ToVer, as enum values.
 */
namespace sytazo.common.easchema
{
    public enum usystablesColumnType
    {
        DisplayName,
        FromVer,
        RelOrder,
        TableName,
        ToVer
    }
}
