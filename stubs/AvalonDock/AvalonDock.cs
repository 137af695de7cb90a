/*
 * Stand-in for the AvalonDock docking library, which no registry here serves: the members the
 * docking views use, as plain WPF controls. The docking manager is a dock panel: dockable contents
 * dock at the side their anchor names, and the documents of DocumentsSource fill the rest as tabs,
 * the active document selected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace AvalonDock
{
    public enum AnchorStyle
    {
        None,
        Left,
        Top,
        Right,
        Bottom
    }

    [Flags]
    public enum DockableStyle
    {
        None = 0,
        Floating = 1,
        LeftBorder = 2,
        BottomBorder = 4,
        DockableToBorders = 8,
        AutoHide = 16
    }

    /// <summary>
    /// Content shown by a docking manager, with a title and an icon.
    /// </summary>
    public abstract class ManagedContent : ContentControl
    {
        public string Title { get; set; }

        public ImageSource Icon { get; set; }
    }

    public class DocumentContent : ManagedContent
    {
        public bool IsFloatingAllowed { get; set; }
    }

    public class DockableContent : ManagedContent
    {
        private DockingManager _manager;

        public DockableContent()
        {
            IsCloseable = true;
        }

        public DockableStyle DockableStyle { get; set; }

        public bool IsCloseable { get; set; }

        /// <summary>Gets or sets whether closing only hides the content, so that it can be shown again.</summary>
        public bool HideOnClose { get; set; }

        public void Show(DockingManager manager, AnchorStyle anchor)
        {
            _manager = manager;
            manager.Show(this, anchor);
        }

        public void Close()
        {
            if (_manager != null)
                _manager.Close(this);
        }
    }

    public class DockingManager : DockPanel
    {
        public static readonly DependencyProperty ActiveDocumentProperty =
            DependencyProperty.Register("ActiveDocument", typeof(ManagedContent), typeof(DockingManager),
                                        new PropertyMetadata((d, e) => ((DockingManager)d).OnActiveDocumentChanged(e)));

        private readonly TabControl _documents = new TabControl();
        private readonly List<DockableContent> _dockableContents = new List<DockableContent>();

        public DockingManager()
        {
            var header = new Style(typeof(TabItem));
            header.Setters.Add(new Setter(HeaderedContentControl.HeaderProperty, new Binding("Content.Title") { RelativeSource = RelativeSource.Self }));
            _documents.ItemContainerStyle = header;
            _documents.SelectionChanged += (sender, e) =>
            {
                if (e.OriginalSource == _documents)
                    ActiveDocument = _documents.SelectedItem as ManagedContent;
            };
            Children.Add(_documents);
        }

        public IEnumerable DocumentsSource
        {
            get { return _documents.ItemsSource; }
            set { _documents.ItemsSource = value; }
        }

        public ManagedContent ActiveDocument
        {
            get { return (ManagedContent)GetValue(ActiveDocumentProperty); }
            set { SetValue(ActiveDocumentProperty, value); }
        }

        public IEnumerable<DockableContent> DockableContents
        {
            get { return _dockableContents; }
        }

        protected virtual void OnActiveDocumentChanged(DependencyPropertyChangedEventArgs e)
        {
            _documents.SelectedItem = e.NewValue;
        }

        internal void Show(DockableContent content, AnchorStyle anchor)
        {
            if (!_dockableContents.Contains(content))
            {
                _dockableContents.Add(content);
                // The documents stay the last child, which fills the space left.
                Children.Insert(Children.Count - 1, content);
            }
            SetDock(content, anchor == AnchorStyle.Top ? Dock.Top : anchor == AnchorStyle.Right ? Dock.Right : anchor == AnchorStyle.Bottom ? Dock.Bottom : Dock.Left);
            content.Visibility = Visibility.Visible;
        }

        internal void Close(DockableContent content)
        {
            if (content.HideOnClose)
            {
                content.Visibility = Visibility.Collapsed;
                return;
            }
            _dockableContents.Remove(content);
            Children.Remove(content);
        }
    }
}
