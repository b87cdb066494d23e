// Stand-in for System.AddIn (attributes and System.AddIn.Pipeline: ContractBase, ContractHandle), which Mono lacks.
using System.AddIn.Contract;
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.AddIn
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddInAttribute : Attribute
    {
        public AddInAttribute(string name) { Name = name; }
        public string Name { get; private set; }
        public string Publisher { get; set; }
        public string Version { get; set; }
        public string Description { get; set; }
    }
}

namespace System.AddIn.Pipeline
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddInAdapterAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class HostAdapterAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface)]
    public sealed class AddInBaseAttribute : Attribute
    {
        public Type[] ActivatableAs { get; set; }
    }

    /// <summary>Counts lifetime tokens; OnFinalRevoke runs when the last one is revoked.</summary>
    public class ContractBase : MarshalByRefObject, IContract
    {
        int tokens;

        public virtual bool RemoteEquals(IContract contract) { return Equals(contract); }
        public virtual string RemoteToString() { return ToString(); }
        public virtual int GetRemoteHashCode() { return GetHashCode(); }

        public virtual IContract QueryContract(string contractIdentifier)
        {
            foreach (Type t in GetType().GetInterfaces())
                if (t.AssemblyQualifiedName == contractIdentifier || t.FullName == contractIdentifier)
                    return this;
            return null;
        }

        public int AcquireLifetimeToken()
        {
            lock (this) return ++tokens;
        }

        public void RevokeLifetimeToken(int token)
        {
            lock (this) if (--tokens > 0) return;
            OnFinalRevoke();
        }

        protected virtual void OnFinalRevoke() { }
    }

    public class ContractHandle : IDisposable
    {
        int token;
        bool disposed;

        public ContractHandle(IContract contract)
        {
            if (contract == null) throw new ArgumentNullException("contract");
            Contract = contract;
            token = contract.AcquireLifetimeToken();
        }

        public IContract Contract { get; private set; }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            Contract.RevokeLifetimeToken(token);
        }
    }
}
