using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using System.Threading;
using Xunit;

namespace KNmRplauBD.Tests
{
    /// <summary>
    /// Hosts the stand-in application server in-process, with one logged-in client that the tests
    /// of a class share, as a caller keeps one KNmRplau.
    /// </summary>
    public class StandInServer : IDisposable
    {
        public const string Address = "127.0.0.1:8601";
        /// <summary>
        /// Field initializers run in order, so the host is listening before Client connects to it
        /// on the next line.
        /// </summary>
        private readonly ServiceHost host = AppServer.Program.Open(Address);
        public readonly KNmRplau Client = Connect(Address);

        public static KNmRplau Connect(string address, bool login = true)
        {
            KNmRplau server = new KNmRplau();
            server.Set_Appserver(address, "KNmRplauWCF");
            if (login)
            {
                object dataOut;
                string error;
                Assert.Equal(0, server.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            }
            return server;
        }

        /// <summary>
        /// Mono's net.tcp listener can lose a connection that it takes while it is still closing
        /// the session of another one, so the next client connects only after the server has
        /// closed this one's session.
        /// </summary>
        public static void Disconnect(KNmRplau server)
        {
            server.Dispose();
            Thread.Sleep(300);
        }

        public void Dispose()
        {
            Client.Dispose();
            host.Close();
        }
    }

    /// <summary>
    /// Each member of KNmRplau, called as a caller uses it.
    /// </summary>
    public class KNmRplauTests : IClassFixture<StandInServer>
    {
        private readonly KNmRplau server;

        public KNmRplauTests(StandInServer standIn)
        {
            server = standIn.Client;
        }

        [Fact]
        public void ConnectsAndLogsIn()
        {
            KNmRplau client = StandInServer.Connect(StandInServer.Address, false);
            object dataOut;
            string error;
            Assert.Equal(0, client.ProgramLogin(new object[] { "ana" }, out dataOut, out error));
            Assert.Equal(new object[] { "ana" }, (object[])dataOut);
            Assert.Equal("", error);

            Assert.Equal(1, client.ProgramLogin(new object[] { "" }, out dataOut, out error));
            Assert.Equal("A user is required", error);
            StandInServer.Disconnect(client);
        }

        [Fact]
        public void ProgramLoginRejectsNonArrayInput()
        {
            object dataOut;
            string error;
            // The input is a string rather than an object array, and no server has been set; the
            // test only checks that a COMException reaches the caller.
            Assert.Throws<COMException>(() => new KNmRplau().ProgramLogin("ana", out dataOut, out error));
        }

        [Fact]
        public void GenericSendsDBNullAsOneEmptyString()
        {
            object dataOut;
            Assert.Equal(1, server.Generic(DBNull.Value, out dataOut));
            Assert.Equal(new object[] { "" }, (object[])dataOut);
        }

        [Fact]
        public void BuscarFechaServidorReturnsTheServerDate()
        {
            // The server and the test read the same clock in one process, so a window of one
            // minute either way covers the round trip.
            Assert.InRange(server.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void BuscarPathProgramaArregloReturnsThePaths()
        {
            object dataOut;
            server.BuscarPathProgramaArreglo(new object[] { "NM01", "NM02" }, "", "A", "ana", out dataOut);
            Assert.Equal(new object[] { "NM01", "NM02" }, (object[])dataOut);
        }

        [Fact]
        public void GenerarRMTReturnsTheServerResult()
        {
            Assert.Equal(3, server.GenerarRMT(new object[] { "a", "b", "c" }));
        }

        [Fact]
        public void EjecutarSQLReturnsRowsAndError()
        {
            object dataOut;
            string error;
            Assert.Equal(2, server.EjecutarSQL(new object[] { "SELECT 1", 5 }, out dataOut, out error));
            Assert.Equal(new object[] { "SELECT 1", 5 }, (object[])dataOut);
            Assert.Equal("", error);
        }

        [Fact]
        public void ActualizarSalidasAndAsignaEmpresaNeedALogin()
        {
            KNmRplau client = StandInServer.Connect(StandInServer.Address, false);
            Assert.Equal("The session has not logged in", Assert.Throws<COMException>(() => client.ActualizarSalidas("NM01")).Message);
            Assert.Equal("The session has not logged in", Assert.Throws<COMException>(() => client.AsignaEmpresa(new object[] { "01" })).Message);

            object dataOut;
            string error;
            client.ProgramLogin(new object[] { "ana" }, out dataOut, out error);
            client.ActualizarSalidas("NM01");
            client.AsignaEmpresa(new object[] { "01" });
            StandInServer.Disconnect(client);
        }

        [Fact]
        public void AS_ApplyUpdatesThenAS_GetRecordsReadsItBack()
        {
            int errorCount;
            object ownerData = "";
            Assert.Equal(DBNull.Value, server.AS_ApplyUpdates("Employees", new byte[] { 1, 2, 3 }, -1, out errorCount, ref ownerData));
            Assert.Equal(0, errorCount);

            int recsOut;
            object parameters = DBNull.Value;
            Assert.Equal(new byte[] { 1, 2, 3 }, server.AS_GetRecords("Employees", -1, out recsOut, 0, null, ref parameters, ref ownerData));
            Assert.Equal(1, recsOut);
            Assert.Equal(new object[] { "" }, (object[])parameters);

            // A two-element array passes through as it is, so RecsOut is 2 and the same array
            // comes back through the ref argument.
            parameters = new object[] { 5, "x" };
            server.AS_GetRecords("Employees", -1, out recsOut, 0, "", ref parameters, ref ownerData);
            Assert.Equal(2, recsOut);
            Assert.Equal(new object[] { 5, "x" }, (object[])parameters);
        }

        [Fact]
        public void AS_GetProviderNamesListsProvidersWithData()
        {
            int errorCount;
            object ownerData = "";
            server.AS_ApplyUpdates("Payroll", new byte[] { 9 }, -1, out errorCount, ref ownerData);
            Assert.Contains("Payroll", ((string)server.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void AS_DataRequestSendsDBNullAsOneEmptyString()
        {
            Assert.Equal(1, server.AS_DataRequest("Employees", DBNull.Value));
        }

        [Fact]
        public void AS_GetParamsReturnsTheServerAnswer()
        {
            object ownerData = "owner";
            Assert.Equal("owner", server.AS_GetParams("Employees", ref ownerData));
        }

        [Fact]
        public void AS_RowRequestReturnsTheServerAnswer()
        {
            object ownerData = "";
            Assert.Equal(new byte[] { 7 }, server.AS_RowRequest("Employees", new byte[] { 7 }, 0, ref ownerData));
        }

        [Fact]
        public void AS_ExecuteHandsBackOwnerData()
        {
            object parameters = "";
            object ownerData = "";
            server.AS_Execute("Employees", "DELETE", ref parameters, ref ownerData);
            Assert.Equal("DELETE", ownerData);
        }

        [Fact]
        public void CallAfterDisposeGivesCOMException()
        {
            // This uses its own client so that the shared one stays open for the other tests.
            KNmRplau client = StandInServer.Connect(StandInServer.Address);
            StandInServer.Disconnect(client);
            Assert.Throws<COMException>(() => client.BuscarFechaServidor());
        }
    }
}
