/*
 * Builds, tracks and tears down business objects for one BusinessSession, using the session's
 * Structure type descriptors and reflection on non-public members. CreateObject resolves an
 * interface to its implementation class by naming convention, invokes a cached non-public
 * constructor, registers the object as new and inserted, builds its required children and fills in
 * default values. DeleteObject turns NHibernate auto-flush off, detaches links to and from the
 * object, deletes it and then deletes its child objects recursively. Both paths record the touched
 * type names in FlushTables, so FlushRequired can tell whether pending changes touch a given set
 * of tables.
 */
namespace NHibernate.BusinessObjects
{
  using System.Reflection;
  using System.Collections.Generic;
  using NHibernate.BusinessObjects.Structure;
  using System;
  using System.Linq;
  using NHibernate.Proxy;
  using NHibernate.Type;
  using NHibernate.Persister.Entity;
  using NHibernate.Proxy.DynamicProxy;

  /// <summary>
  /// An instance keeps per-session state: the type and constructor caches, the list of new objects
  /// and the recorded flush tables, all bound to the session passed to the constructor.
  /// </summary>
  internal class BusinessObjectFactory
  {
        /// <summary>
        /// Caches the non-public constructor found for each implementation type. CreateObject fills
        /// it on the first creation of that type, so later creations skip the reflection lookup.
        /// </summary>
        private readonly Dictionary<Type, ConstructorInfo> _constructors = new Dictionary<Type, ConstructorInfo>();

    #region Constructor

    public BusinessObjectFactory(BusinessSession sessionImpl)
    {
      SessionImpl = sessionImpl;
      InterfaceImplementationTypeMapping = new Dictionary<Type, Type>();
      StringTypeMapping = new Dictionary<string, Type>();
      NewObjects = new List<BusinessObject>();
      FlushTables = new Dictionary<string, object>();
    }

    #endregion

    #region Private Properties

    /// <summary>
    /// Maps interface types to implementation types; GetBOImplementationType fills it, and entries
    /// are never removed.
    /// </summary>
    private Dictionary<Type, Type> InterfaceImplementationTypeMapping { get; set; }
    /// <summary>
    /// Maps full type names to implementation types and is shared by GetBOImplementationType and
    /// GetBOType, so an interface lookup also serves a later lookup by name, e.g. from a child
    /// descriptor's Type.
    /// </summary>
    private Dictionary<string, Type> StringTypeMapping { get; set; }
    private BusinessSession SessionImpl { get; set; }

    #endregion

    #region CreateObject

    /// <summary>
    /// Creates a new business object
    /// </summary>
    /// <typeparam name="TBO">The type of the business object.</typeparam>
      public TBO CreateObject<TBO>() where TBO : class, IBusinessObject
      {
        // The implementation class is found by naming convention in GetBOImplementationType, and
        // the result is cast back to the requested interface. TBO must therefore be implemented by
        // the class so named, or the cast throws InvalidCastException.
        return (TBO)this.CreateObject(GetBOImplementationType(typeof (TBO)));
      }

      /// <summary>
      /// Deletes the given business object.
      /// </summary>
      /// <param name="bo">The business object.</param>
      public void DeleteObject<TBO>(TBO bo) where TBO : class, IBusinessObject
      {
      ISession session = SessionImpl.NHibernateSession;
      FlushMode flushMode = session.FlushMode;

      // Cleanup issues HQL queries and modifies other objects. With FlushMode.Never, NHibernate
      // does not auto-flush those half-updated objects before each query. The saved mode is
      // restored in finally even when cleanup throws.
      session.FlushMode = FlushMode.Never;
      try
      {
        CleanObject(bo);
        // Records the deleted object's type names so FlushRequired reports pending changes for
        // queries over those tables.
        UpdateFlushTable(bo);
      }
      finally
      {
        session.FlushMode = flushMode;
      }
      }

    #endregion

      #region CleanObject

      private void CleanObject<TBO>(TBO bo) where TBO : class, IBusinessObject
      {
      // An object loaded lazily is a proxy: the object behind it is the one cleaned.
      BusinessObject implBo = CastToBusinessObject(bo);
      // bo now refers to the unwrapped instance, so the cleanup steps and the session Delete act
      // on the real object rather than the proxy.
      bo = (TBO)(object)implBo;
      // Order matters: links held by other objects are cut first, while their queries can still
      // find them by this object's id. Then this object's own reference fields and lists are
      // emptied before the session Delete.
      RemoveReverseLinks(bo);
      ClearReferences(bo);
      ClearReferenceLists(bo);
      ClearChildLists(bo);

      SessionImpl.NHibernateSession.Delete(bo);

      // The object is marked Transient right after the session Delete and before its children are
      // deleted.
      implBo.State = EBusinessObjectState.Transient;

      // Child objects are deleted only after the parent, each through DeleteObject, which nests
      // its own flush-mode switch and restores the mode it found.
      DeleteChildren(bo);

      SessionImpl.SetDeleted(bo);
      }

      #endregion

      #region GetDirectReverseLinks

      public IList<IBusinessObject> GetDirectReverseLinks(IBusinessObject bo, Type[] types)
      {
      // A proxy resolves to its persistent class here, so the descriptor matches the mapped type.
      TypeDescriptor typeDescriptor = SessionImpl.Structure.GetTypeDescriptor(GetImplementationType(bo));

      var referencingTypes = SessionImpl.Structure.GetReferencingTypes(typeDescriptor);

      // Filter types
      if (types != null)
      {
        // The caller's interface types are mapped to implementation full names and compared with
        // QualifiedName. A null array keeps all referencing types; an empty array keeps none.
        List<string> implementationTypes = types.Select(type => this.GetBOImplementationType(type).FullName)
                                                .ToList();

        referencingTypes = referencingTypes.Where(t => implementationTypes.Contains(t.QualifiedName));
      }

      List<IBusinessObject> referringBos = new List<IBusinessObject>();
      // QueryFactory yields the reverse-link queries, and their results are concatenated in query
      // order.
      foreach (IQuery query in QueryFactory.CreateReverseLinkQueries(SessionImpl.NHibernateSession, bo, typeDescriptor, referencingTypes))
      {
        referringBos.AddRange(query.List().Cast<IBusinessObject>());
      }

      return referringBos;
      }

      internal IBusinessObject GetParent(IBusinessObject bo)
      {
      TypeDescriptor typeDescriptor = SessionImpl.Structure.GetTypeDescriptor(GetImplementationType(bo));

      var parentTypes = SessionImpl.Structure.GetParentTypes(typeDescriptor);

      object parentBo = null;
      // Parent queries run in order and the first non-null result wins; if none matches, null is
      // returned. UniqueResult throws when a single query returns more than one row.
      foreach (IQuery query in QueryFactory.CreateParentQueries(SessionImpl.NHibernateSession, bo, typeDescriptor, parentTypes))
      {
        parentBo = query.UniqueResult();
        if (parentBo != null)
        {
          break;
        }
      }

      return (IBusinessObject)parentBo;
      }

      #endregion

      #region NewObjects

      /// <summary>
      /// Holds the objects created by this factory in creation order. A parent is added before the
      /// required children CreateChildren builds for it, and SwitchBusinessObjectsIfNecessary can
      /// move an entry earlier.
      /// </summary>
      private IList<BusinessObject> NewObjects { get; set; }

      /// <summary>
      /// Hands the current list to the caller and starts a fresh one, so objects created afterwards
      /// are not mixed into the returned list.
      /// </summary>
      internal IList<BusinessObject> ReleaseNewObjectList()
      {
      IList<BusinessObject> old = NewObjects;
      NewObjects = new List<BusinessObject>();
      return old;
      }

      internal void RemoveOnRollback(IBusinessObject bo)
      {
      // The cast makes a proxy passed here throw InvalidCastException; an object not in the list
      // leaves the list unchanged.
      NewObjects.Remove((BusinessObject) bo);
      }

      #endregion
      #region FlushTables

      /// <summary>
      /// Used as a set of type descriptor names touched since the last ResetFlushTables; the values
      /// are always null.
      /// </summary>
      private IDictionary<string,object> FlushTables { get;set; }

    public void UpdateFlushTable(IBusinessObject bo)
    {
      var type = GetImplementationType(bo);
      // Walks from the object's class toward BusinessObject and records each descriptor name. The
      // class whose base is BusinessObject itself fails the loop test and is not recorded. For
      // Leaf : Mid : Root : BusinessObject, the names of Leaf and Mid are added.
      while (type.BaseType != typeof(BusinessObject))
      {
      var td = SessionImpl.Structure.GetTypeDescriptor(type);
      // Every walk runs to the top unless it meets a recorded name. A recorded name therefore
      // means its ancestors were recorded too, so the walk can stop here.
      if (FlushTables.ContainsKey(td.Name))
        return; // Tables updated already
      FlushTables.Add(td.Name, null);
      type = type.BaseType;
      }
    }

    public void ResetFlushTables()
    {
      FlushTables.Clear();
    }

    public bool FlushRequired(IEnumerable<string> tables)
    {
      // No recorded names means no changes since the last reset, so no flush is needed. Otherwise
      // any overlap decides: recorded {Order} with tables {Order, Customer} gives true.
      if (FlushTables.Count == 0)
      return false; // no changes in db made

      return (FlushTables.Keys.Intersect(tables).Count() > 0); // Changes found in modification table, action query found in QueryFactory
    }
      #endregion

    #region GetImplementationType

    public Type GetImplementationType(IBusinessObject bo)
    {
      // A plain instance reports its own runtime class.
      var businessObject = bo as BusinessObject;
      if (businessObject != null)
        return bo.GetType();

      // Anything else must be a DynamicProxy IProxy, or this cast throws InvalidCastException. A
      // lazy-loading interceptor supplies the persistent class; any other interceptor leads to the
      // FatalError exception below.
      var nhibernateProxy = (IProxy) bo;
      if (nhibernateProxy.Interceptor is ILazyInitializer)
      {
        ILazyInitializer initializer = (ILazyInitializer) nhibernateProxy.Interceptor;
        return initializer.PersistentClass;
      }

      throw new BusinessException(SessionImpl, EBusinessError.FatalError, "Unknown implementation type for business object.");
    }

    internal void SwitchBusinessObjectsIfNecessary(BusinessObject first, BusinessObject second)
    {
      // Reordering applies only when both objects carry the Transient flag. State is tested
      // bitwise because it can hold several flags, e.g. Transient together with NeedsRefresh.
      if ((first.State & EBusinessObjectState.Transient) != EBusinessObjectState.Transient
        || (second.State & EBusinessObjectState.Transient) != EBusinessObjectState.Transient)
        return;

      // Moves first directly before second when it sits after it: for [A, B, C] with first C and
      // second A, the list becomes [C, A, B]. If first is absent, IndexOf gives -1 and nothing
      // moves. Second must be in the list whenever first is, since Insert rejects index -1.
      int indexFirst = NewObjects.IndexOf(first);
      int indexSec = NewObjects.IndexOf(second);
      if(indexFirst > indexSec)
      {
        NewObjects.RemoveAt(indexFirst);
        NewObjects.Insert(indexSec, first);
      }
    }

    internal BusinessObject CastToBusinessObject(IBusinessObject bo)
    {
      var businessObject = bo as BusinessObject;
      if (businessObject != null)
        return businessObject;

      if (bo is INHibernateProxy)
      {
        var nhibernateProxy = (INHibernateProxy)bo;
        // GetImplementation returns the real object behind the proxy, loading it from the session
        // if it is still uninitialized.
        return (BusinessObject) nhibernateProxy.HibernateLazyInitializer.GetImplementation();
      }

      throw new BusinessException(SessionImpl, EBusinessError.Session, "Unknown implementation type for business object.");
    }

    #endregion

    private IBusinessObject CreateObject(Type implementationType)
        {
        // The descriptor lookup by full name throws KeyNotFoundException for a type with no
        // descriptor.
        TypeDescriptor typeDescriptor = SessionImpl.Structure.TypeDescriptors[implementationType.FullName];

        ConstructorInfo constructor;

        // Find constructor

        if (!_constructors.TryGetValue(implementationType, out constructor))
        {
          // Objects whose id is System.Guid get a constructor taking that Guid; others get a
          // parameterless one. Both are looked up as non-public instance constructors.
          var parameterTypes = typeDescriptor.IdDescriptor.SystemType == "System.Guid"
                 ? new[] { typeof(Guid) }
                 : new Type[] { };

      constructor = implementationType.GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, null, parameterTypes, null);

      // cache constructor
      _constructors.Add(implementationType,constructor);
      }

      // Create bo 
      var parameterValues = typeDescriptor.IdDescriptor.SystemType == "System.Guid"
                        ? new object[] {Guid.NewGuid()}
                        : new object[] {};

      // A fresh Guid is passed as the id for Guid-keyed types, matching the constructor chosen
      // above.
      var bo = (BusinessObject)constructor.Invoke(BindingFlags.CreateInstance, null, parameterValues, null);

        // The object is listed as new and its type names are recorded before its children are
        // built, so it precedes them in NewObjects.
        NewObjects.Add(bo);
      UpdateFlushTable(bo);
        bo.State = EBusinessObjectState.Transient;
        bo.SessionImpl = SessionImpl;
        SessionImpl.SetInserted(bo);

        CreateChildren(bo, implementationType);
        SetDefaultValues(bo);

        // Any property flagged Identity adds NeedsRefresh to the Transient state.
        if (ContainsIdentityColumn(typeDescriptor))
        {
          bo.State |= EBusinessObjectState.NeedsRefresh;
      }

        return bo;
        }

    private static bool ContainsIdentityColumn(TypeDescriptor descriptor)
    {
      return (descriptor.PropertyDescriptors.Where(property => property.Value.Identity).Any());
    }

    private void SetDefaultValues(IBusinessObject bo)
      {
        // The descriptor and the CLR class are walked upward in step, one level per pass. Each
        // level's backing fields are therefore looked up on the class that declares them, since
        // GetField on a derived class does not return the private fields of its bases.
        Type implementationType = this.GetImplementationType(bo);
        var typeDescriptor = SessionImpl.Structure.GetTypeDescriptor(implementationType);

        while (typeDescriptor != null)
        {
          foreach (PropertyDescriptor descriptor in typeDescriptor.PropertyDescriptors.Values)
          {
            string defaultValue = descriptor.DefaultValue;
            // Ids and nullable properties are left untouched, as are nullable-typed properties
            // that have no default.
            if (descriptor.Name == "Id" || descriptor.Nullable)
              continue;

            if (descriptor.IsNullableType && defaultValue == null)
              continue;

            // When the name alone does not resolve, it is retried assembly-qualified with the
            // namespace as the assembly name: My.Model.Status becomes "My.Model.Status, My.Model".
            Type propertyType = Type.GetType(descriptor.SystemType);
            if (propertyType == null)
            {
              string systemType = descriptor.SystemType;
              int index = systemType.LastIndexOf('.');
              string assembly = systemType.Substring(0, index);

              propertyType = Type.GetType(string.Format("{0}, {1}", systemType, assembly));
            }
            // Without a default, value types other than DateTime keep their CLR default. DateTime
            // and reference types continue with an empty string, which ConvertValue turns into
            // DateTime.UtcNow for DateTime, an empty string for string, typeof(Type) for Type, and
            // so on.
            if (defaultValue == null)
            {
              if (propertyType.IsValueType && !propertyType.Equals(typeof (DateTime)))
                continue;

              defaultValue = string.Empty;
            }

            // The value is written straight to the backing field, e.g. property Name to field
            // _name, so property setters do not run.
            string fieldName = BuildFieldName(descriptor.Name);
            var fieldInfo = implementationType.GetField(fieldName, BindingFlags.NonPublic | BindingFlags.Instance);

            fieldInfo.SetValue(bo, ConvertValue(defaultValue, propertyType, descriptor.Type));

          }
          typeDescriptor = typeDescriptor.BaseType;
          implementationType = implementationType.BaseType;
        }
      }

    private object ConvertValue(string value, Type targetType, string nhboType)
      {
        // Conversions are chosen by target type in a fixed order. A type matching no branch throws
        // a schema BusinessException naming nhboType.
        if (targetType == typeof (string))
          return value;

        // Plain value types such as int, bool or decimal go through Convert.ChangeType with
        // invariant culture, so "1.5" becomes 1.5m whatever the current culture.
        if (targetType.IsValueType && !targetType.Equals(typeof (DateTime)) && !targetType.Equals(typeof (Guid)) && !targetType.Equals(typeof (TimeSpan)))
        {
          if (targetType == typeof(byte[]))
            return new byte[] {};

          return Convert.ChangeType(value, targetType, System.Globalization.CultureInfo.InvariantCulture);
        }

      if (targetType.Equals(typeof(Guid)))
      {
        return new Guid(value);
      }

      if (targetType.Equals(typeof(byte[])))
      {
        return new byte[] { };
      }

      if (targetType.Equals(typeof (System.Globalization.CultureInfo)))
      {
        // The value is a culture name; an empty string yields the invariant culture.
        return new System.Globalization.CultureInfo(value);
      }

        if (targetType.Equals(typeof (DateTime)))
        {
          // An empty value, as SetDefaultValues supplies when there is no default, means the
          // current UTC time.
          if (String.IsNullOrEmpty(value))
            return DateTime.UtcNow;

          // The mapped nhboType decides the text format: DateTime and TimeStamp are parsed as
          // invariant date text, and Ticks as a tick count, so "0" gives DateTime.MinValue.
          switch (nhboType)
          {
            case "DateTime":
            case "TimeStamp":
              return DateTime.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
            case "Ticks":
              return new DateTime(long.Parse(value));

            default:
              throw new BusinessException(this.SessionImpl, EBusinessError.Schema, string.Format("Invalid type mapping: {0} to System.DateTime.", nhboType));
          }
        }

        if (targetType.Equals(typeof (TimeSpan)))
        {
          // The value is a tick count: "600000000" is one minute.
          return new TimeSpan(long.Parse(value));
        }

        if (targetType.Equals(typeof (Type)))
        {
          if (String.IsNullOrEmpty(value))
            return typeof(Type);

          // Type.GetType returns null for a name it cannot resolve.
          return Type.GetType(value);
        }

        throw new BusinessException(this.SessionImpl, EBusinessError.Schema, string.Format("Invalid type mapping: Not supported type {0}.", nhboType));
      }

    private void RemoveReverseLinks<TBO>(TBO bo) where TBO : IBusinessObject
    {
      // Reverse links are sought only on references whose target descriptor is exactly this
      // object's descriptor.
      TypeDescriptor typeDescriptor = SessionImpl.Structure.GetTypeDescriptor(GetImplementationType(bo));

      var referencingTypes = SessionImpl.Structure.GetReferencingTypes(typeDescriptor);

  // clean references
      var references = from referencingDescriptor in referencingTypes
                       from reference in referencingDescriptor.ReferenceDescriptors.Values
                       where reference.TypeDescriptor == typeDescriptor
                       select new { reference, referencingDescriptor };

      foreach (var e in references)
      {
      // For a single reference such as Order.Customer, the query is "from Order where Customer =
      // :id". Each hit has that property set to null through reflection and is marked modified in
      // the session.
      IQuery query = SessionImpl.NHibernateSession.CreateQuery(string.Format("from {0} where {1} = :id", e.referencingDescriptor.Name, e.reference.Name));
        SetQueryParameter(query, "id", bo.Key.Id);

        foreach (var referenceBo in query.List())
        {
          var referenceProperty = referenceBo.GetType().GetProperty(e.reference.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);

          referenceProperty.SetValue(referenceBo, null, null);
          SessionImpl.SetModified((IBusinessObject)referenceBo);
        }
      }

      // clean reference lists
      var referenceList = from referencingDescriptor in referencingTypes
                          from reference in referencingDescriptor.ReferenceListDescriptors.Values
                          where reference.TypeDescriptor == typeDescriptor
                          select new { reference, referencingDescriptor };

      foreach (var e in referenceList)
      {
        // Aliases are the lower-cased names, so a list Items on Order yields "select order from
        // Order order inner join order.Items items where items.Id = :id".
        var referencingDescriptor = e.referencingDescriptor.Name;
        var referencingAlias = referencingDescriptor.ToLower();
        var referenceDescriptor = e.reference.Name;
        var referenceAlias = referenceDescriptor.ToLower();

        IQuery query = SessionImpl.NHibernateSession.CreateQuery(string.Format("select {1} from {0} {1} inner join {1}.{2} {3} where {3}.Id = :id", referencingDescriptor, referencingAlias, referenceDescriptor, referenceAlias));
        SetQueryParameter(query, "id", bo.Key.Id);

        foreach (var referencingBo in query.List())
        {
          // The backing collection is reached through the non-public Internal{Name} property and
          // must implement ICollection<TBO> for the cast to succeed; the deleted object is then
          // removed from it.
          var referenceProperty = referencingBo.GetType().GetProperty(String.Format("Internal{0}",referenceDescriptor), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
          var propertyValue = (ICollection<TBO>)referenceProperty.GetValue(referencingBo, null);
          propertyValue.Remove(bo);

          SessionImpl.SetModified((IBusinessObject)referencingBo);
        }
      }
    }

    private void ClearReferences<TBO>(TBO bo) where TBO : class, IBusinessObject
    {
      Type implementationType = GetImplementationType(bo);
      TypeDescriptor typeDescriptor = SessionImpl.Structure.GetTypeDescriptor(implementationType);

      // On every level of the hierarchy, each reference backing field is set to null directly,
      // without going through property setters.
      while (typeDescriptor != null)
      {
        foreach (KeyValuePair<string, ReferenceDescriptor> pair in typeDescriptor.ReferenceDescriptors)
        {
          var fieldName = BuildFieldName(pair.Value.Name);
          var fieldInfo = implementationType.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic);

          fieldInfo.SetValue(bo, null);
        }

        typeDescriptor = typeDescriptor.BaseType;
        implementationType = implementationType.BaseType;
      }
    }

    private void DeleteChildren<TBO>(TBO bo) where TBO : class, IBusinessObject
      {
        Type implementationType = this.GetImplementationType(bo);
        TypeDescriptor typeDescriptor = SessionImpl.Structure.GetTypeDescriptor(implementationType);

        while (typeDescriptor != null)
        {
          foreach (KeyValuePair<string, ChildDescriptor> pair in typeDescriptor.ChildDescriptors)
          {
            var fieldName = BuildFieldName(pair.Value.Name);
            var fieldInfo = implementationType.GetField(fieldName, BindingFlags.Instance | BindingFlags.NonPublic);
            Type childType = fieldInfo.FieldType;

            var childBo = fieldInfo.GetValue(bo);

            if (childBo != null)
            {
              // DeleteObject is generic, so it is closed over the child field's declared type at
              // run time. Exceptions from the nested call arrive wrapped in
              // TargetInvocationException.
              var deleteMethod = GetType().GetMethod("DeleteObject");
              var genericMethod = deleteMethod.MakeGenericMethod(childType);

              genericMethod.Invoke(this, new[]{childBo});
              // The field is cleared after the child is deleted, so the parent no longer holds it.
              fieldInfo.SetValue(bo, null);
            }
          }

          typeDescriptor = typeDescriptor.BaseType;
          implementationType = implementationType.BaseType;
        }
      }

      private void ClearChildLists<TBO>(TBO bo)
    {
      Type implementationType = this.GetImplementationType((IBusinessObject) bo);
      TypeDescriptor typeDescriptor = SessionImpl.Structure.GetTypeDescriptor(implementationType);

      while(typeDescriptor != null)
      {

      foreach(var pair in typeDescriptor.ChildListDescriptors)
      {
        var propertyName = String.Format("Internal{0}", pair.Value.Name);
        var propertyInfo = implementationType.GetProperty(propertyName, BindingFlags.NonPublic | BindingFlags.Instance);
        var list = propertyInfo.GetValue(bo, new object[] {});
        // The element type is unknown here, so Clear is found on the runtime list's ICollection`1
        // interface and invoked by reflection. The list stays attached and is only emptied.
        var icollectionInterface = list.GetType().GetInterface("ICollection`1");
        var clearMethod = icollectionInterface.GetMethod("Clear");

        clearMethod.Invoke(list,new object[]{});
      }

      typeDescriptor = typeDescriptor.BaseType;
      implementationType = implementationType.BaseType;
      }
    }

    internal void DeleteChildLists(IBusinessObject bo)
    {
      Type implementationType = this.GetImplementationType(bo);
      TypeDescriptor typeDescriptor = SessionImpl.Structure.GetTypeDescriptor(implementationType);

      while (typeDescriptor != null)
      {

        foreach (var pair in typeDescriptor.ChildListDescriptors)
        {
          // Unlike ClearChildLists, this sets the property named exactly as the descriptor, not
          // its Internal form, to null, dropping the list instead of emptying it.
          var propertyName = String.Format(pair.Value.Name);
          var propertyInfo = implementationType.GetProperty(propertyName, BindingFlags.NonPublic | BindingFlags.Instance);

          propertyInfo.SetValue(bo, null, null);
        }

        typeDescriptor = typeDescriptor.BaseType;
        implementationType = implementationType.BaseType;
      }
    }
    
    private void ClearReferenceLists<TBO>(TBO bo) 
    {
      Type implementationType = this.GetImplementationType((IBusinessObject)bo);
      TypeDescriptor typeDescriptor = SessionImpl.Structure.GetTypeDescriptor(implementationType);

      while (typeDescriptor != null)
      {
        foreach (var pair in typeDescriptor.ReferenceListDescriptors)
        {
          var propertyName = String.Format("Internal{0}", pair.Value.Name);
          var propertyInfo = implementationType.GetProperty(propertyName, BindingFlags.NonPublic | BindingFlags.Instance);
          var list = propertyInfo.GetValue(bo, new object[] { });
          // Uses the same reflective Clear as ClearChildLists, applied to reference lists.
          var icollectionInterface = list.GetType().GetInterface("ICollection`1");
          var clearMethod = icollectionInterface.GetMethod("Clear");

          clearMethod.Invoke(list, new object[] { });
        }

        typeDescriptor = typeDescriptor.BaseType;
        implementationType = implementationType.BaseType;
      }
    }

    internal void DeleteReferenceLists(IBusinessObject bo)
    {
      Type implementationType = this.GetImplementationType(bo);
      TypeDescriptor typeDescriptor = SessionImpl.Structure.GetTypeDescriptor(implementationType);

      while (typeDescriptor != null)
      {
        foreach (var pair in typeDescriptor.ReferenceListDescriptors)
        {
          // Sets the descriptor-named property to null on each level, as DeleteChildLists does for
          // child lists.
          var propertyName = String.Format(pair.Value.Name);
          var propertyInfo = implementationType.GetProperty(propertyName, BindingFlags.NonPublic | BindingFlags.Instance);

          propertyInfo.SetValue(bo,null,null);
        }

        typeDescriptor = typeDescriptor.BaseType;
        implementationType = implementationType.BaseType;
      }
    }

    #region Utilities

    private static string BuildFieldName(string propertyName)
    {
      // Lower-cases the first letter and prefixes an underscore: Customer becomes _customer. The
      // name must not be empty, or Substring throws.
      return String.Format("_{0}{1}", propertyName.Substring(0, 1).ToLower(), propertyName.Substring(1));
    }

    #endregion

    #region Type Mapping

    public Type GetBOImplementationType(Type interfaceType)
    {
      Type implementationType;

      // find implementation type to interface type in cache
      if (InterfaceImplementationTypeMapping.TryGetValue(interfaceType, out implementationType))
        return implementationType;

      // construct implementation type
      string namespaceName = interfaceType.Namespace;
      // The implementation sits in the interface's namespace under the interface name minus its
      // first character: My.Model.ICustomer maps to My.Model.Customer.
      string implementationTypeName = string.Format("{0}.{1}",namespaceName, interfaceType.Name.Substring(1));
      implementationType = GetBOType(implementationTypeName);

      // add to cache
      InterfaceImplementationTypeMapping.Add(interfaceType, implementationType);
      // The same type is also cached by name, so GetBOType finds it without loading the assembly
      // again.
      AddToStringTypeMapping(implementationTypeName,implementationType);

      return implementationType;
    }

    public Type GetBaseBOImplementationType(Type interfaceType)
    {
      Type implementationType = GetBOImplementationType(interfaceType);

      // Stops at the ancestor whose base class derives directly from BusinessObject: for Leaf :
      // Mid : Root : BusinessObject, the result is Mid.
      while (!implementationType.BaseType.BaseType.Equals(typeof (BusinessObject)))
        implementationType = implementationType.BaseType;

      return implementationType;
    }

    private void AddToStringTypeMapping(string implementationTypeName, Type implementationType)
    {
      // The indexer overwrites, so recording a name already present does not throw as Add would.
      StringTypeMapping[implementationTypeName] = implementationType;
    }

    private Type GetBOType(string implementationTypeName)
    {
      Type implementationType;

      // find implementation type to interface type in cache
      if (StringTypeMapping.TryGetValue(implementationTypeName, out implementationType))
        return implementationType;

      // The assembly name is everything before the last dot, so My.Model.Customer is loaded from
      // assembly My.Model. Assembly.Load throws when no such assembly is found, and GetType
      // returns null for a missing type.
      int index = implementationTypeName.LastIndexOf('.');
      string assemblyName = implementationTypeName.Substring(0, index);

      Assembly assembly = Assembly.Load(assemblyName);
      implementationType = assembly.GetType(implementationTypeName);

      AddToStringTypeMapping(implementationTypeName, implementationType);

      return implementationType;
    }

    private void CreateChildren(IBusinessObject bo, Type implementationType)
      {
        TypeDescriptor td = SessionImpl.Structure.TypeDescriptors[implementationType.FullName];
        // Walks the descriptor and all its bases, creating only the children marked Required.
        do
        {
        foreach (var childDescriptor in td.ChildDescriptors.Values)
          {
            if (childDescriptor.Required)
            CreateChild(bo, childDescriptor);
      }
        td = td.BaseType;
        } while (td != null);
      }

    private void CreateChild(IBusinessObject bo, ChildDescriptor childDescriptor)
    {
      Type type = GetBOType(childDescriptor.Type);
      // The child is created through CreateObject, so it is itself listed as new, marked inserted,
      // and given its own required children and defaults.
      IBusinessObject createdChild = CreateObject(type);
      Type boType = GetImplementationType(bo);
      PropertyInfo pi;
      // Searches up the class hierarchy for a writable property with the child's name, so a
      // read-only redeclaration in a derived class falls through to a base class that has the
      // setter.
      do
      {
        pi = boType.GetProperty(childDescriptor.Name,
                      (BindingFlags.Public | BindingFlags.Instance | BindingFlags.NonPublic));
        if (pi == null || pi.CanWrite)
          break;
        boType = boType.BaseType;
      } while (boType != null);
      pi.SetValue(bo, createdChild, null);
    }
    #endregion

    #region QueryParameter

    /// <summary>
    /// Sets the parameter on the query and guesses the hibernate type.
    /// </summary>
    /// <param name="query">The query to set the parameter on</param>
    /// <param name="name">The name of the parameter</param>
    /// <param name="value">The value of the parameter</param>
    private static void SetQueryParameter(IQuery query, string name, object value)
    {
      // GuessType infers the NHibernate type from the runtime type of the value, e.g. a Guid id
      // maps to the Guid type.
      IType type = NHibernateUtil.GuessType(value);
      query.SetParameter(name, value, type);
    }

    #endregion
  }
}
