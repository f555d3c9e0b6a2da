/*
 * Checks what KNmLiesp does when its session to the service is lost between calls. Every test
 * calls LoggedIn against its own host on port 8831, kept apart from the 8830 host of
 * KNmLiespTests, and then calls Drop. The reopened host gives the next connection a new session
 * with no user or company, while the static rows remain. The asserts separate a call that answers
 * after the drop, calls that fail yet leave the next call working, calls that only fail, and a
 * saved login that the server refuses.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmLiespService;
using Xunit;

namespace KNmLiespBD.Tests
{
    /// <summary>
    /// Drops the session by aborting a host of these tests' own and opening it again. Under Mono the
    /// first call over the dropped session fails with TimeoutException (later ones with IOException),
    /// not CommunicationException, so these tests assert what the code does with a timeout.
    /// </summary>
    public class DroppedSessionTests : IDisposable
    {
        const string Port = "8831";
        ServiceHost host = Program.Open(Port);
        object ownerData = null;

        public void Dispose()
        {
            host.Abort();
        }

        void Drop()
        {
            // Abort ends open connections at once, with no orderly close, so the client's session
            // channel stops working.
            host.Abort();
            host = Program.Open(Port);
        }

        [Fact]
        public void GetRecords_LogsInAgainAndAnswers()
        {
            var liesp = KNmLiespTests.LoggedIn(Port);
            int count;
            object param = DBNull.Value;
            liesp.AS_ApplyUpdates("RECONEXION", "fila", 0, out count, ref ownerData);
            Drop();
            Assert.Equal("fila", liesp.AS_GetRecords("RECONEXION", -1, out count, 0, null, ref param, ref ownerData));
        }

        [Fact]
        public void ApplyUpdatesAndEjecutarSQL_LogInAgainButDoNotResendAfterATimeout()
        {
            var liesp = KNmLiespTests.LoggedIn(Port);
            int count;
            object dataOut;
            string error;
            Drop();
            var e = Assert.Throws<COMException>(() => liesp.AS_ApplyUpdates("REENVIO", "fila", 0, out count, ref ownerData));
            Assert.StartsWith("System.TimeoutException", e.Message);
            // A count of 0 shows that the failed "fila" was never stored, while this call still
            // answers.
            Assert.Equal(0, liesp.AS_GetParams("REENVIO", ref ownerData));
            Drop();
            Assert.Throws<COMException>(() => liesp.EjecutarSQL(new object[] { "UPDATE t" }, out dataOut, out error));
            Assert.Equal(1, liesp.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
        }

        [Fact]
        public void ExecuteAndGeneric_DoNotReconnect()
        {
            var liesp = KNmLiespTests.LoggedIn(Port);
            object param = null, dataOut;
            Drop();
            var e = Assert.Throws<COMException>(() => liesp.AS_Execute("RECONEXION", "fila", ref param, ref ownerData));
            Assert.StartsWith("System.TimeoutException", e.Message);
            Drop();
            Assert.Throws<COMException>(() => liesp.Generic(new object[] { "a" }, out dataOut));
        }

        [Fact]
        public void RefusedSavedLogin_ThrowsTheLoginError()
        {
            var liesp = KNmLiespTests.LoggedIn(Port, "");
            int count;
            object param = DBNull.Value;
            Drop();
            var e = Assert.Throws<COMException>(() => liesp.AS_GetRecords("RECONEXION", -1, out count, 0, null, ref param, ref ownerData));
            // LoggedIn with "" left the session without a user. The login tried after the drop is
            // refused, and the stub's error text becomes the message.
            Assert.Equal("El usuario es obligatorio", e.Message);
        }
    }
}
