// Stand-in for the application server, a whole business server that can't be had here. It hosts the
// contract IKNmRplauWCF over net.tcp and answers from what it receives, so that a caller sees what
// crossed the wire. Usage: AppServer 127.0.0.1:8523
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.ServiceModel;
using System.Threading;
using KNmRplauBD.ServiceReference;

namespace AppServer
{
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.PerSession)]
    public class KNmRplauWCF : IKNmRplauWCF
    {
        /// <summary>
        /// Each provider's data, shared by all sessions so that it outlives a reconnect.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> providers = new ConcurrentDictionary<string, object>();
        private bool loggedIn;

        private void CheckLogin()
        {
            if (!loggedIn)
                throw new FaultException("The session has not logged in");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "A user is required";
                return 1;
            }
            loggedIn = true;
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            CheckLogin();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            CheckLogin();
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pArrPrograma;
        }

        public int GenerarRMT(object[] pDataIN)
        {
            CheckLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            CheckLogin();
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            CheckLogin();
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            CheckLogin();
            providers[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            CheckLogin();
            RecsOut = Params == null ? 0 : Params.Length;
            object data;
            providers.TryGetValue(ProviderName, out data);
            return data;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            CheckLogin();
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            CheckLogin();
            // Mono's WCF can't carry an array in an object, so the names come joined with commas.
            return string.Join(",", providers.Where(p => p.Value != null).Select(p => p.Key));
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            CheckLogin();
            return OwnerData;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            CheckLogin();
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            CheckLogin();
            OwnerData = CommandText;
        }
    }

    public static class Program
    {
        /// <summary>
        /// Opens the stand-in on net.tcp://{address}/KNmRplauWCF, address being host:port.
        /// </summary>
        public static ServiceHost Open(string address)
        {
            ServiceHost host = new ServiceHost(typeof(KNmRplauWCF));
            host.AddServiceEndpoint(typeof(IKNmRplauWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://" + address + "/KNmRplauWCF");
            host.Open();
            return host;
        }

        public static void Main(string[] args)
        {
            Open(args[0]);
            Console.WriteLine("Listening on net.tcp://" + args[0] + "/KNmRplauWCF");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
