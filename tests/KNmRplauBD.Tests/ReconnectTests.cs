/*
 * Checks clients whose server was closed and then reopened on the same address, so their channels
 * are dead and sessions on the new host start logged out. Four clients connect and log in before
 * the restart, and each one then makes a different kind of call.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using Xunit;

namespace KNmRplauBD.Tests
{
    /// <summary>
    /// Calls on channels whose server was closed and opened again on the same address.
    /// </summary>
    public class ReconnectTests
    {
        private const string Address = "127.0.0.1:8602";
        /// <summary>
        /// Each fault raised after the reconnect ends with this text; only the ending is compared.
        /// </summary>
        private const string Relogin = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        [Fact]
        public void DroppedConnectionReconnectsAndResendsNoWrite()
        {
            ServiceHost host = AppServer.Program.Open(Address);
            KNmRplau sql = StandInServer.Connect(Address);
            KNmRplau updates = StandInServer.Connect(Address);
            KNmRplau generic = StandInServer.Connect(Address);
            KNmRplau login = StandInServer.Connect(Address);
            host.Close();
            host = AppServer.Program.Open(Address);
            try
            {
                // Writes are not resent after the reconnect: the caller is told, and the next call
                // goes through on the new, logged-in channel.
                object dataOut;
                string error;
                COMException fault = Assert.Throws<COMException>(() => sql.EjecutarSQL(new object[] { "UPDATE t" }, out dataOut, out error));
                Assert.EndsWith(Relogin, fault.Message);
                Assert.Equal(1, sql.EjecutarSQL(new object[] { "SELECT 1" }, out dataOut, out error));
                Assert.Equal("", error);

                int errorCount;
                int recsOut;
                object ownerData = "";
                object parameters = DBNull.Value;
                fault = Assert.Throws<COMException>(() => updates.AS_ApplyUpdates("Reconnect", new byte[] { 4 }, -1, out errorCount, ref ownerData));
                Assert.EndsWith(Relogin, fault.Message);
                Assert.Null(updates.AS_GetRecords("Reconnect", -1, out recsOut, 0, "", ref parameters, ref ownerData));

                fault = Assert.Throws<COMException>(() => generic.Generic(new object[] { "x" }, out dataOut));
                Assert.EndsWith(Relogin, fault.Message);

                Assert.Equal(0, login.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
                Assert.NotEmpty(error);
                // After the drop, a login is expected to return 0 with a non-empty error and a
                // dataOut of 0, rather than the echoed input.
                Assert.Equal(0, dataOut);
            }
            finally
            {
                host.Close();
            }
        }
    }
}
