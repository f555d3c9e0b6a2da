// Hosts the stand-in of the remote application service on loopback: mono KNmLiespService.exe [port]
using System;
using System.ServiceModel;
using KNmLiespBD.ServiceReference;

namespace KNmLiespService
{
    public class Program
    {
        public static ServiceHost Open(string port)
        {
            var host = new ServiceHost(typeof(KNmLiespWCF));
            host.AddServiceEndpoint(typeof(IKNmLiespWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://127.0.0.1:" + port + "/KNmLiespWCF");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            var host = Open(args.Length > 0 ? args[0] : "8809");
            Console.WriteLine("Escuchando en " + host.Description.Endpoints[0].Address);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
