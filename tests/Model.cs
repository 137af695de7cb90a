/*
 * The test model of the business-object tests, written to the conventions of BusinessObjectFactory
 * and BusinessCollection: interfaces named I plus the class, protected constructors, fields named
 * after the properties, the mapped set and its BusinessCollection wrapper.
 */
using System;
using System.ComponentModel;
using System.Data;
using Iesi.Collections.Generic;
using NHibernate;
using NHibernate.BusinessObjects;
using NHibernate.SqlTypes;
using NHibernate.UserTypes;

namespace Solrolin.Tests
{
    public interface IFolder : IBusinessObject<Guid>
    {
        string Name { get; set; }
        INoteCollection Notes { get; }
    }

    public interface INote : IBusinessObject<Guid>
    {
        string Text { get; set; }
    }

    public interface INoteCollection : IBusinessCollection<INote>
    {
        INote CreateNote();
    }

    public class Folder : BusinessObject<Guid>, IFolder, INotifyPropertyChanged
    {
        private string _name;
        private ISet<INote> _notes = new HashedSet<INote>();

        protected Folder() { }

        protected Folder(Guid id) : base(id) { }

        public string Name
        {
            get { TestSession(); return _name; }
            set { TestObjectLock(); SetModified(); _name = value; NotifyPropertyChanged("Name"); }
        }

        INoteCollection IFolder.Notes { get { return InternalNotes; } }

        protected ISet<INote> Notes { get { return _notes; } set { _notes = value; } }

        protected NoteCollection InternalNotes { get { return new NoteCollection(this, () => _notes, () => Session); } }

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged { add { PropertyChanged += value; } remove { PropertyChanged -= value; } }
    }

    public class Note : BusinessObject<Guid>, INote
    {
        private string _text;

        protected Note() { }

        protected Note(Guid id) : base(id) { }

        public string Text
        {
            get { TestSession(); return _text; }
            set { TestObjectLock(); SetModified(); _text = value; NotifyPropertyChanged("Text"); }
        }
    }

    public class NoteCollection : BusinessCollection<INote>, INoteCollection
    {
        public NoteCollection(IBusinessObject owner, GetInternalSetDelegate internalSet, GetSessionDelegate session) : base(owner, internalSet, session) { }

        public INote CreateNote() { return CreateObject<INote>(); }
    }

    /// <summary>
    /// Stores a Guid id as its braced text, the form in which QueryFactory binds ids to its queries.
    /// </summary>
    public class BracedGuidType : IUserType
    {
        public SqlType[] SqlTypes { get { return new SqlType[] { new StringSqlType(38) }; } }
        public Type ReturnedType { get { return typeof(Guid); } }
        public bool IsMutable { get { return false; } }
        public new bool Equals(object x, object y) { return object.Equals(x, y); }
        public int GetHashCode(object x) { return x.GetHashCode(); }
        public object DeepCopy(object value) { return value; }
        public object Replace(object original, object target, object owner) { return original; }
        public object Assemble(object cached, object owner) { return cached; }
        public object Disassemble(object value) { return value; }

        public object NullSafeGet(IDataReader rs, string[] names, object owner)
        {
            var text = (string)NHibernateUtil.String.NullSafeGet(rs, names[0]);
            return text == null ? null : (object)new Guid(text);
        }

        public void NullSafeSet(IDbCommand cmd, object value, int index)
        {
            ((IDataParameter)cmd.Parameters[index]).Value = value == null ? DBNull.Value : value is Guid ? ((Guid)value).ToString("B") : value;
        }
    }
}
