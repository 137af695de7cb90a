/*
 * Pairs a business object with the kind of change pending for it; the type can be changed within
 * the assembly, so a pending change can be merged in place.
 */
namespace NHibernate.BusinessObjects.Notification
{
    internal class BusinessObjectChangeNotification : IBusinessObjectChangeNotification
    {
        public BusinessObjectChangeNotification(EChangeNotificationType type, IBusinessObject businessObject)
        {
            ChangeNotificationType = type;
            BusinessObject = businessObject;
        }

        public EChangeNotificationType ChangeNotificationType { get; internal set ; }

        public IBusinessObject BusinessObject { get; private set; }
    }
}
