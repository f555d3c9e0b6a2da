/*
 * Runs KNmLiesp against the in-memory stub service, hosted inside the test process on port 8830.
 * xUnit builds one instance per test, so the host field opens a new host for each test and Dispose
 * aborts it, freeing the port for the next. The assembly attribute turns off parallel runs, so
 * these tests and DroppedSessionTests never overlap, which the global Console redirect below
 * relies on. The stub's row store is static and outlives each host, so each test that writes rows
 * uses a provider name of its own.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmLiespBD;
using KNmLiespService;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KNmLiespBD.Tests
{
    public class KNmLiespTests : IDisposable
    {
        public const string Port = "8830";
        readonly ServiceHost host = Program.Open(Port);

        public void Dispose()
        {
            host.Abort();
        }

        /// <summary>
        /// The login result is not checked. With user "" the session stays without a user, which
        /// RefusedSavedLogin relies on.
        /// </summary>
        public static KNmLiesp LoggedIn(string port, string user = "ana")
        {
            var liesp = new KNmLiesp();
            liesp.Set_Appserver("127.0.0.1", port);
            object dataOut;
            string error;
            liesp.ProgramLogin(new object[] { user }, out dataOut, out error);
            return liesp;
        }

        /// <summary>
        /// Each row is one AS_ApplyUpdates delta, and the stub appends them in this order.
        /// </summary>
        static KNmLiesp WithRows(string provider, params string[] rows)
        {
            var liesp = LoggedIn(Port);
            int errorCount;
            object ownerData = null;
            foreach (string row in rows) { liesp.AS_ApplyUpdates(provider, row, 0, out errorCount, ref ownerData); }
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

        [Fact]
        public void ServerFault_ReachesTheCallerAsCOMException()
        {
            var liesp = new KNmLiesp();
            liesp.Set_Appserver("127.0.0.1", Port);
            // There is no login yet, so the stub faults, and the test expects that fault's text as
            // the COMException message.
            var e = Assert.Throws<COMException>(() => liesp.AS_GetProviderNames());
            Assert.Equal("Debe iniciar sesión antes de esta operación", e.Message);
        }

        [Fact]
        public void ApplyUpdates_ReturnsDBNullAndTheRowIsReadBack()
        {
            var liesp = LoggedIn(Port);
            int errorCount, recsOut;
            object ownerData = null, param = DBNull.Value;
            // The stub returns null here; the test expects the caller to see DBNull instead.
            Assert.Equal(DBNull.Value, liesp.AS_ApplyUpdates("CAMBIOS", "1;Ana", 0, out errorCount, ref ownerData));
            Assert.Equal("1;Ana", liesp.AS_GetRecords("CAMBIOS", -1, out recsOut, 0, null, ref param, ref ownerData));
        }

        [Fact]
        public void GetProviderNames_ListsTheProvidersWithRows()
        {
            // Providers from other tests are also listed, since the store is shared, so the test
            // checks Contains after splitting on commas.
            Assert.Contains("PROVEEDORES", ((string)WithRows("PROVEEDORES", "1").AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void GetRecords_SendsDBNullAsEmptyAndAValueAsItsOwnArray()
        {
            var liesp = WithRows("REGISTROS", "1;Ana", "2;Luis");
            int recsOut;
            object ownerData = null, param = DBNull.Value;
            // Both rows come back because the stub keeps the rows that contain its first parameter
            // item as text, and every row contains an empty string. The count of -1 skips Take,
            // and the rows are joined with "\n".
            Assert.Equal("1;Ana\n2;Luis", liesp.AS_GetRecords("REGISTROS", -1, out recsOut, 0, null, ref param, ref ownerData));
            Assert.Equal(2, recsOut);
            Assert.Equal("", param);
            param = "Luis";
            Assert.Equal("2;Luis", liesp.AS_GetRecords("REGISTROS", -1, out recsOut, 0, null, ref param, ref ownerData));
            Assert.Equal("", param);
        }

        [Fact]
        public void GetParamsRowRequestAndDataRequest()
        {
            var liesp = WithRows("FILAS", "1;Ana", "2;Luis");
            object ownerData = null;
            Assert.Equal(2, liesp.AS_GetParams("FILAS", ref ownerData));
            Assert.Equal("2;Luis", liesp.AS_RowRequest("FILAS", 1, 0, ref ownerData));
            Assert.Equal("a,b", liesp.AS_DataRequest("FILAS", new object[] { "a", "b" }));
            Assert.Equal("", liesp.AS_DataRequest("FILAS", DBNull.Value));
            // A bare string is neither an array nor DBNull and is expected to fail with
            // InvalidCastException, not a COMException.
            Assert.Throws<InvalidCastException>(() => liesp.AS_DataRequest("FILAS", "a"));
        }

        [Fact]
        public void Execute_ReturnsTheServiceParams()
        {
            var liesp = WithRows("EJECUTAR", "1;Ana", "2;Luis");
            object ownerData = null, param = null;
            liesp.AS_Execute("EJECUTAR", "Ana", ref param, ref ownerData);
            // The stub removes the one row of two that contains "Ana" and sends the removed count
            // back through param.
            Assert.Equal(1, param);
        }

        [Fact]
        public void Generic_SendsDBNullAsOneEmptyItem()
        {
            var liesp = LoggedIn(Port);
            object dataOut;
            // The stub echoes the input and returns its length, so 1 and {""} show that DBNull
            // went out as one empty item.
            Assert.Equal(1, liesp.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, dataOut);
        }

        [Fact]
        public void BuscarFechaServidor_ReturnsTheServerDate()
        {
            Assert.InRange(LoggedIn(Port).BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void AsignaEmpresa_ThenBuscarPathProgramaArreglo()
        {
            var liesp = LoggedIn(Port);
            object dataOut;
            // The company is session state in the stub, so it must be set first; without it each
            // path would start with "/".
            liesp.AsignaEmpresa(new object[] { "E01" });
            liesp.BuscarPathProgramaArreglo(new object[] { "NM01", "NM02" }, "-x", "U", "ana", out dataOut);
            Assert.Equal(new object[] { "E01/NM01 -x", "E01/NM02 -x" }, dataOut);
        }

        [Fact]
        public void ActualizarSalidasAndGenerarRMT()
        {
            var liesp = LoggedIn(Port);
            var output = new StringWriter();
            var console = Console.Out;
            // The stub prints to the console of this same process, so redirecting Console.Out
            // captures the line. The finally block restores the console even if the call throws.
            Console.SetOut(output);
            try { liesp.ActualizarSalidas("NM01"); }
            finally { Console.SetOut(console); }
            Assert.Contains("ana sale de NM01", output.ToString());
            Assert.Equal(2, liesp.GenerarRMT(new object[] { "a", "b" }));
        }

        [Fact]
        public void EjecutarSQL_AnswersWithTheServiceResult()
        {
            var liesp = LoggedIn(Port);
            object dataOut;
            string error;
            Assert.Equal(1, liesp.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1" }, dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void Dispose_ClosesTheSession()
        {
            var liesp = LoggedIn(Port);
            liesp.Dispose();
            // Dispose ends the session, so a later call is expected to fail with COMException.
            Assert.Throws<COMException>(() => liesp.BuscarFechaServidor());
        }
    }
}
