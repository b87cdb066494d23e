// Stand-in for System.AddIn.Contract (IContract, INativeHandleContract, AddInContractAttribute), which Mono lacks.
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]

namespace System.AddIn.Contract
{
    public interface IContract
    {
        IContract QueryContract(string contractIdentifier);
        int GetRemoteHashCode();
        bool RemoteEquals(IContract contract);
        string RemoteToString();
        int AcquireLifetimeToken();
        void RevokeLifetimeToken(int token);
    }

    public interface INativeHandleContract : IContract
    {
        IntPtr GetHandle();
    }
}

namespace System.AddIn.Pipeline
{
    [AttributeUsage(AttributeTargets.Interface)]
    public sealed class AddInContractAttribute : Attribute
    {
    }
}
