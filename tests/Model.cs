/*
 * The test model of the business-object tests, written to the conventions of BusinessObjectFactory
 * and BusinessCollection: interfaces named I plus the class, protected constructors, fields named
 * after the properties, the mapped set and its BusinessCollection wrapper.
 */
using System;
using System.ComponentModel;
using Iesi.Collections.Generic;
using NHibernate.BusinessObjects;

namespace Solrolin.Tests
{
    /// <summary>
    /// Retention here and Stamp on ICover have only getters, so neither can be changed through the
    /// interfaces.
    /// </summary>
    public interface IFolder : IBusinessObject<Guid>
    {
        string Name { get; set; }
        TimeSpan Retention { get; }
        INoteCollection Notes { get; }
        ICover Cover { get; set; }
    }

    public interface ICover : IBusinessObject<Guid>
    {
        IStamp Stamp { get; }
    }

    public interface IStamp : IBusinessObject<Guid>
    {
    }

    public interface INote : IBusinessObject<Guid>
    {
        string Text { get; set; }
        INote SeeAlso { get; set; }
    }

    /// <summary>
    /// Adds a typed factory for notes to the business collection that IFolder.Notes returns.
    /// </summary>
    public interface INoteCollection : IBusinessCollection<INote>
    {
        INote CreateNote();
    }

    /// <summary>
    /// Each getter calls TestSession before reading. Each setter calls TestObjectLock and then
    /// SetModified before it writes the field, and raises PropertyChanged with the property name
    /// only after the write.
    /// </summary>
    public class Folder : BusinessObject<Guid>, IFolder, INotifyPropertyChanged
    {
        private string _name;
        private TimeSpan _retention;
        /// <summary>
        /// Starts as an empty set, so a new folder has a note set before anything replaces it.
        /// </summary>
        private ISet<INote> _notes = new HashedSet<INote>();
        private ICover _cover;

        protected Folder() { }

        protected Folder(Guid id) : base(id) { }

        public string Name
        {
            get { TestSession(); return _name; }
            set { TestObjectLock(); SetModified(); _name = value; NotifyPropertyChanged("Name"); }
        }

        public TimeSpan Retention
        {
            get { TestSession(); return _retention; }
        }

        public ICover Cover
        {
            get { TestSession(); return _cover; }
            set { TestObjectLock(); SetModified(); _cover = value; NotifyPropertyChanged("Cover"); }
        }

        /// <summary>
        /// Each access wraps the set in a new NoteCollection. The delegates read _notes and Session
        /// when they are called, so the wrapper also sees a set replaced through the protected
        /// Notes property.
        /// </summary>
        INoteCollection IFolder.Notes { get { return InternalNotes; } }

        /// <summary>
        /// Raw access to the set, kept apart from the collection wrapper that callers of IFolder
        /// get.
        /// </summary>
        protected ISet<INote> Notes { get { return _notes; } set { _notes = value; } }

        protected NoteCollection InternalNotes { get { return new NoteCollection(this, () => _notes, () => Session); } }

        /// <summary>
        /// Forwards subscriptions to an inherited PropertyChanged event, which Folder does not
        /// declare itself.
        /// </summary>
        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged { add { PropertyChanged += value; } remove { PropertyChanged -= value; } }
    }

    public class Note : BusinessObject<Guid>, INote
    {
        private string _text;
        private INote _seeAlso;

        protected Note() { }

        protected Note(Guid id) : base(id) { }

        public string Text
        {
            get { TestSession(); return _text; }
            set { TestObjectLock(); SetModified(); _text = value; NotifyPropertyChanged("Text"); }
        }

        public INote SeeAlso
        {
            get { TestSession(); return _seeAlso; }
            // Unlike Text, this setter also passes the new note to CheckNewReference before
            // storing it.
            set { TestObjectLock(); SetModified(); CheckNewReference(value); _seeAlso = value; NotifyPropertyChanged("SeeAlso"); }
        }
    }

    public class Cover : BusinessObject<Guid>, ICover
    {
        private IStamp _stamp;

        protected Cover() { }

        protected Cover(Guid id) : base(id) { }

        public IStamp Stamp
        {
            get { TestSession(); return _stamp; }
            // The setter is protected and skips the lock and modification calls, so only Cover or
            // a derived class can set the stamp.
            protected set { _stamp = value; }
        }
    }

    /// <summary>
    /// Adds no properties to what BusinessObject&lt;Guid&gt; provides.
    /// </summary>
    public class Stamp : BusinessObject<Guid>, IStamp
    {
        protected Stamp() { }

        protected Stamp(Guid id) : base(id) { }
    }

    public class NoteCollection : BusinessCollection<INote>, INoteCollection
    {
        public NoteCollection(IBusinessObject owner, GetInternalSetDelegate internalSet, GetSessionDelegate session) : base(owner, internalSet, session) { }

        /// <summary>
        /// Gives the base class's CreateObject a typed form for notes, as INoteCollection requires.
        /// </summary>
        public INote CreateNote() { return CreateObject<INote>(); }
    }

}
