/*
 * Enumerates how a database login authenticates and which database engine a connection targets.
 */
namespace Solrolin.Common.Database
{
    public enum EAuthenticationType
    {
        WindowsAuthentication,
        DatabaseAuthentication
    }

    public enum EServerType
    {
        SQLServer2005,
        SQLServer2008,
        SQLServerCompact,
        Firebird,
    }
}
