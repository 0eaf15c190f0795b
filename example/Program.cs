using System;
using KNmRplauBD;

namespace Example
{
    /// <summary>
    /// A caller's part: Example host:port user. Connects to the application server, logs in, reads
    /// the server date, saves a small data packet to a provider and reads it back.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            using (KNmRplau server = new KNmRplau())
            {
                server.Set_Appserver(args[0], "KNmRplauWCF");
                object dataOut;
                string error;
                int login = server.ProgramLogin(new object[] { args[1] }, out dataOut, out error);
                Console.WriteLine("Login: " + login + " " + error);
                Console.WriteLine("Server date: " + server.BuscarFechaServidor());

                int errorCount;
                object ownerData = "";
                object applied = server.AS_ApplyUpdates("Clients", new byte[] { 1, 2, 3 }, -1, out errorCount, ref ownerData);
                Console.WriteLine("AS_ApplyUpdates: " + applied.GetType().Name + ", errors " + errorCount);

                int recsOut;
                object parameters = DBNull.Value;
                byte[] records = (byte[])server.AS_GetRecords("Clients", -1, out recsOut, 0, "", ref parameters, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + BitConverter.ToString(records));
                Console.WriteLine("Providers: " + server.AS_GetProviderNames());
            }
        }
    }
}
