/*
 * Tests of business sessions on the fixture's shared document. They cover creating, reading,
 * changing and deleting folders and notes, child lists, transactions and rollback, threads, and
 * change notifications. InSession opens a session, runs the work and closes the session even when
 * the work fails. InTransaction begins a transaction, runs the work and commits. Folder finds a
 * folder by its exact name with Single, so each folder name used with it occurs once in this
 * class. Most tests write in one session and check in a new one, so they read what reached the
 * database.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using NHibernate.BusinessObjects;
using Xunit;

namespace Solrolin.Tests
{
    public class BusinessSessionTests : IClassFixture<DocumentFixture>
    {
        private readonly IBusinessDocument _document;

        public BusinessSessionTests(DocumentFixture fixture)
        {
            _document = fixture.Document;
        }

        /// <summary>
        /// Settings default to a new BusinessSessionSettings when none are given.
        /// </summary>
        private void InSession(Action<IBusinessSession> work, BusinessSessionSettings settings = null)
        {
            var session = _document.OpenSession(settings ?? new BusinessSessionSettings());
            try
            {
                work(session);
            }
            finally
            {
                session.Close();
            }
        }

        /// <summary>
        /// Rolls nothing back: when the work throws, the exception propagates with the transaction
        /// still open, and the caller's session close deals with it.
        /// </summary>
        private static void InTransaction(IBusinessSession session, Action work)
        {
            var transaction = session.BeginTransaction();
            work();
            transaction.Commit();
        }

        private static IFolder Folder(IBusinessSession session, string name)
        {
            return session.Query<IFolder>().Single(f => f.Name == name);
        }

        [Fact]
        public void ObjectsCreatedAndCommittedAreReadBackInANewSession()
        {
            // Captured in the first session, so it can be compared with the folder loaded in the
            // second.
            Guid id = Guid.Empty;
            InSession(session =>
            {
                InTransaction(session, () =>
                {
                    var folder = session.CreateObject<IFolder>();
                    folder.Name = "created";
                    id = folder.Id;
                    // A new folder starts with a retention of one day, and the second session
                    // reads the same value back.
                    Assert.Equal(TimeSpan.FromDays(1), folder.Retention);
                    // Before commit, a new object is Transient and needs a flush. Once loaded in a
                    // later session it is Persistent.
                    Assert.Equal(EBusinessObjectState.Transient | EBusinessObjectState.NeedsFlush, folder.State);
                    session.CreateObject<IFolder>().Name = "created too";
                });
            });

            InSession(session =>
            {
                var folder = Folder(session, "created");
                Assert.Equal(id, folder.Id);
                Assert.Equal(TimeSpan.FromDays(1), folder.Retention);
                Assert.Equal(EBusinessObjectState.Persistent, folder.State);
                Assert.Same(session, folder.Session);
                Assert.Equal(new[] { "created", "created too" }, session.Query<IFolder>().Where(f => f.Name.StartsWith("created")).OrderBy(f => f.Name).Select(f => f.Name).ToArray());

                // InSession's finally closes this session again, so a second Close must not throw.
                session.Close();
                // Objects of a closed session become Disconnected and refuse reads with a
                // BusinessException.
                Assert.Equal(EBusinessObjectState.Disconnected, folder.State);
                Assert.Throws<BusinessException>(() => folder.Name);
            });
        }

        [Fact]
        public void ASessionServesOnlyItsThreadAndChangesNeedATransaction()
        {
            InSession(session =>
            {
                InTransaction(session, () => session.CreateObject<IFolder>().Name = "guarded");
                var folder = Folder(session, "guarded");

                // Without a transaction, setting a property fails with the Transaction error and
                // the value is unchanged. CreateObject is refused as well.
                Assert.Equal(EBusinessError.Transaction, Assert.Throws<BusinessException>(() => folder.Name = "changed").BusinessError);
                Assert.Throws<BusinessException>(() => session.CreateObject<IFolder>());
                Assert.Equal("guarded", folder.Name);

                var transaction = session.BeginTransaction();
                // A session allows only one open transaction at a time.
                Assert.Throws<BusinessException>(() => session.BeginTransaction());
                transaction.Commit();

                Exception other = null;
                IBusinessSession otherSession = null;
                // On another thread, reading the folder fails and the document has no current
                // session. A session serves only the thread that opened it.
                var thread = new Thread(() =>
                {
                    other = Record(() => folder.Name.ToString());
                    otherSession = _document.CurrentSession;
                });
                thread.Start();
                thread.Join();
                Assert.IsType<BusinessException>(other);
                Assert.Null(otherSession);
            });
        }

        /// <summary>
        /// Returns the exception instead of throwing it, so a failure on another thread can be
        /// checked on the test thread.
        /// </summary>
        private static Exception Record(Action action)
        {
            try { action(); return null; } catch (Exception exception) { return exception; }
        }

        [Fact]
        public void ChildListsCreateMoveAndRemoveNotesAndFindTheirParent()
        {
            InSession(session => InTransaction(session, () =>
            {
                var source = session.CreateObject<IFolder>();
                source.Name = "source";
                source.Notes.CreateNote().Text = "moved";
                source.Notes.CreateNote().Text = "removed";
                session.CreateObject<IFolder>().Name = "target";
            }));

            InSession(session =>
            {
                var source = Folder(session, "source");
                var target = Folder(session, "target");
                var moved = source.Notes.Single(n => n.Text == "moved");
                // Parent and FindParent<IFolder> both lead to the folder that holds the note's
                // list.
                Assert.Equal(source, moved.Parent);
                Assert.Equal(source, moved.FindParent<IFolder>());
                // Adding a note that already belongs to another list throws
                // InvalidOperationException. Move is the way to transfer a note.
                Assert.Throws<InvalidOperationException>(() => target.Notes.Add(moved));

                InTransaction(session, () =>
                {
                    // A target of another element type is refused before the note leaves its list.
                    var otherType = new BusinessCollection<IBusinessObject>(target, () => new Iesi.Collections.Generic.HashedSet<IBusinessObject>(), () => session);
                    Assert.Throws<BusinessException>(() => source.Notes.Move(moved, otherType));
                    source.Notes.Move(moved, target.Notes);
                    // Removing a child from its list deletes it from the database, as the query in
                    // the last session shows.
                    Assert.True(source.Notes.Remove(source.Notes.Single(n => n.Text == "removed")));
                });
            });

            InSession(session =>
            {
                Assert.Empty(Folder(session, "source").Notes);
                var moved = Folder(session, "target").Notes.Single();
                Assert.Equal("moved", moved.Text);
                Assert.Equal(Folder(session, "target"), moved.Parent);
                Assert.DoesNotContain(session.Query<INote>(), n => n.Text == "removed");
            });
        }

        [Fact]
        public void DeletingAFolderDeletesItsNotes()
        {
            InSession(session => InTransaction(session, () =>
            {
                var folder = session.CreateObject<IFolder>();
                folder.Name = "deleted";
                folder.Notes.CreateNote().Text = "deleted with its folder";
                // The cover is set so the delete can be checked to take the cover and its stamp
                // too. The queries below expect no covers or stamps at all to remain.
                folder.Cover = session.CreateObject<ICover>();
            }));

            InSession(session =>
            {
                var folder = Folder(session, "deleted");
                InTransaction(session, () => session.DeleteObject(folder));
                // A deleted object becomes Transient again.
                Assert.Equal(EBusinessObjectState.Transient, folder.State);
                Assert.Empty(session.Query<IFolder>().Where(f => f.Name == "deleted"));
                Assert.Empty(session.Query<INote>().Where(n => n.Text == "deleted with its folder"));
                // The cover was loaded lazily; its stamp goes with it.
                Assert.Empty(session.Query<ICover>());
                Assert.Empty(session.Query<IStamp>());
            });
        }

        [Fact]
        public void ARollbackDiscardsNewObjectsAndReloadsChangedOnes()
        {
            InSession(session => InTransaction(session, () => session.CreateObject<IFolder>().Name = "stays"));

            InSession(session =>
            {
                var folder = Folder(session, "stays");
                // The uncommitted new folder is visible to a query in the same session. After
                // rollback the new folder is Transient, and the changed folder has its stored name
                // back.
                var transaction = session.BeginTransaction();
                var created = session.CreateObject<IFolder>();
                created.Name = "rolled back";
                folder.Name = "renamed";
                Assert.Single(session.Query<IFolder>().Where(f => f.Name == "rolled back"));
                transaction.Rollback();

                Assert.Equal(EBusinessObjectState.Transient, created.State);
                Assert.Equal("stays", folder.Name);
                Assert.Empty(session.Query<IFolder>().Where(f => f.Name == "rolled back"));

                // The reloaded folder can be changed again.
                InTransaction(session, () => folder.Name = "stays changed");
            }, new BusinessSessionSettings { ReloadOnRollback = true, SingleConnection = true });

            InSession(session => Assert.Single(session.Query<IFolder>().Where(f => f.Name == "stays changed")));
        }

        [Fact]
        public void DeletingANoteClearsTheReferencesToIt()
        {
            InSession(session => InTransaction(session, () =>
            {
                var folder = session.CreateObject<IFolder>();
                folder.Name = "references";
                var referred = folder.Notes.CreateNote();
                referred.Text = "referred";
                // Two notes each refer to the same note through SeeAlso.
                foreach (var text in new[] { "first reference", "second reference" })
                {
                    var note = folder.Notes.CreateNote();
                    note.Text = text;
                    note.SeeAlso = referred;
                }
            }));

            // The note is deleted in its own session. Both referring notes survive with SeeAlso
            // cleared.
            InSession(session => InTransaction(session, () => session.DeleteObject(session.Query<INote>().Single(n => n.Text == "referred"))));

            InSession(session =>
            {
                var notes = Folder(session, "references").Notes.ToList();
                Assert.Equal(2, notes.Count);
                Assert.All(notes, note => Assert.Null(note.SeeAlso));
            });
        }

        [Fact]
        public void AnObjectCreatedAndDeletedInOneTransactionIsNotStored()
        {
            InSession(session => InTransaction(session, () =>
            {
                var folder = session.CreateObject<IFolder>();
                folder.Name = "temporary";
                // An object created and deleted within one transaction leaves nothing stored.
                session.DeleteObject(folder);
            }));

            InSession(session => Assert.Empty(session.Query<IFolder>().Where(f => f.Name == "temporary")));
        }

        [Fact]
        public void AfterARollbackWithTheDefaultSettingsLaterChangesAreSavedAndParentsReadAgain()
        {
            InSession(session => InTransaction(session, () =>
            {
                var folder = session.CreateObject<IFolder>();
                folder.Name = "before rollback";
                folder.Notes.CreateNote().Text = "not moved";
                session.CreateObject<IFolder>().Name = "move target";
            }));

            InSession(session =>
            {
                var folder = Folder(session, "before rollback");
                var target = Folder(session, "move target");
                var note = folder.Notes.Single();
                Assert.Equal(folder, note.Parent);

                var transaction = session.BeginTransaction();
                note.Text = "rolled back";
                folder.Notes.Move(note, target.Notes);
                Assert.Equal(target, note.Parent);
                // With the default settings, the rollback still undoes the move as far as Parent
                // is concerned: the note's parent is the original folder again. The later text
                // change then commits.
                transaction.Rollback();

                Assert.Equal(folder, note.Parent);
                InTransaction(session, () => note.Text = "after rollback");
            });

            InSession(session => Assert.Equal(Folder(session, "before rollback"), session.Query<INote>().Single(n => n.Text == "after rollback").Parent));
        }

        [Fact]
        public void SessionsOpenAndCloseOnSeveralThreads()
        {
            var failures = new List<Exception>();
            // Eight background threads each open and close 200 sessions, taking and disposing a
            // notification lock in each, and then store one folder named after their index. This
            // exercises the per-thread session bookkeeping concurrently. Being background threads,
            // hung ones do not keep the process alive.
            var threads = Enumerable.Range(0, 8).Select(i => new Thread(() =>
            {
                var failure = Record(() =>
                {
                    for (var n = 0; n < 200; n++)
                        InSession(session => session.CreateNotificationLock().Dispose());
                    InSession(session => InTransaction(session, () => session.CreateObject<IFolder>().Name = "thread " + i));
                });
                if (failure != null)
                    lock (failures) failures.Add(failure);
            }) { IsBackground = true }).ToList();
            threads.ForEach(thread => thread.Start());
            // A corrupted dictionary may hang a thread.
            Assert.All(threads, thread => Assert.True(thread.Join(TimeSpan.FromSeconds(30))));

            // Any exception from any thread fails the test.
            Assert.Empty(failures);
            // Eight folders, from thread 0 to thread 7, show that every thread's commit arrived.
            InSession(session => Assert.Equal(8, session.Query<IFolder>().Count(f => f.Name.StartsWith("thread "))));
        }

        [Fact]
        public void AReloadNotifiesItsChangeWhenItRuns()
        {
            InSession(session =>
            {
                InTransaction(session, () => session.CreateObject<IFolder>().Name = "reloaded");
                var folder = Folder(session, "reloaded");
                var changes = new List<string>();
                session.BusinessObjectsChanged += (s, list) => changes.AddRange(list.Select(c => c.ChangeNotificationType + " " + c.BusinessObject.GetType().Name));

                // Reload(true) raises no change notification, while Reload(false) raises a single
                // Modified notification for the folder.
                folder.Reload(true);
                Assert.Empty(changes);
                folder.Reload(false);
                Assert.Equal(new[] { "Modified Folder" }, changes);
            });
        }

        [Fact]
        public void ChangeNotificationsAreHeldBackUntilTheTransactionAndTheNotificationLockEnd()
        {
            InSession(session =>
            {
                InTransaction(session, () => session.CreateObject<IFolder>().Name = "watched");
                var folder = Folder(session, "watched");
                var properties = new List<string>();
                var changes = new List<string>();
                ((INotifyPropertyChanged)folder).PropertyChanged += (sender, e) => properties.Add(e.PropertyName);
                session.BusinessObjectsChanged += (s, list) => changes.AddRange(list.Select(c => c.ChangeNotificationType + " " + c.BusinessObject.GetType().Name));

                // While the notification lock is held, the commit raises nothing. When the lock is
                // disposed, the two Name changes come out as one Name event, and the session
                // reports Modified Folder followed by Added Note.
                using (session.CreateNotificationLock())
                {
                    InTransaction(session, () =>
                    {
                        folder.Name = "watched once";
                        folder.Name = "watched twice";
                        folder.Notes.CreateNote().Text = "added";
                    });
                    Assert.Empty(properties);
                    Assert.Empty(changes);
                }

                Assert.Equal(new[] { "Name" }, properties);
                Assert.Equal(new[] { "Modified Folder", "Added Note" }, changes);
            });
        }

        [Fact]
        public void AFailedCommitLeavesASessionThatCanOnlyBeRolledBackAndClosed()
        {
            InSession(session =>
            {
                // The commit fails with WriteError and the session becomes Faulted, so queries are
                // refused. Only Rollback, and then Close in InSession, still work.
                var transaction = session.BeginTransaction();
                // The name is required in the database.
                session.CreateObject<IFolder>().Name = null;
                Assert.Equal(EBusinessError.WriteError, Assert.Throws<BusinessException>(() => transaction.Commit()).BusinessError);

                Assert.Equal(EBusinessSessionState.Faulted, session.State);
                Assert.Throws<BusinessException>(() => session.Query<IFolder>());
                transaction.Rollback();
            });
            // A new session finds that the folder whose commit failed was not stored.
            InSession(session => Assert.Empty(session.Query<IFolder>().Where(f => f.Name == null)));
        }
    }
}
