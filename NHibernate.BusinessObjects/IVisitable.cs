namespace NHibernate.BusinessObjects
{
    /// <summary>
    /// An object that accepts visitors.
    /// </summary>
    public interface IVisitable
    {
        T Apply<T>(IVisitor<T> visitor);
    }

    /// <summary>
    /// A visitor that yields a value of type T.
    /// </summary>
    public interface IVisitor<T>
    {
    }

    /// <summary>
    /// A visitor of business objects.
    /// </summary>
    public interface IBusinessObjectVisitor<T> : IVisitor<T>
    {
        T Visit(IBusinessObject bo);
    }
}
