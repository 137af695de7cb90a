/*
 * A base screen model that hooks into WPF binding and command routing. Construction takes a parent,
 * names, a template selector bound to this instance, a command sink and a weak subscription to the
 * application shutdown handler. Property setters call NotifyPropertyChanged, which marshals the
 * notice onto the dispatcher of the thread that created the object. Binding validation comes
 * through the IDataErrorInfo indexer into OnValidate, which reads the property by reflection and
 * checks it against its annotation attributes. Child screen models are created through
 * ViewModelFactory with this instance as their parent, and their views come from the descriptors
 * registered on the template selector.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Microsoft.Practices.ServiceLocation;
using Solrolin.Framework.Commands;
using Solrolin.Framework.WPF.Commands;
using ICommand = System.Windows.Input.ICommand;

#endregion Using Directives

namespace Solrolin.Framework.WPF.ViewModels
{
    /// <summary>
    /// Defines the base class that provides functionality common to all ViewModels.
    /// </summary>
    public abstract class ViewModel :
        DependencyObject, IViewModel, ICommandSink, INotifyPropertyChanged, IDataErrorInfo
    {
        #region Fields

        /// <summary>
        /// Created once in the constructor with this instance. Every descriptor passed to
        /// RegisterDataTemplate or RegisterDataTemplates is added to it, and DataTemplateSelector
        /// always returns this same object.
        /// </summary>
        private readonly ViewModelToViewDataTemplateSelector _templateSelector;
        /// <summary>
        /// Stays null until CommandFactory is first read, and is then reused for the object's
        /// lifetime.
        /// </summary>
        private ICommandFactory _commandFactory;
        private string _displayName;
        private ImageSource _icon;
        private IViewModel _parentViewModel;
        private IViewModel _subViewModel;

        /// <summary>
        /// Backing delegate for the PropertyChanged event, so NotifyPropertyChanged can test it for
        /// null and invoke it directly.
        /// </summary>
        private PropertyChangedEventHandler _propertyChanged;
        /// <summary>
        /// Resolved from the service locator on the first LoadResource call and cached after that.
        /// </summary>
        private Solrolin.Framework.WPF.Resources.IWPFLocalizer _localizer;

        #endregion Fields

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModel"/> class.
        /// </summary>
        protected ViewModel() : this( null, string.Empty, string.Empty ) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModel"/> class.
        /// </summary>
        /// <param name="parentViewModel">The parent view model.</param>
        protected ViewModel( IViewModel parentViewModel ) : this( parentViewModel, string.Empty, string.Empty ) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModel"/> class.
        /// </summary>
        /// <param name="parentViewModel">The parent view model.</param>
        /// <param name="name">The unique name of this ViewModel, typically it's class name.</param>
        protected ViewModel( IViewModel parentViewModel, string name ) : this( parentViewModel, name, string.Empty ) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModel"/> class.
        /// </summary>
        /// <param name="name">The unique name of this ViewModel, typically it's class name.</param>
        /// <param name="displayName">The display name.</param>
        protected ViewModel( string name, string displayName ) : this( null, name, displayName ) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModel"/> class.
        /// </summary>
        /// <param name="name">The unique name of this ViewModel, typically it's class name.</param>
        protected ViewModel( string name ) : this( null, name, string.Empty ) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ViewModel"/> class.
        /// </summary>
        /// <param name="parentViewModel">The parent view model.</param>
        /// <param name="name">The unique name of this ViewModel, typically it's class name.</param>
        /// <param name="displayName">The display name.</param>
        protected ViewModel( IViewModel parentViewModel, string name, string displayName )
        {
            // Every other constructor chains here. The parameterless one gives a null parent and
            // empty names. Because DisplayName goes through its setter, the change from null to
            // string.Empty counts as a change, but NotifyPropertyChanged returns early because
            // nothing has subscribed yet.
            Name = name;
            DisplayName = displayName;
            _parentViewModel = parentViewModel;

            _templateSelector = new ViewModelToViewDataTemplateSelector( this );
            CommandSink = new CommandSink();

            // ServiceLocator.Current must be configured before any view model is built. The
            // handler's event holds this instance only weakly, so OnApplicationShutdownRequest runs
            // for every live view model while a discarded one can be collected; its subscription
            // is dropped at the first request after that.
            var shutdownHandler = ServiceLocator.Current.GetInstance<IFrameworkApplicationShutdownHandler>( "Framework.ApplicationShutdownHandler" );
            if( shutdownHandler != null ) {
                var self = new WeakReference( this );
                EventHandler<FrameworkApplicationShutdownRequestEventArgs> onShutdownRequest = null;
                onShutdownRequest = ( sender, e ) => {
                    var viewModel = ( ViewModel ) self.Target;
                    if( viewModel != null )
                        viewModel.OnApplicationShutdownRequest( sender, e );
                    else
                        shutdownHandler.ShutdownRequest -= onShutdownRequest;
                };
                shutdownHandler.ShutdownRequest += onShutdownRequest;
            }
        }

        /// <summary>
        /// The default does nothing. Derived classes override it to react when the application asks
        /// to shut down.
        /// </summary>
        protected virtual void OnApplicationShutdownRequest( object sender, FrameworkApplicationShutdownRequestEventArgs e ) { }

        #endregion Construction

        #region IViewModel Members

        /// <summary>
        /// Gets the data template selector to use when data-binding views to this ViewModel.
        /// </summary>
        /// <value>The data template selector to use when data-binding views to this ViewModel.</value>
        public DataTemplateSelector DataTemplateSelector {
            get { return _templateSelector; }
        }

        /// <summary>
        /// The constructor assigns a fresh sink, and derived classes may replace it.
        /// CanExecuteCommand and ExecuteCommand always forward to whatever sink is current.
        /// </summary>
        protected CommandSink CommandSink { get; set; }

        protected ICommandFactory CommandFactory {
            // Lazy initialisation: the first read fetches the shared factory instance, and later
            // reads return the cached field.
            get { return _commandFactory ?? ( _commandFactory = Solrolin.Framework.Commands.CommandFactory.GetInstance() ); }
        }

        #endregion IViewModel Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            // Explicit accessors keep the delegate in _propertyChanged rather than in a
            // compiler-generated field, so the raise path can read it directly.
            add { _propertyChanged = ( PropertyChangedEventHandler ) Delegate.Combine( _propertyChanged, value ); }
            remove { _propertyChanged = ( PropertyChangedEventHandler ) Delegate.Remove( _propertyChanged, value ); }
        }

        #region ICommandSink Members

        /// <summary>
        /// The out flag reports whether the sink recognised the command. The return value only
        /// matters when it did.
        /// </summary>
        public bool CanExecuteCommand( ICommand command, object parameter, out bool handled ) {
            return CommandSink.CanExecuteCommand( command, parameter, out handled );
        }

        public void ExecuteCommand( ICommand command, object parameter, out bool handled ) {
            CommandSink.ExecuteCommand( command, parameter, out handled );
        }

        #endregion ICommandSink Members

        #region IViewModel Members

        /// <summary>
        /// Gets or sets the parent view model.
        /// </summary>
        /// <value>The parent view model.</value>
        public IViewModel Parent {
            get { return _parentViewModel; }
            set {
                // A notice is raised only when a different object is assigned. Setting the same
                // reference again does nothing.
                if( !ReferenceEquals( _parentViewModel, value ) ) {
                    _parentViewModel = value;
                    NotifyPropertyChanged( "Parent" );
                }
            }
        }

        /// <summary>
        /// Gets or sets the unique name this view model will be registered under.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the display name.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName {
            get { return _displayName; }
            set {
                // String != compares contents, so assigning an equal string held in a different
                // instance raises no notice.
                if( _displayName != value ) {
                    _displayName = value;
                    NotifyPropertyChanged( "DisplayName" );
                }
            }
        }

        /// <summary>
        /// Creates a new instance of the specified view model type, initializes the parent view model
        /// and registers it with the ViewModelFactory.
        /// </summary>
        /// <typeparam name="TViewModel">The type of the view model.</typeparam>
        /// <returns></returns>
        public TViewModel CreateViewModel<TViewModel>() where TViewModel : IViewModel {
            // Passing this makes the new view model a child of this one.
            return ViewModelFactory.CreateViewModel<TViewModel>( this );
        }

        /// <summary>
        /// Creates an instance of the specified view model type and initializes the parent view model
        /// and registers it with the ViewModelFactory.
        /// </summary>
        /// <typeparam name="TViewModel">The type of the view model.</typeparam>
        /// <param name="viewModelType">Type of the view model.</param>
        /// <returns></returns>
        public TViewModel CreateViewModel<TViewModel>( Type viewModelType )
            where TViewModel : IViewModel
        {
            // TViewModel is the type returned to the caller, while viewModelType is the type to
            // build. The factory receives both, with this instance as the parent.
            return ViewModelFactory.CreateViewModel<TViewModel>( viewModelType, this );
        }

        /// <summary>
        /// Registers the specified data template with this view model.
        /// </summary>
        /// <param name="descriptor">The descriptor.</param>
        public void RegisterDataTemplate( IViewModelDescriptor descriptor ) {
            _templateSelector.Register( descriptor );
        }

        /// <summary>
        /// Registers the specified data templates with this view model.
        /// </summary>
        /// <param name="descriptors">The descriptors.</param>
        public void RegisterDataTemplates( IEnumerable<IViewModelDescriptor> descriptors ) {
            // Each descriptor is registered in enumeration order. A null sequence makes the
            // foreach throw before anything is registered.
            foreach( var descriptor in descriptors ) {
                _templateSelector.Register( descriptor );
            }
        }

        /// <summary>
        /// Gets or sets the sub view model.
        /// </summary>
        /// <value>The sub view model.</value>
        public IViewModel SubViewModel {
            get { return _subViewModel; }
            set {
                // Compared by reference, so replacing the child with an equal but distinct object
                // still notifies.
                if( !ReferenceEquals( _subViewModel, value ) ) {
                    _subViewModel = value;
                    NotifyPropertyChanged( "SubViewModel" );
                }
            }
        }

        /// <summary>
        /// Gets or sets the icon for this view model.
        /// </summary>
        /// <value>The icon.</value>
        /// <remarks>The returned image can be used for screen controls that needs to display a icon making it easy and seamless to display
        /// various ViewModels in for example a tab control (that is typical for most Visual Studio dockable content tabcontrols).</remarks>
        public ImageSource Icon {
            get { return _icon; }
            set {
                // Compared by reference, so swapping in a different ImageSource always raises a
                // notice.
                if( !ReferenceEquals( _icon, value ) ) {
                    _icon = value;
                    NotifyPropertyChanged( "Icon" );
                }
            }
        }

        #endregion

        #region IDataErrorInfo Members

        /// <summary>
        /// Gets the error message for the property with the given name.
        /// </summary>
        public string this[ string propertyName ] {
            // WPF binding with data-error validation reads this indexer for each bound property.
            // An empty string means the value is valid.
            get { return OnValidate( propertyName ); }
        }

        /// <summary>
        /// Returns an error string if this instance contains a validation error, otherwise returns an empty string.
        /// </summary>
        public string Error {
            // Always throws, so consumers must ask per property through the indexer instead.
            get { throw new NotSupportedException( "IDataErrorInfo.Error is not supported, use IDataErrorInfo.this[propertyName] instead." ); }
        }

        #endregion IDataErrorInfo Members

        #region IViewModel Members

        /// <summary>
        /// Creates a new instance of the specified view model type, initializes the parent view model
        /// and registers it with the ViewModelFactory.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public IViewModel CreateViewModel( Type type ) {
            // Non-generic form for callers that only know the type at run time. The result is
            // typed as IViewModel.
            return ViewModelFactory.CreateViewModel( type, this );
        }

        #endregion IViewModel Members

        /// <summary>
        /// One list reused by every OnValidate call. It is cleared at the start of each call, so it
        /// only ever holds the results of the latest check.
        /// </summary>
        private readonly IList<System.ComponentModel.DataAnnotations.ValidationResult> _validationResults = new List<System.ComponentModel.DataAnnotations.ValidationResult>();

        protected void NotifyPropertyChanged( string propertyName )
        {
            // Checked only when contract checking is enabled. An empty name would produce event
            // arguments that bindings treat as covering all properties.
            Contract.Assert( !string.IsNullOrEmpty( propertyName ) );

            // With no subscribers there is nothing to marshal, which also spares a dispatcher
            // round trip. The subscribers are read once, so a detach before the callback runs
            // cannot leave it without a delegate.
            var propertyChanged = _propertyChanged;
            if( propertyChanged == null )
                return;

            // We need to raise the event on the dispatcher because we cannot
            // require that background calculations are run on STA threads.
            Dispatcher.Invoke( DispatcherPriority.Normal, ( Action ) ( () => {
                // Dispatcher.Invoke is synchronous, so the setter that called
                // NotifyPropertyChanged waits until handlers have run on the thread that created
                // this DependencyObject.
                propertyChanged( this, new PropertyChangedEventArgs( propertyName ) );
            } ) );
        }

        /// <summary>
        /// The direct cast throws InvalidCastException when the stored object is not a TResource. A
        /// null object passes through for reference types but fails when unboxed into a value type.
        /// </summary>
        protected TResource LoadResource<TResource>( string key ) {
            if( _localizer == null )
                _localizer = ServiceLocator.Current.GetInstance<Solrolin.Framework.WPF.Resources.IWPFLocalizer>( "Framework.WPF.Localizer" );

            return ( TResource ) _localizer.GetObject( key );
        }
        /// <summary>
        /// Convenience wrapper that fixes TResource to string.
        /// </summary>
        protected string LoadResourceString( string key ) {
            return LoadResource<string>( key );
        }

        /// <summary>
        /// Returns only the first failure's message. For example, a property with two failing
        /// attributes shows just the message of whichever result comes first in the list. Derived
        /// classes can override this to add rules that annotations cannot express.
        /// </summary>
        protected virtual string OnValidate( string propertyName ) {
            Contract.Assert( !string.IsNullOrEmpty( propertyName ) );

            var error = string.Empty;
            _validationResults.Clear();

            var propertyValue = GetValue( propertyName );
            // The context names this instance and the member, so the validator can find the
            // property's validation attributes and check the current value against them.
            bool valid = Validator.TryValidateProperty( propertyValue, new ValidationContext( this, null, null ) {
                MemberName = propertyName
            }, _validationResults );
            if( !valid ) {
                var validationResult = _validationResults.First();
                error = validationResult.ErrorMessage;
            }

            return error;
        }

        /// <summary>
        /// Looks up a public instance property by name and invokes its getter with no arguments. An
        /// unknown name or a write-only property makes the chain dereference null and throw
        /// NullReferenceException.
        /// </summary>
        private object GetValue( string propertyName ) {
            return GetType()
                .GetProperty( propertyName )
                .GetGetMethod()
                .Invoke( this, BindingFlags.Instance, null, null, null );
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are dropped from builds
        /// without the DEBUG symbol. TypeDescriptor sees only properties exposed through the
        /// component model, so a misspelled name in a notice throws here in debug builds.
        /// </summary>
        [DebuggerStepThrough]
        [Conditional( "DEBUG" )]
        public void VerifyPropertyName( string propertyName ) {
            // Verify that the property name matches a real, 
            // public, instance property on this object.
            if( TypeDescriptor.GetProperties( this )[ propertyName ] == null ) {
                throw new Exception( string.Format( "Invalid property name: {0}", propertyName ) );
            }
        }
    }
}
