using System;
using NHibernate.BusinessObjects;

namespace Solrolin.Tests
{
    /// <summary>
    /// An open test document on the Firebird server, deleted when the tests of a class are done.
    /// </summary>
    public class DocumentFixture : IDisposable
    {
        public DocumentFixture()
        {
            Document = BusinessDocumentFactory.CreateDocument(Firebird.Server, Firebird.NewDatabase(), null, Firebird.User, Firebird.Password, Firebird.Descriptions, Firebird.Configuration);
            Document.Open();
        }

        public IBusinessDocument Document { get; private set; }

        public void Dispose()
        {
            BusinessDocumentFactory.DeleteDocument(Document);
        }
    }
}
