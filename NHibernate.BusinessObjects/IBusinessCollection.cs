using System.Collections.Generic;

namespace NHibernate.BusinessObjects
{
    /// <summary>
    /// The children of a business object held in a list. New children are created through the list.
    /// </summary>
    public interface IBusinessCollection<TBO> : ICollection<TBO> where TBO : IBusinessObject
    {
        IBusinessSession Session { get; }

        /// <summary>Moves a child of this list to another list.</summary>
        void Move<TTarget>(TBO bo, IBusinessCollection<TTarget> target) where TTarget : IBusinessObject;
    }
}
