// Stands in for the IP camera in runs: mono CameraStandIn.exe <port> <user> <password>
using System;

namespace CameraStandIn
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            var camera = new CameraServer(args[1], args[2]) { requestedPort = int.Parse(args[0]) };
            camera.Start();
            Console.WriteLine("Camera stand-in on http://127.0.0.1:" + camera.Port + "/ (Enter or Ctrl+C stops it)");
            if (Console.ReadLine() == null)
                System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
            camera.Dispose();
        }
    }
}
