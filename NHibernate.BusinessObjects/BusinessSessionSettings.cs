namespace NHibernate.BusinessObjects
{
  public class BusinessSessionSettings
  {
    #region Properties
    /// <summary>
    /// Create a single connection, reuse it and disable autocommit.
    /// </summary>
    public bool SingleConnection { get; set; }
    /// <summary>
    /// BOs are reloaded from database on rollback.
    /// </summary>
    public bool ReloadOnRollback { get; set; }
    #endregion
  }
}
