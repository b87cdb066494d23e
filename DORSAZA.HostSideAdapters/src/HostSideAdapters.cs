/*
 * Host side of a System.AddIn pipeline: it turns the streaming server, recorder and player
 * contracts into host views, and each view method or property forwards straight to its contract.
 * Events run the other way. Each host adapter builds one handler adapter per event, giving it the
 * host adapter itself and a MethodInfo for the matching non-public Fire_ method. The add-in side
 * calls that handler's Handler, which wraps the contract arguments in a view adapter, invokes
 * Fire_ by reflection and returns the view's Cancel. Every adapter that wraps a contract also
 * keeps a ContractHandle, which holds a lifetime token on that contract for as long as the adapter
 * is alive.
 */
using System;
using System.AddIn.Pipeline;
using System.Reflection;
using System.Windows.Forms.Integration;
using DORSAZA.Contracts;
using DORSAZA.HostAddInViews;

namespace DORSAZA.HostSideAdapters
{
    #region Event handler and argument adapters

    /// <summary>
    /// Each handler adapter is the host's handler contract: it wraps the add-in's arguments in a host view, calls the
    /// adapter's Fire_ method through reflection and hands the host's Cancel back.
    /// </summary>
    public class IInfoByUserEventHandlerViewToContractHostAdapter : ContractBase, IInfoByUserEventHandlerContract
    {
        /// <summary>
        /// The target that _event is invoked on. It is typed object so this handler type can serve
        /// any host adapter, provided _event is an instance method declared on that target's type.
        /// </summary>
        private readonly object _view;
        /// <summary>
        /// The Fire_ method that is invoked with the wrapped arguments. It must take exactly one
        /// parameter that accepts InfoByUserEventArgs.
        /// </summary>
        private readonly MethodInfo _event;

        public IInfoByUserEventHandlerViewToContractHostAdapter(object view, MethodInfo eventProp)
        {
            _view = view;
            _event = eventProp;
        }

        /// <summary>
        /// Builds a fresh view for each call, so a Cancel set by one host handler is seen by the
        /// handlers after it in the same call. The add-in side then gets the final value back. Any
        /// exception thrown inside Fire_ comes out of MethodInfo.Invoke wrapped in a
        /// TargetInvocationException.
        /// </summary>
        public bool Handler(IInfoByUserEventArgsContract args)
        {
            DORSAZA.HostAddInViews.InfoByUserEventArgs adaptedArgs = new InfoByUserEventArgsContractToViewHostAdapter(args);
            // The argument array needs exactly one element to match Fire_'s single parameter, or
            // Invoke throws a parameter count error.
            _event.Invoke(_view, new object[] { adaptedArgs });
            // Cancel is read only after Invoke returns, so it reflects what every host handler
            // set.
            return adaptedArgs.Cancel;
        }
    }

    public class InfoByUserEventArgsContractToViewHostAdapter : DORSAZA.HostAddInViews.InfoByUserEventArgs
    {
        private readonly IInfoByUserEventArgsContract _contract;
        /// <summary>
        /// Kept in a field so the contract's lifetime token is held while this view can still be
        /// reached. Once the handle is dropped, the token can be revoked and the remote arguments
        /// released.
        /// </summary>
        private readonly ContractHandle _handle;
        public InfoByUserEventArgsContractToViewHostAdapter(IInfoByUserEventArgsContract contract) { _contract = contract; _handle = new ContractHandle(contract); }
        /// <summary>
        /// Each property read goes through to the contract on every access; no value is cached, so
        /// each read is a call across the add-in boundary.
        /// </summary>
        public override int Uid { get { return _contract.Uid; } }
        public override string Info { get { return _contract.Info; } }
    }

    /// <summary>
    /// Follows the same steps as the info-by-user handler adapter, but for the plain Info event
    /// contract.
    /// </summary>
    public class IInfoEventHandlerViewToContractHostAdapter : ContractBase, IInfoEventHandlerContract
    {
        private readonly object _view;
        private readonly MethodInfo _event;

        public IInfoEventHandlerViewToContractHostAdapter(object view, MethodInfo eventProp)
        {
            _view = view;
            _event = eventProp;
        }

        /// <summary>
        /// Wraps the contract arguments, runs the Fire_ method by reflection, and returns the
        /// host's Cancel to the add-in side.
        /// </summary>
        public bool Handler(IInfoEventArgsContract args)
        {
            DORSAZA.HostAddInViews.InfoEventArgs adaptedArgs = new InfoEventArgsContractToViewHostAdapter(args);
            _event.Invoke(_view, new object[] { adaptedArgs });
            return adaptedArgs.Cancel;
        }
    }

    public class InfoEventArgsContractToViewHostAdapter : DORSAZA.HostAddInViews.InfoEventArgs
    {
        private readonly IInfoEventArgsContract _contract;
        private readonly ContractHandle _handle;
        /// <summary>
        /// The handle holds the arguments contract alive while host handlers read Info from it.
        /// </summary>
        public InfoEventArgsContractToViewHostAdapter(IInfoEventArgsContract contract) { _contract = contract; _handle = new ContractHandle(contract); }
        public override string Info { get { return _contract.Info; } }
    }

    /// <summary>
    /// Follows the same handler pattern for mouse event contracts.
    /// </summary>
    public class IMouseEventHandlerViewToContractHostAdapter : ContractBase, IMouseEventHandlerContract
    {
        private readonly object _view;
        private readonly MethodInfo _event;

        public IMouseEventHandlerViewToContractHostAdapter(object view, MethodInfo eventProp)
        {
            _view = view;
            _event = eventProp;
        }

        public bool Handler(IMouseEventArgsContract args)
        {
            // The view adapter reads Button, X, Y and nCH lazily from the contract, so handlers
            // see the add-in's values at the time they read them.
            DORSAZA.HostAddInViews.MouseEventArgs adaptedArgs = new MouseEventArgsContractToViewHostAdapter(args);
            _event.Invoke(_view, new object[] { adaptedArgs });
            return adaptedArgs.Cancel;
        }
    }

    public class MouseEventArgsContractToViewHostAdapter : DORSAZA.HostAddInViews.MouseEventArgs
    {
        private readonly IMouseEventArgsContract _contract;
        private readonly ContractHandle _handle;
        public MouseEventArgsContractToViewHostAdapter(IMouseEventArgsContract contract) { _contract = contract; _handle = new ContractHandle(contract); }
        public override int Button { get { return _contract.Button; } }
        public override int X { get { return _contract.X; } }
        public override int Y { get { return _contract.Y; } }
        /// <summary>
        /// Passed through as the contract reports it, with no conversion.
        /// </summary>
        public override int nCH { get { return _contract.nCH; } }
    }

    /// <summary>
    /// Follows the same handler pattern for the ready notification, whose only payload is Status.
    /// </summary>
    public class IOcxReadyEventHandlerViewToContractHostAdapter : ContractBase, IOcxReadyEventHandlerContract
    {
        private readonly object _view;
        private readonly MethodInfo _event;

        public IOcxReadyEventHandlerViewToContractHostAdapter(object view, MethodInfo eventProp)
        {
            _view = view;
            _event = eventProp;
        }

        public bool Handler(IOcxReadyEventArgsContract args)
        {
            DORSAZA.HostAddInViews.OcxReadyEventArgs adaptedArgs = new OcxReadyEventArgsContractToViewHostAdapter(args);
            _event.Invoke(_view, new object[] { adaptedArgs });
            return adaptedArgs.Cancel;
        }
    }

    public class OcxReadyEventArgsContractToViewHostAdapter : DORSAZA.HostAddInViews.OcxReadyEventArgs
    {
        private readonly IOcxReadyEventArgsContract _contract;
        private readonly ContractHandle _handle;
        public OcxReadyEventArgsContractToViewHostAdapter(IOcxReadyEventArgsContract contract) { _contract = contract; _handle = new ContractHandle(contract); }
        /// <summary>
        /// Status is returned as the contract's int, with no check against any set of known values.
        /// </summary>
        public override int Status { get { return _contract.Status; } }
    }

    /// <summary>
    /// Follows the same handler pattern for exceptions that the streaming server add-in reports.
    /// </summary>
    public class IStreamingServerExceptionEventHandlerViewToContractHostAdapter : ContractBase, IStreamingServerExceptionEventHandlerContract
    {
        private readonly object _view;
        private readonly MethodInfo _event;

        public IStreamingServerExceptionEventHandlerViewToContractHostAdapter(object view, MethodInfo eventProp)
        {
            _view = view;
            _event = eventProp;
        }

        public bool Handler(IStreamingServerExceptionEventArgsContract args)
        {
            StreamingServerExceptionEventArgs adaptedArgs = new StreamingServerExceptionEventArgsContractToViewHostAdapter(args);
            _event.Invoke(_view, new object[] { adaptedArgs });
            return adaptedArgs.Cancel;
        }
    }

    public class StreamingServerExceptionEventArgsContractToViewHostAdapter : StreamingServerExceptionEventArgs
    {
        private readonly IStreamingServerExceptionEventArgsContract _contract;
        private readonly ContractHandle _handle;
        public StreamingServerExceptionEventArgsContractToViewHostAdapter(IStreamingServerExceptionEventArgsContract contract) { _contract = contract; _handle = new ContractHandle(contract); }
        /// <summary>
        /// The contract hands back the exception object itself. Host handlers get it unchanged and
        /// may read or log it, but nothing here rethrows it.
        /// </summary>
        public override Exception ExceptionObject { get { return _contract.ExceptionObject; } }
    }

    /// <summary>
    /// Follows the same handler pattern for exceptions that the recorder add-in reports.
    /// </summary>
    public class IRecorderExceptionEventHandlerViewToContractHostAdapter : ContractBase, IRecorderExceptionEventHandlerContract
    {
        private readonly object _view;
        private readonly MethodInfo _event;

        public IRecorderExceptionEventHandlerViewToContractHostAdapter(object view, MethodInfo eventProp)
        {
            _view = view;
            _event = eventProp;
        }

        public bool Handler(IRecorderExceptionEventArgsContract args)
        {
            RecorderExceptionEventArgs adaptedArgs = new RecorderExceptionEventArgsContractToViewHostAdapter(args);
            _event.Invoke(_view, new object[] { adaptedArgs });
            return adaptedArgs.Cancel;
        }
    }

    public class RecorderExceptionEventArgsContractToViewHostAdapter : RecorderExceptionEventArgs
    {
        private readonly IRecorderExceptionEventArgsContract _contract;
        private readonly ContractHandle _handle;
        public RecorderExceptionEventArgsContractToViewHostAdapter(IRecorderExceptionEventArgsContract contract) { _contract = contract; _handle = new ContractHandle(contract); }
        /// <summary>
        /// The exception comes back exactly as the recorder contract supplies it.
        /// </summary>
        public override Exception ExceptionObject { get { return _contract.ExceptionObject; } }
    }

    /// <summary>
    /// Follows the same handler pattern for state changes. The streaming server adapter and the
    /// recorder adapter both use this type, each with its own Fire_ method.
    /// </summary>
    public class IStreamingStateChangedEventHandlerViewToContractHostAdapter : ContractBase, IStreamingStateChangedEventHandlerContract
    {
        private readonly object _view;
        private readonly MethodInfo _event;

        public IStreamingStateChangedEventHandlerViewToContractHostAdapter(object view, MethodInfo eventProp)
        {
            _view = view;
            _event = eventProp;
        }

        public bool Handler(IStreamingStateChangedEventArgsContract args)
        {
            StreamingStateChangedEventArgs adaptedArgs = new StreamingStateChangedEventArgsContractToViewHostAdapter(args);
            _event.Invoke(_view, new object[] { adaptedArgs });
            return adaptedArgs.Cancel;
        }
    }

    /// <summary>
    /// Unlike the other argument adapters, this one reads ChangedState once in its constructor and
    /// keeps no handle to the arguments contract. Only the nested state contract is held, through
    /// its own adapter's handle.
    /// </summary>
    public class StreamingStateChangedEventArgsContractToViewHostAdapter : StreamingStateChangedEventArgs
    {
        private readonly IChangedState _changedState;
        public StreamingStateChangedEventArgsContractToViewHostAdapter(IStreamingStateChangedEventArgsContract contract) { _changedState = new ChangedStateContractToViewHostAdapter(contract.ChangedState); }
        /// <summary>
        /// Returns the same adapter instance on every read, so all host handlers in one invocation
        /// share a single state view.
        /// </summary>
        public override IChangedState ChangedState { get { return _changedState; } }
    }

    /// <summary>
    /// The add-in side sends no error message, so ErrorMessage is null.
    /// </summary>
    public class ChangedStateContractToViewHostAdapter : IChangedState
    {
        private readonly IChangedStateContract _contract;
        private readonly ContractHandle _handle;
        /// <summary>
        /// The handle keeps the state contract alive while this view exists, because ItemId, Mrl
        /// and State are fetched from it on each read.
        /// </summary>
        public ChangedStateContractToViewHostAdapter(IChangedStateContract contract) { _contract = contract; _handle = new ContractHandle(contract); }
        public string ItemId { get { return _contract.ItemId; } }
        public string Mrl { get { return _contract.Mrl; } }
        /// <summary>
        /// A plain cast of the contract's value. Both sides must number the states the same way,
        /// and a value with no named member passes through as a bare number.
        /// </summary>
        public StreamingServerStates State { get { return (StreamingServerStates)_contract.State; } }
        public string ErrorMessage { get { return null; } }
    }

    #endregion

    /// <summary>
    /// Host-side adapter of the VLC streaming add-in. Events subscribe to the contract with the first host handler
    /// and unsubscribe after the last, as AMCCtrlHostAdapter's do.
    /// </summary>
    [HostAdapter]
    public class AddInStreamingServerHostAdapter : IAddInStreamingServer
    {
        /// <summary>
        /// The wrapped add-in contract. Every view call below forwards to it.
        /// </summary>
        private readonly IAddInStreamingServerContract _Contract;
        private readonly ContractHandle _ContractHandle;
        /// <summary>
        /// These handler adapters are created once and reused, so the same object is given to the
        /// contract's Add and Remove calls. That lets the add-in side match the two calls.
        /// </summary>
        private readonly IStreamingServerExceptionEventHandlerViewToContractHostAdapter StreamingServerException_Handler;
        private readonly IStreamingStateChangedEventHandlerViewToContractHostAdapter StreamingStateChanged_Handler;
        /// <summary>
        /// Resolved once per type by name, using NonPublic and Instance binding. If the Fire_
        /// method is renamed, GetMethod returns null and the first raised event fails inside
        /// Handler.
        /// </summary>
        private static MethodInfo s_StreamingServerExceptionFire = typeof(AddInStreamingServerHostAdapter).GetMethod("Fire_StreamingServerException", BindingFlags.NonPublic | BindingFlags.Instance);
        private static MethodInfo s_StreamingStateChangedFire = typeof(AddInStreamingServerHostAdapter).GetMethod("Fire_StreamingStateChanged", BindingFlags.NonPublic | BindingFlags.Instance);

        public AddInStreamingServerHostAdapter(IAddInStreamingServerContract contract)
        {
            _Contract = contract;
            _ContractHandle = new ContractHandle(contract);
            // Passes this together with the Fire_ MethodInfo, so the handler invokes this
            // instance's Fire_StreamingServerException.
            StreamingServerException_Handler = new IStreamingServerExceptionEventHandlerViewToContractHostAdapter(this, s_StreamingServerExceptionFire);
            StreamingStateChanged_Handler = new IStreamingStateChangedEventHandlerViewToContractHostAdapter(this, s_StreamingStateChangedFire);
        }

        /// <summary>
        /// Both Init overloads pass their arguments to the contract unchanged.
        /// </summary>
        public void Init(string config, string serverIP, bool loggerFlag) { _Contract.Init(config, serverIP, loggerFlag); }
        public void Init(string config, string serverIP, bool loggerFlag, string tempFolder) { _Contract.Init(config, serverIP, loggerFlag, tempFolder); }
        public void StopById(string itemId) { _Contract.StopById(itemId); }
        public void StartById(string itemId) { _Contract.StartById(itemId); }
        /// <summary>
        /// Returns whatever URL string the contract builds; this adapter does no checking or
        /// formatting.
        /// </summary>
        public string GetHttpStreamingUrl(string itemId, string mrl, float scale, int userPort, bool autoStartFlag) { return _Contract.GetHttpStreamingUrl(itemId, mrl, scale, userPort, autoStartFlag); }
        public string GetRtpStreamingUrl(string itemId, string mrl, float scale, int userPort, bool autoStartFlag) { return _Contract.GetRtpStreamingUrl(itemId, mrl, scale, userPort, autoStartFlag); }

        /// <summary>
        /// The private delegate that holds the host's handlers. Its null state decides when the
        /// contract subscription is made or dropped.
        /// </summary>
        event EventHandler<StreamingServerExceptionEventArgs> _StreamingServerException;
        public event EventHandler<StreamingServerExceptionEventArgs> StreamingServerException
        {
            add
            {
                // The check comes before += so the contract registration happens only when the
                // handler count goes from zero to one. For example, adding A registers, adding B
                // makes no call, removing A keeps the registration, and removing B unregisters.
                if (_StreamingServerException == null) { _Contract.StreamingServerExceptionAdd(StreamingServerException_Handler); }
                _StreamingServerException += value;
            }
            remove
            {
                // The handler is removed first, so the check below sees the remaining subscribers.
                // The contract registration is dropped only when none are left.
                _StreamingServerException -= value;
                if (_StreamingServerException == null) { _Contract.StreamingServerExceptionRemove(StreamingServerException_Handler); }
            }
        }

        /// <summary>
        /// Reached only by reflection from StreamingServerException_Handler. If the last host
        /// handler left before the add-in raised the event, the event is dropped and Cancel keeps
        /// its default.
        /// </summary>
        internal virtual void Fire_StreamingServerException(StreamingServerExceptionEventArgs args)
        {
            if (_StreamingServerException == null) { return; }
            // The multicast delegate calls handlers in the order they subscribed. If one throws,
            // the rest are skipped and the exception propagates through MethodInfo.Invoke back to
            // Handler.
            _StreamingServerException.Invoke(this, args);
        }

        event EventHandler<StreamingStateChangedEventArgs> _StreamingStateChanged;
        public event EventHandler<StreamingStateChangedEventArgs> StreamingStateChanged
        {
            add
            {
                // Registers with the contract only for the first host subscriber, in the same way
                // as the exception event above.
                if (_StreamingStateChanged == null) { _Contract.StreamingStateChangedAdd(StreamingStateChanged_Handler); }
                _StreamingStateChanged += value;
            }
            remove
            {
                // Removes the handler before the check, so the contract registration ends only
                // after the last host handler is gone.
                _StreamingStateChanged -= value;
                if (_StreamingStateChanged == null) { _Contract.StreamingStateChangedRemove(StreamingStateChanged_Handler); }
            }
        }

        /// <summary>
        /// Invoked by reflection through s_StreamingStateChangedFire. The null check drops any
        /// change that arrives while no host handler is subscribed.
        /// </summary>
        internal virtual void Fire_StreamingStateChanged(StreamingStateChangedEventArgs args)
        {
            if (_StreamingStateChanged == null) { return; }
            _StreamingStateChanged.Invoke(this, args);
        }

        /// <summary>
        /// Gives other host-side code the underlying contract; it is internal, so it is not part of
        /// the host view.
        /// </summary>
        internal IAddInStreamingServerContract GetSourceContract() { return _Contract; }
    }

    /// <summary>
    /// Host-side adapter of the recorder add-in, in the shape of AddInStreamingServerHostAdapter.
    /// </summary>
    [HostAdapter]
    public class AddInRecorderHostAdapter : IAddInRecorder
    {
        private readonly IAddInRecorderContract _Contract;
        private readonly ContractHandle _ContractHandle;
        private readonly IRecorderExceptionEventHandlerViewToContractHostAdapter RecorderException_Handler;
        /// <summary>
        /// Reuses the streaming state-changed handler adapter type, pointed at this class's own
        /// Fire_OnStreamingStateChanged.
        /// </summary>
        private readonly IStreamingStateChangedEventHandlerViewToContractHostAdapter OnStreamingStateChanged_Handler;
        /// <summary>
        /// Looked up by name with NonPublic and Instance binding, so the method names must match
        /// Fire_RecorderException and Fire_OnStreamingStateChanged exactly.
        /// </summary>
        private static MethodInfo s_RecorderExceptionFire = typeof(AddInRecorderHostAdapter).GetMethod("Fire_RecorderException", BindingFlags.NonPublic | BindingFlags.Instance);
        private static MethodInfo s_OnStreamingStateChangedFire = typeof(AddInRecorderHostAdapter).GetMethod("Fire_OnStreamingStateChanged", BindingFlags.NonPublic | BindingFlags.Instance);

        public AddInRecorderHostAdapter(IAddInRecorderContract contract)
        {
            _Contract = contract;
            _ContractHandle = new ContractHandle(contract);
            // Each handler is bound to this instance and to its Fire_ method, and is kept for the
            // matching Remove call later.
            RecorderException_Handler = new IRecorderExceptionEventHandlerViewToContractHostAdapter(this, s_RecorderExceptionFire);
            OnStreamingStateChanged_Handler = new IStreamingStateChangedEventHandlerViewToContractHostAdapter(this, s_OnStreamingStateChangedFire);
        }

        /// <summary>
        /// All three Init overloads forward their arguments unchanged; defaults for any omitted
        /// flags are chosen on the contract side.
        /// </summary>
        public void Init(string config) { _Contract.Init(config); }
        public void Init(string config, bool checkSpaceFlag) { _Contract.Init(config, checkSpaceFlag); }
        public void Init(string config, bool checkSpaceFlag, bool loggerFlag) { _Contract.Init(config, checkSpaceFlag, loggerFlag); }
        public void Stop(string itemId) { _Contract.Stop(itemId); }
        /// <summary>
        /// The Record and RecordByMP4 overloads pass the item, source, store and times straight to
        /// the contract. Any validation happens on the add-in side.
        /// </summary>
        public void Record(string itemId, string mrl, string store, DateTime date, DateTime period, double interval) { _Contract.Record(itemId, mrl, store, date, period, interval); }
        public void Record(string itemId, string mrl, string store, DateTime date, DateTime period) { _Contract.Record(itemId, mrl, store, date, period); }
        public void RecordByMP4(string itemId, string mrl, string store, DateTime date, DateTime period, double interval) { _Contract.RecordByMP4(itemId, mrl, store, date, period, interval); }
        public void RecordByMP4(string itemId, string mrl, string store, DateTime date, DateTime period) { _Contract.RecordByMP4(itemId, mrl, store, date, period); }
        /// <summary>
        /// Returns the contract's array as it is, so an empty or null result reaches the caller
        /// unchanged.
        /// </summary>
        public string[] Search(string baseFolder, DateTime date, TimeSpan period, bool flagCheckData) { return _Contract.Search(baseFolder, date, period, flagCheckData); }

        event EventHandler<RecorderExceptionEventArgs> _RecorderException;
        public event EventHandler<RecorderExceptionEventArgs> RecorderException
        {
            add
            {
                // Subscribes to the contract only when the first host handler arrives.
                if (_RecorderException == null) { _Contract.RecorderExceptionAdd(RecorderException_Handler); }
                _RecorderException += value;
            }
            remove
            {
                _RecorderException -= value;
                // Unsubscribes from the contract once the last host handler has been removed.
                if (_RecorderException == null) { _Contract.RecorderExceptionRemove(RecorderException_Handler); }
            }
        }

        /// <summary>
        /// Called by reflection from RecorderException_Handler. It does nothing when no host
        /// handler is subscribed.
        /// </summary>
        internal virtual void Fire_RecorderException(RecorderExceptionEventArgs args)
        {
            if (_RecorderException == null) { return; }
            _RecorderException.Invoke(this, args);
        }

        event EventHandler<StreamingStateChangedEventArgs> _OnStreamingStateChanged;
        public event EventHandler<StreamingStateChangedEventArgs> OnStreamingStateChanged
        {
            add
            {
                // Registration follows the same first-subscriber rule, using
                // OnStreamingStateChanged_Handler.
                if (_OnStreamingStateChanged == null) { _Contract.OnStreamingStateChangedAdd(OnStreamingStateChanged_Handler); }
                _OnStreamingStateChanged += value;
            }
            remove
            {
                _OnStreamingStateChanged -= value;
                // The contract registration is dropped only when the delegate becomes null.
                if (_OnStreamingStateChanged == null) { _Contract.OnStreamingStateChangedRemove(OnStreamingStateChanged_Handler); }
            }
        }

        /// <summary>
        /// Invoked through s_OnStreamingStateChangedFire. Handlers run in subscription order and
        /// share one arguments view.
        /// </summary>
        internal virtual void Fire_OnStreamingStateChanged(StreamingStateChangedEventArgs args)
        {
            if (_OnStreamingStateChanged == null) { return; }
            _OnStreamingStateChanged.Invoke(this, args);
        }

        internal IAddInRecorderContract GetSourceContract() { return _Contract; }
    }

    /// <summary>
    /// Host-side adapter of the VLC player add-in. GetControl converts the add-in's control into a host element once,
    /// as AMCCtrlHostAdapter does.
    /// </summary>
    [HostAdapter]
    public class AddInControlHostAdapter : IAddInControl
    {
        private readonly IAddInPlayerContract _Contract;
        private readonly ContractHandle _ContractHandle;
        /// <summary>
        /// Not readonly, because it is created lazily on the first GetControl call and then reused.
        /// </summary>
        private ElementHost _ElementHost;

        public AddInControlHostAdapter(IAddInPlayerContract contract)
        {
            _Contract = contract;
            _ContractHandle = new ContractHandle(contract);
        }

        public void Play(string[] mrlList, string[] options, bool flagAutoPlay, bool flagPS) { _Contract.Play(mrlList, options, flagAutoPlay, flagPS); }
        public void Play(string[] mrlList, string[] options) { _Contract.Play(mrlList, options); }
        public void Play() { _Contract.Play(); }
        public void Stop() { _Contract.Stop(); }
        public void Pause() { _Contract.Pause(); }
        public void FastForward() { _Contract.FastForward(); }
        public void Rewind() { _Contract.Rewind(); }
        public void Fast() { _Contract.Fast(); }
        public void Slower() { _Contract.Slower(); }
        public void SnapShot(string file, uint width, uint height) { _Contract.SnapShot(file, width, height); }
        /// <summary>
        /// Each property read or write is a separate call to the contract; no value is cached on
        /// the host side.
        /// </summary>
        public int Speed { get { return _Contract.Speed; } }
        public float Rate { get { return _Contract.Rate; } set { _Contract.Rate = value; } }
        public int Position { get { return _Contract.Position; } set { _Contract.Position = value; } }
        public long Length { get { return _Contract.Length; } }
        public string Title { get { return _Contract.Title; } set { _Contract.Title = value; } }

        /// <summary>
        /// Returns the same ElementHost on every call. The contract's control is fetched and
        /// converted only while the host has no child.
        /// </summary>
        public ElementHost GetControl()
        {
            // Creates the WinForms host for the WPF element the first time it is needed.
            if (_ElementHost == null) _ElementHost = new ElementHost();
            // FrameworkElementAdapters.ContractToViewAdapter turns the contract's native handle
            // into a FrameworkElement. Because of the null check, the contract's GetControl runs
            // once unless the Child is later cleared.
            if (_ElementHost.Child == null) _ElementHost.Child = FrameworkElementAdapters.ContractToViewAdapter(_Contract.GetControl());
            return _ElementHost;
        }

        /// <summary>
        /// Exposes the wrapped player contract to other host-side code, in the same way as the
        /// other adapters.
        /// </summary>
        internal IAddInPlayerContract GetSourceContract() { return _Contract; }
    }
}
