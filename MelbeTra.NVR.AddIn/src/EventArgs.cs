/*
 * Event argument types that store the values passed to their constructors. They hand those values
 * back through read-only overrides of their base-class properties: a user id with info text, or a
 * status code.
 */
using System;
using MELBETRA.NVR.AOP;
namespace MelbeTra.NVR.AddIn
{
  public class InfoEventArgs : DORSAZA.AddInViews.InfoByUserEventArgs
  {
    /// <summary>
    /// Set only in the constructor, so both values stay fixed for the lifetime of the object.
    /// </summary>
    private int _uid;
    private string _info;

    [PostSharpMethodTraceAdvice()]
    public InfoEventArgs(int uid, string info)
    {
      try
      {
        _uid = uid;
        _info = info;
      }
      catch (Exception ex)
      {
        throw;
      }
    }

    public override int Uid
    {
      [PostSharpMethodTraceAdvice()]
      get { return _uid; }
    }

    public override string Info
    {
      [PostSharpMethodTraceAdvice()]
      get { return _info; }
    }
  }

  public class OcxReadyEventArgs : DORSAZA.AddInViews.OcxReadyEventArgs
  {
    /// <summary>
    /// Returned unchanged by Status; the value is not checked against any range.
    /// </summary>
    private int _status;

    [PostSharpMethodTraceAdvice()]
    public OcxReadyEventArgs(int status)
    {
      try
      {
        _status = status;
      }
      catch (Exception ex)
      {
        throw;
      }
    }

    public override int Status
    {
      [PostSharpMethodTraceAdvice()]
      get { return _status; }
    }
  }
}
