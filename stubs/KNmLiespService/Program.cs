// Hosts the stand-in of the remote application service on loopback: mono KNmLiespService.exe [port]
using System;
using System.ServiceModel;
using KNmLiespBD.ServiceReference;

namespace KNmLiespService
{
    class Program
    {
        static void Main(string[] args)
        {
            string address = "net.tcp://127.0.0.1:" + (args.Length > 0 ? args[0] : "8809") + "/KNmLiespWCF";
            var host = new ServiceHost(typeof(KNmLiespWCF));
            host.AddServiceEndpoint(typeof(IKNmLiespWCF), new NetTcpBinding(SecurityMode.None), address);
            host.Open();
            Console.WriteLine("Escuchando en " + address);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
