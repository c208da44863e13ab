namespace BelveNo.DataAccess
{
    /// <summary>
    /// Marks the assembly that carries the embedded NHibernate mappings (Mappings/*.hbm.xml).
    /// </summary>
    public sealed class TableName
    {
    }
}
