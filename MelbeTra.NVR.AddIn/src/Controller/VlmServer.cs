/*
 * Talks to a line-based text control service over a single TCP connection, which the constructor
 * opens. Logon reads the server greeting. If it asks for a password, Logon sends it and records
 * success when the reply contains "welcome". Outgoing text goes through the public SendCommand,
 * which, under a lock, first drains unread input and then writes the packet with a newline.
 * WaitForResult polls ReadTillEnd until text arrives or five seconds pass. Logout and Shutdown
 * send text commands and then clear the connection state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Diagnostics;
using System.Threading;

using MELBETRA.NVR.AOP;
namespace MelbeTra.NVR.AddIn.Controller
{
  public class VlmServer
  {
    /// <summary>
    /// Milliseconds that WaitForResult keeps polling before it gives up and returns an empty
    /// string.
    /// </summary>
    private const int WaitTimeout = 5000;
    /// <summary>
    /// A shared encoder, set once in the static constructor, that turns outgoing packets into
    /// bytes.
    /// </summary>
    private static ASCIIEncoding ASCIIEncoding;
    private TcpClient client = null;
    private bool flagLogon = false;
    private string host;
    private int port;
    /// <summary>
    /// Stops two callers from interleaving their drain-and-write steps on the same stream.
    /// </summary>
    private object syncRoot = new object();

    public bool FlagLogon
    {
      [PostSharpMethodTraceAdvice()]
      get { return flagLogon; }
    }

    [PostSharpMethodTraceAdvice()]
    public VlmServer(string host, int port)
    {
      try
      {
        this.host = host;
        this.port = port;
        // If the server cannot be reached, construction fails with the socket exception. Host and
        // port are kept so that Logon can reconnect after Logout.
        client = new TcpClient(host, port);
      }
      catch (Exception ex)
      {
        throw;
      }
    }
    [PostSharpMethodTraceAdvice()]
    public void Logout()
    {
      try
      {
        SendCommand("quit");
        // State is reset once quit has been sent, and the socket is closed.
        client.Close();
        flagLogon = false;
        client = null;
      }
      catch (Exception ex)
      {
        throw;
      }
    }
    [PostSharpMethodTraceAdvice()]
    public void Shutdown()
    {
      try
      {
        // The fields are cleared only if the server has already dropped the socket; otherwise
        // client stays set.
        SendCommand("del all");
        SendCommand("shutdown");
        if (!client.Connected)
        {
          flagLogon = false;
          client = null;
        }
      }
      catch (Exception ex)
      {
        throw;
      }
    }
    [PostSharpMethodTraceAdvice()]
    public bool Logon(string password)
    {
      try
      {
        // Logout sets client to null, so a new connection is opened here and its greeting is read
        // again.
        if (client == null)
          client = new TcpClient(host, port);
        if (!flagLogon)
        {
          // This is a case-insensitive substring match. If there is no prompt, or the reply lacks
          // "welcome", the method returns false and does not throw.
          if (WaitForResult().ToLower().Contains("password"))
          {
            SendCommand(password);
            if (WaitForResult().ToLower().Contains("welcome"))
              flagLogon = true;
          }
        }
        return flagLogon;
      }
      catch (Exception ex)
      {
        throw;
      }
    }

    [PostSharpMethodTraceAdvice()]
    public string WaitForResult()
    {
      try
      {
        string result = "";
        DateTime oldTime = DateTime.Now;
        // ReadTillEnd returns at once when nothing is buffered, so this loop spins without
        // sleeping.
        while (DateTime.Now - oldTime < TimeSpan.FromMilliseconds(WaitTimeout))
        {
          result = ReadTillEnd();
          if (!string.IsNullOrEmpty(result))
            break;
        }
        string resultAll = result;
        return resultAll;
      }
      catch (Exception ex)
      {
        throw;
      }

    }
    private void SendCommand(VlmCommand command)
    {
      SendCommand(command, null);
    }
    private void SendCommand(VlmCommand command, string param)
    {
      string packet = Enum.GetName(typeof(VlmCommand), command).ToLower();
      if (param != null)
      {
        packet += " " + param;
      }
    }
    [PostSharpMethodTraceAdvice()]
    public void SendCommand(string packet)
    {
      try
      {
        // Lock for one control to send right packet at the right time
        lock (syncRoot)
        {
          // Throws away stale output so that the next WaitForResult sees only the reply to this
          // packet.
          ReadTillEnd();

          packet += Environment.NewLine;
          // Because flagLogon is still false during Logon, the password is never echoed to debug
          // output.
          if (flagLogon)
            Debug.Write(packet);
          byte[] buf = ASCIIEncoding.GetBytes(packet);
          client.GetStream().Write(buf, 0, buf.Length);
          client.GetStream().Flush();
        }
      }
      catch (Exception ex)
      {
        throw;
      }



    }
    private string ReadTillEnd()
    {
      StringBuilder sb_result = new StringBuilder();
      List<byte> line = new List<byte>(256);

      // Reads only the bytes already buffered and never waits for more. A reply that arrives in
      // pieces may therefore come back partial.
      while (client.GetStream().DataAvailable)
      {
        byte buf = (byte)client.GetStream().ReadByte();
        if (buf >= 0)
        {
          line.Add(buf);
        }
        else
        {
          break;
        }
      }

      sb_result.Append(Encoding.ASCII.GetString(line.ToArray()));
      Debug.Write(sb_result.ToString().Trim());
      // After trimming, a reply made only of whitespace counts as empty for WaitForResult.
      return sb_result.ToString().Trim();
    }

    static VlmServer()
    {
      ASCIIEncoding = new ASCIIEncoding();
    }
  }
}
