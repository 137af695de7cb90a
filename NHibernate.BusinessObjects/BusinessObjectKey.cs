namespace NHibernate.BusinessObjects
{
    /// <summary>
    /// Identifies a business object by its id and the name of its type. Lock rows store its string form,
    /// type name and id separated by a colon.
    /// </summary>
    public class BusinessObjectKey
    {
        public BusinessObjectKey(object id, string typeName)
        {
            Id = id;
            TypeName = typeName;
        }

        public object Id { get; private set; }

        public string TypeName { get; private set; }

        public override bool Equals(object obj)
        {
            var other = obj as BusinessObjectKey;
            return other != null && Equals(Id, other.Id) && TypeName == other.TypeName;
        }

        public override int GetHashCode()
        {
            return (Id == null ? 0 : Id.GetHashCode()) ^ (TypeName == null ? 0 : TypeName.GetHashCode());
        }

        public override string ToString()
        {
            return TypeName + ":" + Id;
        }
    }
}
