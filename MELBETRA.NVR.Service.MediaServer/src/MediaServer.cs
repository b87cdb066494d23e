/*
 * Sets up a WCF singleton media service. The constructor reads app settings, builds a shared
 * SmartThreadPool with three work item groups, and compiles four Entity Framework queries over the
 * avmediaserver set once per process. It also starts a Quartz scheduler, settles the database
 * connection string and recreates a fresh working temp folder. Subscribe records each caller's
 * duplex callback channel in a static dictionary and hooks that channel's lifecycle events. The
 * pool, the compiled queries, the scheduler factory and the subscribers are static and shared by
 * every instance, while settings and the per-device dictionaries belong to the instance. The
 * constructor logs through the static _log, so _log must be assigned before the first instance is
 * created.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using System.AddIn.Hosting;
using Amib.Threading;
using System.Diagnostics;
using System.ServiceProcess;
using Quartz;
using Quartz.Impl;
using System.ServiceModel;
using System.Configuration;
using log4net;
using System.Configuration.Install;
using MELBETRA.NVR.AOP;
using System.Data.Entity.Core.Objects;
using System.Linq.Expressions;

namespace MELBETRA.NVR.Service
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
    public partial class MediaServer : IMediaServer
    {
        /// <summary>
        /// Filled into DBConnStr's placeholders in the order server, user id, password, database,
        /// which is not the order these fields are declared in.
        /// </summary>
        private static string DBServer;
        private static string DBName;
        private static string DBPW;
        private static string DBID;
        /// <summary>
        /// Replaced on every construction by UpdateTempFolder with a newly created MSGW_ subfolder,
        /// so all instances share the most recent one.
        /// </summary>
        private static string TempFolder;
        private int addInsCapacity = 16;
        private bool flagVerboseLog = false;
        /// <summary>
        /// Entity Framework connection string template for the MySQL provider. Its {0} to {3} are
        /// filled at construction, and the result is then replaced entirely when a non-empty
        /// avm600systemEntities connection string is configured.
        /// </summary>
        private string DBConnStr = "metadata=res://*/MediaServer.csdl|res://*/MediaServer.ssdl|res://*/MediaServer.msl;provider=MySql.Data.MySqlClient;provider connection string=\"server={0};user id={1};persist security info=True;password={2};database={3}\"";
        /// <summary>
        /// Stays the loopback address unless the HOST setting parses as an IP address.
        /// </summary>
        private string hostIP = "127.0.0.1";
        private static ILog _log;
        private static SmartThreadPool stp;
        private Dictionary<long, int> stuckList = new Dictionary<long, int>();
        private static ISchedulerFactory sf;
        protected IScheduler scheduler = null;
        /// <summary>
        /// The initial capacities of 4 and 96 only presize these dictionaries. They still grow as
        /// entries are added.
        /// </summary>
        private Dictionary<long, AddInServer?> mediaList = new Dictionary<long, AddInServer?>(4);
        protected Dictionary<long, StreamInfo?> mediaStreamInfo = new Dictionary<long, StreamInfo?>(96);
        protected Dictionary<long, StreamInfo?> scaledMediaStreamInfo = new Dictionary<long, StreamInfo?>(96);
        private Collection<AddInToken> tokens = null;
        /// <summary>
        /// Overridden by the ReConnectInterval setting, and an unparsable value falls back to 30
        /// again.
        /// </summary>
        private int reconnectInterval = 30;
        /// <summary>
        /// Built once per process in the constructor while still null, then reused by every
        /// instance with whatever context is passed in.
        /// </summary>
        protected static Func<avm600systemEntities, IQueryable<avmediaserver>> getEnabledVideoDevices;
        protected static Func<avm600systemEntities, IQueryable<avmediaserver>> getNewEnabledVideoDevices;
        protected static Func<avm600systemEntities, long, IQueryable<avmediaserver>> getVideoDeviceBySysId;
        protected static Func<avm600systemEntities, string, IQueryable<avmediaserver>> getVideoDeviceByDeviceId;
        protected static Func<avm600systemEntities, long, IQueryable<avmediaserver>> checkVideoDeviceExistBySysId;
        /// <summary>
        /// Created per instance on the shared pool. Refresh and state-change items run one at a
        /// time in queue order, while stop items may run up to 12 at once, still bounded by the
        /// pool's worker count.
        /// </summary>
        protected IWorkItemsGroup refreshJobWorkItemGroup = null;
        protected IWorkItemsGroup stateChangeWorkItemGroup = null;
        protected IWorkItemsGroup stopThreadWorkItemGroup = null;

        /// <summary>
        /// Any exception from configuration, pool, query, scheduler or temp-folder setup is written
        /// to Debug and rethrown, so construction fails instead of leaving a partly set-up
        /// instance.
        /// </summary>
        public MediaServer()
        {
           
            try
            {
                 
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["Capacity"]))
                {
                    // An unparsable value gives 24, while a missing setting keeps the field's 16.
                    // This is read before the pool below is built with it.
                    if (!int.TryParse(ConfigurationManager.AppSettings["Capacity"], out addInsCapacity))
                        addInsCapacity = 24;
                }
                // The pool is static, so it is built once per process with the capacity at that
                // moment. Each instance assigns its own three work item groups on it.
                if (stp == null)
                {
                    stp = new SmartThreadPool(new STPStartInfo()
                    {
                        MaxWorkerThreads = addInsCapacity,
                        StartSuspended = false
                    });
                }
                // StartSuspended false lets queued items start without a separate Start call on
                // each group.
                var wii = new WIGStartInfo() { StartSuspended = false };
                refreshJobWorkItemGroup = stp.CreateWorkItemsGroup(1, wii);
                stateChangeWorkItemGroup = stp.CreateWorkItemsGroup(1, wii);
                stopThreadWorkItemGroup = stp.CreateWorkItemsGroup(12, wii);
                stp.Start();
                // The query is built by hand as an expression tree. This is equivalent to ctx =>
                // ctx.avmediaserver.Where(m => m.FlagEnabled == 1), compiled so its SQL
                // translation is cached.
                if (getEnabledVideoDevices == null)
                {
                    var paramCtx = Expression.Parameter(typeof(avm600systemEntities), "ctx");
                    // Queryable has two one-generic, two-parameter Where overloads. The
                    // parameter-type check keeps the one whose predicate is
                    // Expression<Func<T,bool>> and rejects the indexed Func<T,int,bool> form.
                    // Single throws if the match is not exactly one.
                    var methodInfo = typeof(System.Linq.Queryable).GetMethods()
                        .Single(m =>
                                m.Name == "Where" &&
                                m.IsGenericMethodDefinition == true &&
                                m.IsStatic == true &&
                                m.GetGenericArguments().Length == 1 &&
                                m.GetParameters().Length == 2 &&
                                m.ReturnType == typeof(IQueryable<>).MakeGenericType(m.GetGenericArguments()[0]) &&
                                m.GetParameters().Select(p => p.ParameterType).SequenceEqual(
                                    new Type[] { 
                                       typeof(IQueryable<>).MakeGenericType(m.GetGenericArguments()[0]), 
                                       typeof(Expression<>).MakeGenericType(
                                         typeof(Func<,>).MakeGenericType(m.GetGenericArguments()[0], typeof(System.Boolean))
                                       )
                                      }
                                 )
                          ).MakeGenericMethod(typeof(avmediaserver));
                    // The predicate is quoted because Queryable.Where takes it as an expression
                    // tree rather than a delegate. The source is the context's avmediaserver
                    // property, read through its getter method.
                    MethodCallExpression exprCall = Expression.Call(
                       null, methodInfo,
                           new Expression[] {
                               Expression.Property(paramCtx, typeof(avm600systemEntities).GetMethod("get_avmediaserver", new Type[0])),
                               Expression.Quote((Expression<Func<avmediaserver, bool>>)(m =>
                                   m.FlagEnabled == 1))
                          });
                    // CompiledQuery.Compile returns a delegate that is called with a context on
                    // each use. Rows are only fetched when its IQueryable is enumerated.
                    getEnabledVideoDevices = CompiledQuery.Compile(
                        Expression.Lambda<Func<avm600systemEntities, IQueryable<avmediaserver>>>(exprCall, new ParameterExpression[] { paramCtx })
                    );
                }

                if (getNewEnabledVideoDevices == null)
                {
                    var paramCtx = Expression.Parameter(typeof(avm600systemEntities), "ctx");
                    var methodInfo = typeof(System.Linq.Queryable).GetMethods()
                        .Single(m =>
                                m.Name == "Where" &&
                                m.IsGenericMethodDefinition == true &&
                                m.IsStatic == true &&
                                m.GetGenericArguments().Length == 1 &&
                                m.GetParameters().Length == 2 &&
                                m.ReturnType == typeof(IQueryable<>).MakeGenericType(m.GetGenericArguments()[0]) &&
                                m.GetParameters().Select(p => p.ParameterType).SequenceEqual(
                                    new Type[] { 
                                       typeof(IQueryable<>).MakeGenericType(m.GetGenericArguments()[0]), 
                                       typeof(Expression<>).MakeGenericType(
                                         typeof(Func<,>).MakeGenericType(m.GetGenericArguments()[0], typeof(System.Boolean))
                                       )
                                      }
                                 )
                          ).MakeGenericMethod(typeof(avmediaserver));
                    // Matches rows that are enabled, whose StreamingPort is not -1 and whose
                    // StreamingURL is null. For example, FlagEnabled 1, port 554 and no URL is
                    // returned, while the same row with a URL set is not.
                    MethodCallExpression exprCall = Expression.Call(
                       null, methodInfo,
                        new Expression[] {
                            Expression.Property(paramCtx, typeof(avm600systemEntities).GetMethod("get_avmediaserver", new Type[0])),
                            Expression.Quote((Expression<Func<avmediaserver, bool>>)(m=>
                                m.FlagEnabled==1 && m.StreamingPort != -1 && m.StreamingURL == null))
                     });
                    getNewEnabledVideoDevices=CompiledQuery.Compile(
                        Expression.Lambda<Func<avm600systemEntities, IQueryable<avmediaserver>>>(exprCall, new ParameterExpression[] { paramCtx })
                    );
                }

                // sysId is a lambda parameter of the compiled query, not a captured value, so
                // every call passes its own id into the cached translation.
                if (getVideoDeviceBySysId == null)
                {
                    var paramCtx = Expression.Parameter(typeof(avm600systemEntities), "ctx");
                    var paramSysId = Expression.Parameter(typeof(long), "sysId");
                    var paramDevice = Expression.Parameter(typeof(avmediaserver), "m");
                    var methodInfo = typeof(System.Linq.Queryable).GetMethods()
                        .Single(m =>
                                m.Name == "Where" &&
                                m.IsGenericMethodDefinition == true &&
                                m.IsStatic == true &&
                                m.GetGenericArguments().Length == 1 &&
                                m.GetParameters().Length == 2 &&
                                m.ReturnType == typeof(IQueryable<>).MakeGenericType(m.GetGenericArguments()[0]) &&
                                m.GetParameters().Select(p => p.ParameterType).SequenceEqual(
                                    new Type[] { 
                                       typeof(IQueryable<>).MakeGenericType(m.GetGenericArguments()[0]), 
                                       typeof(Expression<>).MakeGenericType(
                                         typeof(Func<,>).MakeGenericType(m.GetGenericArguments()[0], typeof(System.Boolean))
                                       )
                                      }
                                 )
                          ).MakeGenericMethod(typeof(avmediaserver));
                    // Expression.Equal needs the Sysid property and the long parameter to have the
                    // same type. Otherwise building the tree throws, and the constructor fails.
                    MethodCallExpression exprCall = Expression.Call(
                      null, methodInfo,
                          new Expression[] {
                               Expression.Property(paramCtx, typeof(avm600systemEntities).GetMethod("get_avmediaserver", new Type[0])),
                               Expression.Quote(Expression.Lambda<Func<avmediaserver, bool>>(
                                  Expression.Equal(
                                      Expression.Property(paramDevice, typeof(avmediaserver).GetMethod("get_Sysid", new Type[0])),
                                      paramSysId),
                                  new ParameterExpression[] { paramDevice }))
                     });
                    getVideoDeviceBySysId = CompiledQuery.Compile(
                        Expression.Lambda<Func<avm600systemEntities, long, IQueryable<avmediaserver>>>(exprCall, new ParameterExpression[] { paramCtx, paramSysId })
                    );
                    
                }

                if (getVideoDeviceByDeviceId == null)
                {
                    var paramCtx = Expression.Parameter(typeof(avm600systemEntities), "ctx");
                    var paramDeviceId = Expression.Parameter(typeof(string), "deviceId");
                    var paramDevice = Expression.Parameter(typeof(avmediaserver), "m");
                    var methodInfo = typeof(System.Linq.Queryable).GetMethods()
                        .Single(m =>
                                m.Name == "Where" &&
                                m.IsGenericMethodDefinition == true &&
                                m.IsStatic == true &&
                                m.GetGenericArguments().Length == 1 &&
                                m.GetParameters().Length == 2 &&
                                m.ReturnType == typeof(IQueryable<>).MakeGenericType(m.GetGenericArguments()[0]) &&
                                m.GetParameters().Select(p => p.ParameterType).SequenceEqual(
                                    new Type[] { 
                                       typeof(IQueryable<>).MakeGenericType(m.GetGenericArguments()[0]), 
                                       typeof(Expression<>).MakeGenericType(
                                         typeof(Func<,>).MakeGenericType(m.GetGenericArguments()[0], typeof(System.Boolean))
                                       )
                                      }
                                 )
                          ).MakeGenericMethod(typeof(avmediaserver));
                    // String equality is built with string.op_Equality named explicitly and
                    // liftToNull false, matching what the C# compiler emits for m.DeviceId ==
                    // deviceId.
                    MethodCallExpression exprCall = Expression.Call(
                      null, methodInfo,
                           new Expression[] {
                               Expression.Property(paramCtx, typeof(avm600systemEntities).GetMethod("get_avmediaserver", new Type[0])),
                               Expression.Quote(Expression.Lambda<Func<avmediaserver, bool>>(
                                   Expression.Equal(
                                       Expression.Property(paramDevice, typeof(avmediaserver).GetMethod("get_DeviceId", new Type[0])),
                                       paramDeviceId,
                                       false,
                                       typeof(string).GetMethod("op_Equality", new Type[] { typeof(string), typeof(string) })),
                                   new ParameterExpression[] { paramDevice }))
                         });
                    getVideoDeviceByDeviceId = CompiledQuery.Compile(
                          Expression.Lambda<Func<avm600systemEntities, string, IQueryable<avmediaserver>>>(exprCall, new ParameterExpression[] { paramCtx, paramDeviceId })
                      );
                }

                // The factory is static, but each instance asks it for a scheduler. The blocking
                // .Result waits on the asynchronous GetScheduler call.
                if (sf == null)
                    sf = new StdSchedulerFactory();
                if (scheduler == null)
                    scheduler = sf.GetScheduler().Result;
                // Only started when not yet running, so a scheduler already started elsewhere is
                // left as it is.
                if (!scheduler.IsStarted)
                    scheduler.Start();
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["ReConnectInterval"]))
                {
                    if (!int.TryParse(ConfigurationManager.AppSettings["ReConnectInterval"], out  reconnectInterval))
                        reconnectInterval = 30;
                }
              
                // The template is formatted first. A non-empty configured connection string then
                // wins outright, so the static DB fields matter only when that entry is empty.
                DBConnStr = string.Format(DBConnStr, DBServer, DBID, DBPW, DBName);
                if (!string.IsNullOrEmpty(ConfigurationManager.ConnectionStrings["avm600systemEntities"].ConnectionString))
                {
                    DBConnStr = ConfigurationManager.ConnectionStrings["avm600systemEntities"].ConnectionString;
                }
                // bool.TryParse accepts "true" or "false" in any letter case. Anything else leaves
                // verbose logging off.
                if (!string.IsNullOrEmpty(ConfigurationManager.AppSettings["VerboseLog"]))
                {
                    if (!bool.TryParse(ConfigurationManager.AppSettings["VerboseLog"],out flagVerboseLog))
                        flagVerboseLog = false;
                }
                _log.InfoFormat("Setup MediaServer VerboseLog =>{0}",flagVerboseLog);
                // HOST must be a literal IP address. A host name fails IPAddress.Parse, the
                // exception is swallowed, and hostIP keeps its previous value.
                if (!string.IsNullOrEmpty(ConfigurationSettings.AppSettings["HOST"]))
                {
                    try
                    {
                        var ha = System.Net.IPAddress.Parse(ConfigurationSettings.AppSettings["HOST"]);
                        hostIP = ha.ToString();
                        _log.InfoFormat("Setup MediaServer streaming Host IP=>{0}", hostIP);
                        Debug.WriteLine(string.Format("Setup MediaServer streaming Host IP=>{0}", hostIP));
                    }
                    catch { }
                }
                // Runs last, so the temp folder is only reset once all other setup has succeeded.
                UpdateTempFolder();
            }
            catch (Exception e) 
            {
                Debug.WriteLine(e.Message);
                Debug.WriteLine(e.StackTrace);
                throw e;
            }
        }

        /// <summary>
        /// Uses the TEMP setting or else the system temp path, creating it if needed. It then
        /// deletes every existing MSGW_* subfolder with its contents and creates a new one named by
        /// the current tick count, so TEMP D:\tmp at tick 12345 gives D:\tmp\MSGW_12345. A folder
        /// that cannot be deleted throws, and the constructor rethrows that.
        /// </summary>
        private void UpdateTempFolder() 
        {
            if (!string.IsNullOrEmpty(ConfigurationSettings.AppSettings["TEMP"]))
                TempFolder = ConfigurationSettings.AppSettings["TEMP"];
            else
                TempFolder = System.IO.Path.GetTempPath();

            if (!System.IO.Directory.Exists(TempFolder))
                System.IO.Directory.CreateDirectory(TempFolder);
            // This also removes the folder made by any earlier instance in this process, since all
            // of them share the static TempFolder.
            var rm = System.IO.Directory.GetDirectories(TempFolder, "MSGW_*");
            foreach (string s in rm)
                System.IO.Directory.Delete(s, true);
            TempFolder = System.IO.Path.Combine(TempFolder, "MSGW_" + System.DateTime.Now.Ticks);
            if (!System.IO.Directory.Exists(TempFolder))
                System.IO.Directory.CreateDirectory(TempFolder);
 
            _log.InfoFormat("Temp Folder = {0}, Exists={1}", TempFolder, System.IO.Directory.Exists(TempFolder));
        
        }

        /// <summary>
        /// Shared by every instance and keyed by the callback proxy. The value is the incoming
        /// channel of the session that subscribed.
        /// </summary>
        private static readonly Dictionary<IMediaServerEvents, IContextChannel> subscribers = new Dictionary<IMediaServerEvents, IContextChannel>();
        /// <summary>
        /// Registers the caller's callback once and returns true, including when it was already
        /// registered. If anything throws, for example when there is no current OperationContext or
        /// the contract has no callback, it returns false.
        /// </summary>
        [OnMethodBoundaryAspect(Master = true)]
        public bool Subscribe()
        {
            try
            {
                var callback = OperationContext.Current.GetCallbackChannel<IMediaServerEvents>();
                // Handlers are attached only on first registration, so repeated Subscribe calls
                // from the same callback do not stack duplicate lifecycle handlers.
                if (!subscribers.ContainsKey(callback))
                {
                    ((ICommunicationObject)callback).Closing += new EventHandler(MediaServer_Closing);
                    ((ICommunicationObject)callback).Faulted += new EventHandler(MediaServer_Faulted);
                    ((ICommunicationObject)callback).Closed += new EventHandler(MediaServer_Closed);
                    ((ICommunicationObject)callback).Opened += new EventHandler(MediaServer_Opened);
                    ((ICommunicationObject)callback).Opening += new EventHandler(MediaServer_Opening);
                    subscribers.Add(callback, OperationContext.Current.Channel);
                }
                // The count includes every registered callback across all sessions, not only the
                // caller's.
                _log.InfoFormat("Number of streaming state subscribers @Subscribe => {0}, SessionId={1}", subscribers.Count, OperationContext.Current.SessionId);
                Debug.WriteLine(string.Format("Number of streaming state subscribers @Subscribe => {0},SessionId={1}", subscribers.Count, OperationContext.Current.SessionId));
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Only writes a debug line. It does not touch the subscribers dictionary.
        /// </summary>
        void MediaServer_Opening(object sender, EventArgs e)
        {
            Debug.WriteLine("ReSubscribe @ Server Channel Opening");
        }
    }
}
