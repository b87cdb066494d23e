// Stand-in for System.AddIn.Hosting, which Mono lacks. Add-ins run in the host's own process and AppDomain, but
// through the real segments found under the pipeline root: the [AddIn] class is wrapped by the [AddInAdapter] that
// takes its add-in view, that adapter (the [AddInContract] contract) by the [HostAdapter] that takes the contract,
// and the host gets that adapter as its host view.
using System.AddIn.Pipeline;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace System.AddIn.Hosting
{
    public enum AddInSecurityLevel { Internet, Intranet, FullTrust, Host }

    /// <summary>In-process: Start and Shutdown do nothing, the process is the host's own.</summary>
    public sealed class AddInProcess
    {
        public bool KeepAlive { get; set; }
        public int ProcessId { get { return Process.GetCurrentProcess().Id; } }
        public bool IsCurrentProcess { get { return true; } }
        public bool Start() { return true; }
        public bool Shutdown() { return true; }
    }

    public static class AddInStore
    {
        static readonly List<string> folders = new List<string>();

        static AddInStore()
        {
            AppDomain.CurrentDomain.AssemblyResolve += Resolve;
        }

        public static string[] Update(string pipelineRootFolderPath) { return Check(pipelineRootFolderPath); }

        public static string[] Rebuild(string pipelineRootFolderPath) { return Check(pipelineRootFolderPath); }

        static string[] Check(string root)
        {
            if (!Directory.Exists(root)) throw new DirectoryNotFoundException(root);
            var warnings = new List<string>();
            foreach (string f in new[] { "AddIns", "AddInSideAdapters", "AddInViews", "Contracts", "HostSideAdapters" })
                if (!Directory.Exists(Path.Combine(root, f))) warnings.Add("Missing pipeline folder " + f);
            return warnings.ToArray();
        }

        public static Collection<AddInToken> FindAddIns(Type hostViewOfAddIn, string pipelineRootFolderPath, params string[] addInFolderPaths)
        {
            var tokens = new Collection<AddInToken>();
            string addInsRoot = Path.Combine(pipelineRootFolderPath, "AddIns");
            var addInDirs = new List<string>(addInFolderPaths ?? new string[0]);
            if (Directory.Exists(addInsRoot)) addInDirs.AddRange(Directory.GetDirectories(addInsRoot));
            lock (folders)
                foreach (string dir in new[] { "Contracts", "AddInViews", "AddInSideAdapters", "HostSideAdapters" }.Select(f => Path.Combine(pipelineRootFolderPath, f)).Concat(addInDirs))
                    if (!folders.Contains(dir)) folders.Add(dir);
            foreach (ConstructorInfo hsa in Constructors(Path.Combine(pipelineRootFolderPath, "HostSideAdapters"), "HostAdapterAttribute", hostViewOfAddIn))
            {
                Type contract = hsa.GetParameters()[0].ParameterType;
                if (!Has(contract, "AddInContractAttribute")) continue;
                foreach (ConstructorInfo asa in Constructors(Path.Combine(pipelineRootFolderPath, "AddInSideAdapters"), "AddInAdapterAttribute", contract))
                {
                    Type addInBase = asa.GetParameters()[0].ParameterType;
                    foreach (string dir in addInDirs)
                        foreach (Type t in Types(dir))
                            if (Has(t, "AddInAttribute") && addInBase.IsAssignableFrom(t) && !t.IsAbstract)
                                tokens.Add(new AddInToken(t, asa, hsa));
                }
            }
            return tokens;
        }

        /// <summary>One-argument constructors of the adapters in folder that are marked with attribute and give type.</summary>
        static IEnumerable<ConstructorInfo> Constructors(string folder, string attribute, Type type)
        {
            foreach (Type t in Types(folder))
                if (Has(t, attribute) && type.IsAssignableFrom(t))
                    foreach (ConstructorInfo c in t.GetConstructors())
                        if (c.GetParameters().Length == 1) yield return c;
        }

        static bool Has(Type t, string attribute)
        {
            foreach (object a in t.GetCustomAttributes(false))
                if (a.GetType().Name == attribute) return true;
            return false;
        }

        static IEnumerable<Type> Types(string folder)
        {
            if (!Directory.Exists(folder)) yield break;
            foreach (string file in Directory.GetFiles(folder, "*.dll"))
            {
                Type[] types;
                try { types = (Loaded(Path.GetFileNameWithoutExtension(file)) ?? Assembly.LoadFrom(file)).GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types; }
                catch (BadImageFormatException) { continue; }
                foreach (Type t in types)
                    if (t != null) yield return t;
            }
        }

        static Assembly Resolve(object sender, ResolveEventArgs args)
        {
            string name = new AssemblyName(args.Name).Name;
            Assembly loaded = Loaded(name);
            if (loaded != null) return loaded;
            string[] dirs;
            lock (folders) dirs = folders.ToArray();
            foreach (string dir in dirs)
            {
                string file = Path.Combine(dir, name + ".dll");
                if (File.Exists(file)) return Assembly.LoadFrom(file);
            }
            return null;
        }

        static Assembly Loaded(string name)
        {
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                if (a.GetName().Name == name) return a;
            return null;
        }
    }

    public sealed class AddInToken
    {
        readonly Type addInType;
        readonly ConstructorInfo addInAdapter;
        readonly ConstructorInfo hostAdapter;

        internal AddInToken(Type addInType, ConstructorInfo addInAdapter, ConstructorInfo hostAdapter)
        {
            this.addInType = addInType;
            this.addInAdapter = addInAdapter;
            this.hostAdapter = hostAdapter;
            foreach (object a in addInType.GetCustomAttributes(false))
                if (a is AddInAttribute) Name = ((AddInAttribute)a).Name;
        }

        public string Name { get; private set; }
        public string AddInFullName { get { return addInType.FullName; } }
        public AssemblyName AssemblyName { get { return addInType.Assembly.GetName(); } }
        public override string ToString() { return Name; }

        public T Activate<T>(AddInSecurityLevel trustLevel) { return Activate<T>(); }
        public T Activate<T>(AddInProcess process, AddInSecurityLevel level) { return Activate<T>(); }
        public T Activate<T>(AppDomain target) { return Activate<T>(); }

        T Activate<T>()
        {
            try
            {
                object addIn = Activator.CreateInstance(addInType);
                object view = hostAdapter.Invoke(new[] { addInAdapter.Invoke(new[] { addIn }) });
                AddInController.controllers.Add(view, new AddInController(this, view));
                return (T)view;
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }
    }

    public sealed class AddInController
    {
        internal static readonly ConditionalWeakTable<object, AddInController> controllers = new ConditionalWeakTable<object, AddInController>();
        readonly object view;

        internal AddInController(AddInToken token, object view)
        {
            Token = token;
            this.view = view;
        }

        public AddInToken Token { get; private set; }

        public static AddInController GetAddInController(object addInView)
        {
            AddInController c;
            if (addInView == null || !controllers.TryGetValue(addInView, out c))
                throw new ArgumentException("Not an add-in activated by the store", "addInView");
            return c;
        }

        /// <summary>Disposes the host-side adapter, which releases the add-in.</summary>
        public void Shutdown()
        {
            var d = view as IDisposable;
            if (d != null) d.Dispose();
        }
    }
}
