/*
 * Builds, without running them, NHibernate HQL queries that find every stored object pointing at a
 * given business object, using the type descriptors read from the XML descriptions. Reverse-link
 * queries search types whose references or reference lists target the object's type. Parent
 * queries search types whose children or child lists target it. Each pair of entry methods joins a
 * single-value set and a list set. Every query has one :id parameter, bound to the Id of the
 * object's key, and no state is kept between calls.
 */
using System.Collections.Generic;
using System.Linq;
using NHibernate.BusinessObjects.Structure;

namespace NHibernate.BusinessObjects
{
    /// <summary>
    /// Creates all queries for type structure independent from the business object.
    /// </summary>
    internal class QueryFactory
    {
        #region Creation

        /// <summary>
        /// Creates ReverseLink queries for a BusinessObject.
        /// </summary>
        /// <param name="session">Session to use.</param>
        /// <param name="bo">BusinessObject to examine.</param>
        /// <param name="typeDescriptor">Type descriptor for the queries.</param>
        /// <param name="referencingDescriptors">Possible referencing descriptors.</param>
        /// <returns>List of nhibernate queries.</returns>
        public static IList<IQuery> CreateReverseLinkQueries( 
            ISession session,
            IBusinessObject bo,
            TypeDescriptor typeDescriptor,
            IEnumerable<TypeDescriptor> referencingDescriptors )
        {
            // Simple reference queries are added before list queries, and the returned list keeps
            // that order. If no descriptor refers to the type, both parts are empty and so is the
            // result.
            List<IQuery> queries = new List<IQuery>( );
            queries.AddRange( CreateSimpleReverseLinkQueries( 
                session,
                bo,
                typeDescriptor,
                referencingDescriptors ) );
            queries.AddRange( CreateListReverseLinkQueries( 
                session,
                bo,
                typeDescriptor,
                referencingDescriptors ) );
            return queries;
        }

        /// <summary>
        /// Gets the queries for all existing links.
        /// </summary>
        /// <param name="session">Session to use.</param>
        /// <param name="bo">BusinessObject to examine.</param>
        /// <param name="typeDescriptor">Type descriptor for the queries.</param>
        /// <param name="referencingDescriptors">Possible referencing descriptors.</param>
        public static IList<IQuery> CreateSimpleReverseLinkQueries(
            ISession session,
            IBusinessObject bo,
            TypeDescriptor typeDescriptor,
            IEnumerable<TypeDescriptor> referencingDescriptors )
        {
            List<IQuery> queries = new List<IQuery>( );

            // Pairs every reference of every candidate descriptor with the descriptor that owns
            // it, then keeps the pairs whose target is the examined descriptor. The owner is kept
            // because the HQL needs its name; the final Select only rebuilds the same pair. The
            // sequence is lazy and is enumerated once by the loop below.
            var associations = referencingDescriptors
                .SelectMany( referencingDescriptor =>
                    referencingDescriptor.ReferenceDescriptors.Values,
                    ( referencingDescriptor, reference ) =>
                        new { referencingDescriptor, reference } )
                .Where( e =>
                    e.reference.TypeDescriptor == typeDescriptor )
                .Select( e =>
                    new { reference = e.reference, referencingDescriptor = e.referencingDescriptor } );

            // One query is built per matching reference. A type with two references to the
            // examined type yields two queries, and a type that never refers to it yields none.
            foreach( var association in associations )
            {
                // For owner Invoice and reference Customer this gives "from Invoice where
                // CustomerId = :id", so the filtered property is always the reference name plus
                // Id.
                IQuery query = session.CreateQuery(
                    string.Format(
					"from {0} where {1}Id = :id",
                    association.referencingDescriptor.Name,
                    association.reference.Name ) )
                    .SetParameter( "id", bo.Key.Id );
                queries.Add( query );
            }
            return queries;
        }

        /// <summary>
        /// Gets the queries for all existing links.
        /// </summary>
        /// <param name="session">Session to use.</param>
        /// <param name="bo">BusinessObject to examine.</param>
        /// <param name="typeDescriptor">Type descriptor for the queries.</param>
        /// <param name="referencingDescriptors">Possible referencing descriptors.</param>
        public static IList<IQuery> CreateListReverseLinkQueries(
            ISession session,
            IBusinessObject bo,
            TypeDescriptor typeDescriptor,
            IEnumerable<TypeDescriptor> referencingDescriptors )
        {
            List<IQuery> queries = new List<IQuery>( );

            // Same pairing as the simple case, but over each descriptor's reference lists, because
            // objects held in a list can't be matched by a single Id property.
            var associations = referencingDescriptors
                .SelectMany( referencingDescriptor =>
                    referencingDescriptor.ReferenceListDescriptors.Values,
                    ( referencingDescriptor, reference ) =>
                        new { referencingDescriptor, reference } )
                .Where( e =>
                    e.reference.TypeDescriptor == typeDescriptor )
                .Select( e =>
                    new { reference = e.reference, referencingDescriptor = e.referencingDescriptor } );

            foreach( var association in associations )
            {
                // The lowercased names serve as HQL aliases for the owning entity and for the
                // joined collection.
                string entity = association.referencingDescriptor.Name;
                string entityLower = entity.ToLower( );
                string type = association.reference.Name;
                string typeLower = type.ToLower( );
                // For entity Basket and list Items the query reads "select basket from Basket
                // basket left join basket.Items items where items.Id = :id", which returns the
                // owners whose list holds an element with that id.
                IQuery query = session.CreateQuery(
                    string.Format(
                    "select {1} from {0} {1} left join {1}.{2} {3} where {3}.Id = :id",
                    entity, entityLower, type, typeLower ) )
                    .SetParameter( "id", bo.Key.Id );
                queries.Add( query );
            }
            return queries;
        }

        /// <summary>
        /// Creates queries to access the parents of a business-object.
        /// </summary>
        /// <param name="session">The nhibernate session object.</param>
        /// <param name="bo">BusinessObject to examine.</param>
        /// <param name="typeDescriptor">Descriptor of the business-object.</param>
        /// <param name="parentDescriptors">Possible ancestor descriptors.</param>
        /// <returns>List of nhibernate queries.</returns>
        public static IList<IQuery> CreateParentQueries(
            ISession session,
            IBusinessObject bo,
            TypeDescriptor typeDescriptor,
            IEnumerable<TypeDescriptor> parentDescriptors )
        {
            // Parents holding the object as a single child come first, then parents holding it in
            // a child list.
            List<IQuery> queries = new List<IQuery>( );
            queries.AddRange( CreateSimpleParentQueries(
                session,
                bo,
                typeDescriptor,
                parentDescriptors ) );
            queries.AddRange( CreateListParentQueries(
                session,
                bo,
                typeDescriptor,
                parentDescriptors ) );
            return queries;
        }

        /// <summary>
        /// Creates queries to access the parents holding the business-object as single child.
        /// </summary>
        /// <param name="session">The nhibernate session object.</param>
        /// <param name="bo">BusinessObject to examine.</param>
        /// <param name="typeDescriptor">Descriptor of the business-object.</param>
        /// <param name="parentDescriptors">Possible ancestor descriptors.</param>
        /// <returns>List of nhibernate queries.</returns>
        public static IList<IQuery> CreateSimpleParentQueries(
            ISession session,
            IBusinessObject bo,
            TypeDescriptor typeDescriptor,
            IEnumerable<TypeDescriptor> parentDescriptors )
        {
            List<IQuery> queries = new List<IQuery>( );

            // Pairs each child property of each possible parent with that parent and keeps those
            // whose child type is the examined type. Reading TypeDescriptor on a ChildDescriptor
            // throws when its Type attribute names no known type, so such an error surfaces here
            // during enumeration.
            var parents = parentDescriptors
                .SelectMany( parentDescriptor =>
                    parentDescriptor.ChildDescriptors.Values,
                    ( parentDescriptor, parent ) =>
                        new { parentDescriptor, parent } )
                .Where( e =>
                    e.parent.TypeDescriptor == typeDescriptor )
                .Select( e =>
                    new { parent = e.parent, parentDescriptor = e.parentDescriptor } );

            foreach( var parent in parents )
            {
                // Filters on MappingName rather than on Name plus Id, so a MappingName attribute
                // changes the queried property. For parent Person and child Address without one,
                // the query is "from Person where AddressId = :id".
                IQuery query = session.CreateQuery(
                    string.Format(
					"from {0} where {1} = :id",
                    parent.parentDescriptor.Name,
                    parent.parent.MappingName ) )
                    .SetParameter( "id", bo.Key.Id );
                queries.Add( query );
            }
            return queries;
        }

        /// <summary>
        /// Creates queries to access the parents holding the business-object in a child list.
        /// </summary>
        /// <param name="session">The nhibernate session object.</param>
        /// <param name="bo">BusinessObject to examine.</param>
        /// <param name="typeDescriptor">Descriptor of the business-object.</param>
        /// <param name="parentDescriptors">Possible ancestor descriptors.</param>
        /// <returns>List of nhibernate queries.</returns>
        public static IList<IQuery> CreateListParentQueries(
            ISession session,
            IBusinessObject bo,
            TypeDescriptor typeDescriptor,
              IEnumerable<TypeDescriptor> parentDescriptors )
        {
            List<IQuery> queries = new List<IQuery>( );

            // Same selection over child lists; ChildListDescriptor.TypeDescriptor throws in the
            // same way for an unknown type.
            var parents = parentDescriptors
                .SelectMany( parentDescriptor =>
                    parentDescriptor.ChildListDescriptors.Values,
                    ( parentDescriptor, parent ) =>
                        new { parentDescriptor, parent } )
                .Where( e =>
                    e.parent.TypeDescriptor == typeDescriptor )
                .Select( e =>
                    new { parent = e.parent, parentDescriptor = e.parentDescriptor } );

            foreach( var parent in parents )
            {
                string entity = parent.parentDescriptor.Name;
                string entityLower = entity.ToLower( );
                string type = parent.parent.Name;
                string typeLower = type.ToLower( );
                // Joins through the child list by its Name, not its MappingName, and returns each
                // parent whose list holds an element with the given Id.
                IQuery query = session.CreateQuery(
                    string.Format(
                    "select {1} from {0} {1} left join {1}.{2} {3} where {3}.Id = :id",
                    entity, entityLower, type, typeLower ) )
                    .SetParameter( "id", bo.Key.Id );
                queries.Add( query );
            }
            return queries;
        }
        #endregion
    }

}
