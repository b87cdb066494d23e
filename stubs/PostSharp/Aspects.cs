// Stand-in for PostSharp (PostSharp.Aspects, PostSharp.Extensibility): the aspect base types and
// members that 006 uses. There is no weaver: an aspect's methods run only when called directly.
using System;
using System.Reflection;

namespace PostSharp.Aspects
{
    [Serializable]
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public abstract class OnMethodBoundaryAspect : Attribute
    {
        public virtual void CompileTimeInitialize(MethodBase method, AspectInfo aspectInfo) { }
        public virtual void OnEntry(MethodExecutionArgs args) { }
        public virtual void OnSuccess(MethodExecutionArgs args) { }
        public virtual void OnException(MethodExecutionArgs args) { }
    }

    public class AspectInfo { }

    public class Arguments
    {
        readonly object[] values;
        public Arguments(params object[] values) { this.values = values ?? new object[0]; }
        public int Count { get { return values.Length; } }
        public object GetArgument(int index) { return values[index]; }
    }

    public class MethodExecutionArgs
    {
        public MethodExecutionArgs(object instance, Arguments arguments) { Instance = instance; Arguments = arguments; }
        public object Instance { get; private set; }
        public Arguments Arguments { get; private set; }
        public MethodBase Method { get; set; }
        public object ReturnValue { get; set; }
        public Exception Exception { get; set; }
    }
}

namespace PostSharp.Extensibility
{
    [AttributeUsage(AttributeTargets.All)]
    public sealed class HasInheritedAttributeAttribute : Attribute { }
}
