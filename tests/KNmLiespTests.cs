using System;
using System.ServiceModel;
using KNmLiespBD;
using KNmLiespBD.ServiceReference;
using KNmLiespService;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KNmLiespBD.Tests
{
    public class KNmLiespTests : IDisposable
    {
        public const string Port = "8830";
        readonly ServiceHost host = Open(Port);

        public static ServiceHost Open(string port)
        {
            var host = new ServiceHost(typeof(KNmLiespWCF));
            host.AddServiceEndpoint(typeof(IKNmLiespWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://127.0.0.1:" + port + "/KNmLiespWCF");
            host.Open();
            return host;
        }

        public void Dispose()
        {
            host.Abort();
        }

        public static KNmLiesp LoggedIn(string port, string user = "ana")
        {
            var liesp = new KNmLiesp();
            liesp.Set_Appserver("127.0.0.1", port);
            object dataOut;
            string error;
            liesp.ProgramLogin(new object[] { user }, out dataOut, out error);
            return liesp;
        }

        [Fact]
        public void ProgramLogin_LogsInWithTheUser()
        {
            var liesp = new KNmLiesp();
            liesp.Set_Appserver("127.0.0.1", Port);
            object dataOut;
            string error;
            Assert.Equal(0, liesp.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, dataOut);
            Assert.Equal(1, liesp.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("El usuario es obligatorio", error);
        }
    }
}
