/*
 * Starts the stand-in plan server (see PlanServer.cs):
 *   dotnet run --project stubs/PlanServer -- <tcp port> <mqtt port> [draw interval seconds]
 */
using System;
using System.Threading;

namespace PlanServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.WriteLine("usage: PlanServer <tcp port> <mqtt port> [draw interval seconds]");
                return;
            }
            var server = new PlanServer(int.Parse(args[0]), int.Parse(args[1]), args.Length > 2 ? int.Parse(args[2]) : 0);
            server.Start();
            Console.WriteLine("PlanServer on 127.0.0.1: tcp " + args[0] + ", mqtt " + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
