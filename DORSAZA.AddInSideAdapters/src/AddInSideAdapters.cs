/*
 * Builds the add-in side of the System.AddIn pipeline: each [AddInAdapter] class wraps an add-in
 * view (streaming server, recorder or VLC player) as the contract the host calls, and forwards
 * calls to the view. Host event subscriptions arrive as handler contracts. An Add method wraps the
 * contract in a handler adapter, attaches that adapter's Handler to the view's event, and stores
 * the delegate in a dictionary keyed by the contract, so the matching Remove can detach the same
 * delegate. When the view raises the event, the handler adapter wraps the view args in an args
 * adapter, calls the host, and writes the host's bool answer into args.Cancel. The player's
 * control crosses as a native handle: it is built in a WindowsFormsHost on AppDispatcher's thread
 * and wrapped in IMyNativeHandle, so later handle calls run there too.
 */
using System;
using System.AddIn.Contract;
using System.AddIn.Pipeline;
using System.Collections.Generic;
using System.Windows.Forms.Integration;
using DORSAZA.AddInViews;
using DORSAZA.Contracts;

namespace DORSAZA.AddInSideAdapters
{
    /// <summary>
    /// Wraps the native handle contract of the add-in's WPF host so that the host's calls on it run on the add-in's
    /// dispatcher thread, which owns the window.
    /// </summary>
    public class IMyNativeHandle : ContractBase, INativeHandleContract
    {
        private readonly INativeHandleContract handle;

        public IMyNativeHandle(INativeHandleContract handle)
        {
            this.handle = handle;
        }

        public IntPtr GetHandle()
        {
            // rt is read as soon as DoWork returns. It holds the handle only if DoWork has run the
            // lambda by then; otherwise IntPtr.Zero comes back.
            IntPtr rt = IntPtr.Zero;
            AppDispatcher.Current.DoWork(() => { rt = handle.GetHandle(); });
            return rt;
        }

        public override IContract QueryContract(string contractIdentifier)
        {
            // ContractBase answers first for identifiers of contracts this wrapper implements
            // itself. Only an unknown identifier is asked of the wrapped handle, on the dispatcher
            // thread, and null comes back if neither knows it.
            IContract rt = base.QueryContract(contractIdentifier);
            if (rt == null) AppDispatcher.Current.DoWork(() => { rt = handle.QueryContract(contractIdentifier); });
            return rt;
        }
    }

    #region Event handler and argument adapters

    /// <summary>
    /// Each handler adapter turns the host's handler contract into a view handler; the host's Cancel comes back as
    /// the contract's return value.
    /// </summary>
    public class IInfoByUserEventHandlerContractToViewAddInAdapter
    {
        private readonly IInfoByUserEventHandlerContract _contract;
        /// <summary>
        /// Holding a ContractHandle takes a lifetime token on the host's contract, which keeps it
        /// alive for as long as the view's event holds Handler.
        /// </summary>
        private readonly ContractHandle _handle;

        /// <summary>
        /// A new adapter is made for each Add, so each subscription has its own lifetime token.
        /// </summary>
        public IInfoByUserEventHandlerContractToViewAddInAdapter(IInfoByUserEventHandlerContract contract)
        {
            _contract = contract;
            _handle = new ContractHandle(contract);
        }

        public void Handler(object sender, DORSAZA.AddInViews.InfoByUserEventArgs args)
        {
            // A new args adapter is made on each raise, and the host's answer overwrites
            // args.Cancel. When several of these handlers share a view event, the one that runs
            // last decides Cancel.
            args.Cancel = _contract.Handler(new InfoByUserEventArgsViewToContractAddInAdapter(args));
        }
    }

    /// <summary>
    /// Each property reads the view args at the moment the host asks for it, not a copy taken when
    /// the adapter was built.
    /// </summary>
    public class InfoByUserEventArgsViewToContractAddInAdapter : ContractBase, IInfoByUserEventArgsContract
    {
        private readonly DORSAZA.AddInViews.InfoByUserEventArgs _view;
        public InfoByUserEventArgsViewToContractAddInAdapter(DORSAZA.AddInViews.InfoByUserEventArgs view) { _view = view; }
        public int Uid { get { return _view.Uid; } }
        public string Info { get { return _view.Info; } }
    }

    public class IInfoEventHandlerContractToViewAddInAdapter
    {
        private readonly IInfoEventHandlerContract _contract;
        private readonly ContractHandle _handle;

        public IInfoEventHandlerContractToViewAddInAdapter(IInfoEventHandlerContract contract)
        {
            _contract = contract;
            _handle = new ContractHandle(contract);
        }

        public void Handler(object sender, DORSAZA.AddInViews.InfoEventArgs args)
        {
            // The host sees only Info. A true result sets args.Cancel, and false clears a Cancel
            // that an earlier handler set.
            args.Cancel = _contract.Handler(new InfoEventArgsViewToContractAddInAdapter(args));
        }
    }

    public class InfoEventArgsViewToContractAddInAdapter : ContractBase, IInfoEventArgsContract
    {
        private readonly DORSAZA.AddInViews.InfoEventArgs _view;
        public InfoEventArgsViewToContractAddInAdapter(DORSAZA.AddInViews.InfoEventArgs view) { _view = view; }
        public string Info { get { return _view.Info; } }
    }

    public class IMouseEventHandlerContractToViewAddInAdapter
    {
        private readonly IMouseEventHandlerContract _contract;
        private readonly ContractHandle _handle;

        public IMouseEventHandlerContractToViewAddInAdapter(IMouseEventHandlerContract contract)
        {
            _contract = contract;
            _handle = new ContractHandle(contract);
        }

        public void Handler(object sender, DORSAZA.AddInViews.MouseEventArgs args)
        {
            args.Cancel = _contract.Handler(new MouseEventArgsViewToContractAddInAdapter(args));
        }
    }

    public class MouseEventArgsViewToContractAddInAdapter : ContractBase, IMouseEventArgsContract
    {
        private readonly DORSAZA.AddInViews.MouseEventArgs _view;
        public MouseEventArgsViewToContractAddInAdapter(DORSAZA.AddInViews.MouseEventArgs view) { _view = view; }
        /// <summary>
        /// Button, X, Y and nCH cross as the view's ints, with no mapping to Windows Forms mouse
        /// types here.
        /// </summary>
        public int Button { get { return _view.Button; } }
        public int X { get { return _view.X; } }
        public int Y { get { return _view.Y; } }
        public int nCH { get { return _view.nCH; } }
    }

    public class IOcxReadyEventHandlerContractToViewAddInAdapter
    {
        private readonly IOcxReadyEventHandlerContract _contract;
        private readonly ContractHandle _handle;

        public IOcxReadyEventHandlerContractToViewAddInAdapter(IOcxReadyEventHandlerContract contract)
        {
            _contract = contract;
            _handle = new ContractHandle(contract);
        }

        public void Handler(object sender, DORSAZA.AddInViews.OcxReadyEventArgs args)
        {
            // Each raise of the ready event reaches the host with only Status, an int passed
            // unchanged.
            args.Cancel = _contract.Handler(new OcxReadyEventArgsViewToContractAddInAdapter(args));
        }
    }

    public class OcxReadyEventArgsViewToContractAddInAdapter : ContractBase, IOcxReadyEventArgsContract
    {
        private readonly DORSAZA.AddInViews.OcxReadyEventArgs _view;
        public OcxReadyEventArgsViewToContractAddInAdapter(DORSAZA.AddInViews.OcxReadyEventArgs view) { _view = view; }
        public int Status { get { return _view.Status; } }
    }

    public class IStreamingServerExceptionEventHandlerContractToViewAddInAdapter
    {
        private readonly IStreamingServerExceptionEventHandlerContract _contract;
        private readonly ContractHandle _handle;

        public IStreamingServerExceptionEventHandlerContractToViewAddInAdapter(IStreamingServerExceptionEventHandlerContract contract)
        {
            _contract = contract;
            _handle = new ContractHandle(contract);
        }

        public void Handler(object sender, StreamingServerExceptionEventArgs args)
        {
            args.Cancel = _contract.Handler(new StreamingServerExceptionEventArgsViewToContractAddInAdapter(args));
        }
    }

    public class StreamingServerExceptionEventArgsViewToContractAddInAdapter : ContractBase, IStreamingServerExceptionEventArgsContract
    {
        private readonly StreamingServerExceptionEventArgs _view;
        public StreamingServerExceptionEventArgsViewToContractAddInAdapter(StreamingServerExceptionEventArgs view) { _view = view; }
        /// <summary>
        /// The Exception object itself crosses to the host, so for a host in another application
        /// domain it has to be serializable to arrive.
        /// </summary>
        public Exception ExceptionObject { get { return _view.ExceptionObject; } }
    }

    public class IRecorderExceptionEventHandlerContractToViewAddInAdapter
    {
        private readonly IRecorderExceptionEventHandlerContract _contract;
        private readonly ContractHandle _handle;

        public IRecorderExceptionEventHandlerContractToViewAddInAdapter(IRecorderExceptionEventHandlerContract contract)
        {
            _contract = contract;
            _handle = new ContractHandle(contract);
        }

        public void Handler(object sender, RecorderExceptionEventArgs args)
        {
            args.Cancel = _contract.Handler(new RecorderExceptionEventArgsViewToContractAddInAdapter(args));
        }
    }

    public class RecorderExceptionEventArgsViewToContractAddInAdapter : ContractBase, IRecorderExceptionEventArgsContract
    {
        private readonly RecorderExceptionEventArgs _view;
        public RecorderExceptionEventArgsViewToContractAddInAdapter(RecorderExceptionEventArgs view) { _view = view; }
        public Exception ExceptionObject { get { return _view.ExceptionObject; } }
    }

    public class IStreamingStateChangedEventHandlerContractToViewAddInAdapter
    {
        private readonly IStreamingStateChangedEventHandlerContract _contract;
        private readonly ContractHandle _handle;

        public IStreamingStateChangedEventHandlerContractToViewAddInAdapter(IStreamingStateChangedEventHandlerContract contract)
        {
            _contract = contract;
            _handle = new ContractHandle(contract);
        }

        public void Handler(object sender, StreamingStateChangedEventArgs args)
        {
            // Each raise wraps the args again; ChangedState is wrapped only when the host reads
            // it.
            args.Cancel = _contract.Handler(new StreamingStateChangedEventArgsViewToContractAddInAdapter(args));
        }
    }

    public class StreamingStateChangedEventArgsViewToContractAddInAdapter : ContractBase, IStreamingStateChangedEventArgsContract
    {
        private readonly StreamingStateChangedEventArgs _view;
        public StreamingStateChangedEventArgsViewToContractAddInAdapter(StreamingStateChangedEventArgs view) { _view = view; }
        /// <summary>
        /// Every read builds a new ChangedState adapter, so two reads give two contract objects
        /// over the same view value.
        /// </summary>
        public IChangedStateContract ChangedState { get { return new ChangedStateViewToContractAddInAdapter(_view.ChangedState); } }
    }

    public class ChangedStateViewToContractAddInAdapter : ContractBase, IChangedStateContract
    {
        private readonly IChangedState _view;
        public ChangedStateViewToContractAddInAdapter(IChangedState view) { _view = view; }
        public string ItemId { get { return _view.ItemId; } }
        public string Mrl { get { return _view.Mrl; } }
        /// <summary>
        /// State is cast to int before it crosses, so the host gets the number and must map it back
        /// itself.
        /// </summary>
        public int State { get { return (int)_view.State; } }
    }

    #endregion

    /// <summary>
    /// Add-in-side adapter of the VLC streaming add-in: forwards every contract member to the view.
    /// </summary>
    [AddInAdapter]
    public class AddInStreamingServerAddInAdapter : ContractBase, IAddInStreamingServerContract
    {
        private readonly IAddInStreamingServer _view;
        /// <summary>
        /// Each dictionary maps a host handler contract to the delegate attached for it, so Remove
        /// can detach that same delegate. Keys compare by the contract object's own Equals.
        /// </summary>
        private readonly Dictionary<IStreamingServerExceptionEventHandlerContract, EventHandler<StreamingServerExceptionEventArgs>> StreamingServerException_handlers = new Dictionary<IStreamingServerExceptionEventHandlerContract, EventHandler<StreamingServerExceptionEventArgs>>();
        private readonly Dictionary<IStreamingStateChangedEventHandlerContract, EventHandler<StreamingStateChangedEventArgs>> StreamingStateChanged_handlers = new Dictionary<IStreamingStateChangedEventHandlerContract, EventHandler<StreamingStateChangedEventArgs>>();

        /// <summary>
        /// The view is kept for the adapter's lifetime; the pipeline finds this class through its
        /// [AddInAdapter] attribute when the host activates the add-in.
        /// </summary>
        public AddInStreamingServerAddInAdapter(IAddInStreamingServer view)
        {
            _view = view;
        }

        /// <summary>
        /// Every member down to GetRtpStreamingUrl forwards its arguments and result unchanged,
        /// with no checks here on ports, scale or ids.
        /// </summary>
        public void Init(string config, string serverIP, bool loggerFlag) { _view.Init(config, serverIP, loggerFlag); }
        public void Init(string config, string serverIP, bool loggerFlag, string tempFolder) { _view.Init(config, serverIP, loggerFlag, tempFolder); }
        public void StopById(string itemId) { _view.StopById(itemId); }
        public void StartById(string itemId) { _view.StartById(itemId); }
        public string GetHttpStreamingUrl(string itemId, string mrl, float scale, int userPort, bool autoStartFlag) { return _view.GetHttpStreamingUrl(itemId, mrl, scale, userPort, autoStartFlag); }
        public string GetRtpStreamingUrl(string itemId, string mrl, float scale, int userPort, bool autoStartFlag) { return _view.GetRtpStreamingUrl(itemId, mrl, scale, userPort, autoStartFlag); }

        public virtual void StreamingServerExceptionAdd(IStreamingServerExceptionEventHandlerContract handler)
        {
            // Handler's target keeps the handler adapter, and so its lifetime token, alive while
            // the delegate is attached.
            EventHandler<StreamingServerExceptionEventArgs> vehv = new IStreamingServerExceptionEventHandlerContractToViewAddInAdapter(handler).Handler;
            _view.StreamingServerException += vehv;
            // Adding the same contract twice attaches two delegates but keeps only the second in
            // the dictionary. One Remove then detaches just that one, and the first stays
            // attached.
            StreamingServerException_handlers[handler] = vehv;
        }

        /// <summary>
        /// Removal looks up by contract, so the host must pass a contract that equals the one it
        /// added.
        /// </summary>
        public virtual void StreamingServerExceptionRemove(IStreamingServerExceptionEventHandlerContract handler)
        {
            EventHandler<StreamingServerExceptionEventArgs> vehv;
            // A contract that was never added, or was already removed, is ignored.
            if (StreamingServerException_handlers.TryGetValue(handler, out vehv))
            {
                StreamingServerException_handlers.Remove(handler);
                _view.StreamingServerException -= vehv;
            }
        }

        public virtual void StreamingStateChangedAdd(IStreamingStateChangedEventHandlerContract handler)
        {
            EventHandler<StreamingStateChangedEventArgs> vehv = new IStreamingStateChangedEventHandlerContractToViewAddInAdapter(handler).Handler;
            _view.StreamingStateChanged += vehv;
            StreamingStateChanged_handlers[handler] = vehv;
        }

        public virtual void StreamingStateChangedRemove(IStreamingStateChangedEventHandlerContract handler)
        {
            EventHandler<StreamingStateChangedEventArgs> vehv;
            if (StreamingStateChanged_handlers.TryGetValue(handler, out vehv))
            {
                StreamingStateChanged_handlers.Remove(handler);
                _view.StreamingStateChanged -= vehv;
            }
        }

        /// <summary>
        /// Internal, so only code in this assembly can reach the wrapped view through it.
        /// </summary>
        internal IAddInStreamingServer GetSourceView() { return _view; }
    }

    /// <summary>
    /// Add-in-side adapter of the recorder add-in: forwards every contract member to the view.
    /// </summary>
    [AddInAdapter]
    public class AddInRecorderAddInAdapter : ContractBase, IAddInRecorderContract
    {
        private readonly IAddInRecorder _view;
        private readonly Dictionary<IRecorderExceptionEventHandlerContract, EventHandler<RecorderExceptionEventArgs>> RecorderException_handlers = new Dictionary<IRecorderExceptionEventHandlerContract, EventHandler<RecorderExceptionEventArgs>>();
        /// <summary>
        /// OnStreamingStateChanged reuses the streaming server's state handler and args adapters,
        /// so hosts see the same IStreamingStateChangedEventArgsContract from both add-ins.
        /// </summary>
        private readonly Dictionary<IStreamingStateChangedEventHandlerContract, EventHandler<StreamingStateChangedEventArgs>> OnStreamingStateChanged_handlers = new Dictionary<IStreamingStateChangedEventHandlerContract, EventHandler<StreamingStateChangedEventArgs>>();

        public AddInRecorderAddInAdapter(IAddInRecorder view)
        {
            _view = view;
        }

        public void Init(string config) { _view.Init(config); }
        public void Init(string config, bool checkSpaceFlag) { _view.Init(config, checkSpaceFlag); }
        public void Init(string config, bool checkSpaceFlag, bool loggerFlag) { _view.Init(config, checkSpaceFlag, loggerFlag); }
        public void Stop(string itemId) { _view.Stop(itemId); }
        /// <summary>
        /// The Record and RecordByMP4 overloads forward their times and interval as given; any
        /// defaulting for the shorter overloads is left to the view.
        /// </summary>
        public void Record(string itemId, string mrl, string store, DateTime date, DateTime period, double interval) { _view.Record(itemId, mrl, store, date, period, interval); }
        public void Record(string itemId, string mrl, string store, DateTime date, DateTime period) { _view.Record(itemId, mrl, store, date, period); }
        public void RecordByMP4(string itemId, string mrl, string store, DateTime date, DateTime period, double interval) { _view.RecordByMP4(itemId, mrl, store, date, period, interval); }
        public void RecordByMP4(string itemId, string mrl, string store, DateTime date, DateTime period) { _view.RecordByMP4(itemId, mrl, store, date, period); }
        /// <summary>
        /// Search returns the view's array as is, null included.
        /// </summary>
        public string[] Search(string baseFolder, DateTime date, TimeSpan period, bool flagCheckData) { return _view.Search(baseFolder, date, period, flagCheckData); }

        public virtual void RecorderExceptionAdd(IRecorderExceptionEventHandlerContract handler)
        {
            // Same add and remove rules as the streaming server adapter: a duplicate Add keeps
            // only its last delegate in the dictionary, and an unknown contract is ignored on
            // Remove.
            EventHandler<RecorderExceptionEventArgs> vehv = new IRecorderExceptionEventHandlerContractToViewAddInAdapter(handler).Handler;
            _view.RecorderException += vehv;
            RecorderException_handlers[handler] = vehv;
        }

        public virtual void RecorderExceptionRemove(IRecorderExceptionEventHandlerContract handler)
        {
            EventHandler<RecorderExceptionEventArgs> vehv;
            if (RecorderException_handlers.TryGetValue(handler, out vehv))
            {
                RecorderException_handlers.Remove(handler);
                _view.RecorderException -= vehv;
            }
        }

        public virtual void OnStreamingStateChangedAdd(IStreamingStateChangedEventHandlerContract handler)
        {
            EventHandler<StreamingStateChangedEventArgs> vehv = new IStreamingStateChangedEventHandlerContractToViewAddInAdapter(handler).Handler;
            _view.OnStreamingStateChanged += vehv;
            OnStreamingStateChanged_handlers[handler] = vehv;
        }

        public virtual void OnStreamingStateChangedRemove(IStreamingStateChangedEventHandlerContract handler)
        {
            EventHandler<StreamingStateChangedEventArgs> vehv;
            if (OnStreamingStateChanged_handlers.TryGetValue(handler, out vehv))
            {
                OnStreamingStateChanged_handlers.Remove(handler);
                _view.OnStreamingStateChanged -= vehv;
            }
        }

        internal IAddInRecorder GetSourceView() { return _view; }
    }

    /// <summary>
    /// Add-in-side adapter of the VLC player add-in. GetControl puts the player control in a WPF host on the
    /// dispatcher thread, as AMCCtrlAddInAdapter does, and returns null if that fails.
    /// </summary>
    [AddInAdapter]
    public class AddInPlayerAddInAdapter : ContractBase, IAddInPlayerContract
    {
        private readonly IAddInPlayer _view;
        /// <summary>
        /// Created on the first GetControl call and kept. Later calls put the view's current
        /// control in it again and wrap it in a new native handle.
        /// </summary>
        private WindowsFormsHost winFormHost;

        public AddInPlayerAddInAdapter(IAddInPlayer view)
        {
            _view = view;
        }

        /// <summary>
        /// The playback members from here to Title forward straight to the view.
        /// </summary>
        public void Play(string[] mrlList, string[] options, bool flagAutoPlay, bool flagPS) { _view.Play(mrlList, options, flagAutoPlay, flagPS); }
        public void Play(string[] mrlList, string[] options) { _view.Play(mrlList, options); }
        public void Play() { _view.Play(); }
        public void Stop() { _view.Stop(); }
        public void Pause() { _view.Pause(); }
        public void FastForward() { _view.FastForward(); }
        public void Rewind() { _view.Rewind(); }
        public void Fast() { _view.Fast(); }
        public void Slower() { _view.Slower(); }
        public void SnapShot(string file, uint width, uint height) { _view.SnapShot(file, width, height); }
        public int Speed { get { return _view.Speed; } }
        /// <summary>
        /// Rate, Position and Title pass both ways; Speed and Length are read-only on the contract.
        /// </summary>
        public float Rate { get { return _view.Rate; } set { _view.Rate = value; } }
        public int Position { get { return _view.Position; } set { _view.Position = value; } }
        public long Length { get { return _view.Length; } }
        public string Title { get { return _view.Title; } set { _view.Title = value; } }

        /// <summary>
        /// The host gets a native handle contract, not the Windows Forms control, so the control
        /// itself never crosses the boundary.
        /// </summary>
        public INativeHandleContract GetControl()
        {
            INativeHandleContract rt = null;
            try
            {
                // The host and its handle contract are both made on AppDispatcher's thread, which
                // IMyNativeHandle uses again for later handle calls.
                AppDispatcher.Current.DoWork(() =>
                {
                    // Checked inside the lambda, so the host is only ever created on the
                    // dispatcher thread.
                    if (winFormHost == null) winFormHost = new WindowsFormsHost();
                    // Setting Child on an existing host replaces the control it showed before.
                    winFormHost.Child = _view.GetControl();
                    rt = new IMyNativeHandle(FrameworkElementAdapters.ViewToContractAdapter(winFormHost));
                });
            }
            catch (Exception e)
            {
                // Any exception out of DoWork, a missing WPF assembly for one, is only written to
                // debug output.
                System.Diagnostics.Debug.WriteLine(e.Message);
            }
            // rt is null if DoWork threw or had not run the lambda by the time it returned.
            return rt;
        }

        /// <summary>
        /// Internal, as for the other adapters, so only this assembly can reach the view.
        /// </summary>
        internal IAddInPlayer GetSourceView() { return _view; }
    }
}
