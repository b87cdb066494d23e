// Does the part of PostSharp's weaver (not here) for 006's PostSharpMethodTraceAdviceAttribute on one
// method of its own: CompileTimeInitialize once, then around each call OnEntry, the call, and OnSuccess
// with its return value, or OnException (then the exception goes on to the caller, as woven code does).
// Run: mono out/TraceAdviceWeaving.exe   The trace lines land in out/logs/trace_<process>_<pid>_<domain>.log.
using System;
using System.Reflection;
using MELBETRA.NVR.AOP;
using PostSharp.Aspects;

internal static class Program
{
    private static readonly MethodInfo divide = typeof(Program).GetMethod("Divide", BindingFlags.NonPublic | BindingFlags.Static);
    private static readonly PostSharpMethodTraceAdviceAttribute advice =
        (PostSharpMethodTraceAdviceAttribute)divide.GetCustomAttributes(typeof(PostSharpMethodTraceAdviceAttribute), false)[0];

    [PostSharpMethodTraceAdvice]
    private static int Divide(int a, int b) { return a / b; }

    private static void Main()
    {
        advice.CompileTimeInitialize(divide, new AspectInfo());
        Woven(10, 2);
        Woven(9, 3);
        try { Woven(1, 0); }
        catch (DivideByZeroException) { }
    }

    /// <summary>Divide as the weaver would have rewritten it.</summary>
    private static int Woven(int a, int b)
    {
        var args = new MethodExecutionArgs(null, new Arguments(a, b)) { Method = divide };
        advice.OnEntry(args);
        try
        {
            args.ReturnValue = Divide(a, b);
            advice.OnSuccess(args);
            return (int)args.ReturnValue;
        }
        catch (Exception ex)
        {
            args.Exception = ex;
            advice.OnException(args);
            throw;
        }
    }
}
