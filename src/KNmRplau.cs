/*
 * Exposes a WCF service to COM callers: each member passes its arguments to the channel held in
 * com and turns most failures into a COMException. Set_Appserver must run first, because it saves
 * the server address and service name and builds the channel. ProgramLogin saves its input so that
 * InicializaServer can later rebuild the channel from the saved address and repeat that login.
 * After a transport failure, several Midas provider calls reconnect and resend once,
 * AS_ApplyUpdates and EjecutarSQL reconnect without resending, and the other calls only throw.
 */
using System;
using KNmRplauBD.ServiceReference;
using System.ServiceModel;
using KactusDiscovery;

namespace KNmRplauBD
{
    /// <summary>
    /// AutoDual publishes the class members to COM for both early and late binding, and the ProgId
    /// lets COM clients create the object by name.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
    [System.Runtime.InteropServices.Guid("A47BF095-AD0E-4399-BA3C-B9F6C654BB14")]
    [System.Runtime.InteropServices.ProgId("KNmRplauBD.KNmRplau")]

    public class KNmRplau : IKNmRplau, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs, and replaced on every later call to it. A member used
        /// before then hits a NullReferenceException, which its general catch wraps in a
        /// COMException.
        /// </summary>
        private IKNmRplauWCF com;
        /// <summary>
        /// Appended to the exception type name in the COMException raised for transport failures
        /// and timeouts. Some methods put no separator before it and others put two spaces.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Input of the last ProgramLogin call, kept so that InicializaServer can repeat the same
        /// login on a new channel. It stays null until ProgramLogin has run once.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receives the output of the repeated login in InicializaServer, so the caller's own out
        /// values are left untouched.
        /// </summary>
        private object g_data_out;
        /// <summary>
        /// Holds the error text of the repeated login, which becomes the COMException message when
        /// that login returns 1.
        /// </summary>
        private string g_Txterror;
        /// <summary>
        /// Saved by Set_Appserver so that InicializaServer can rebuild the channel without the
        /// caller passing the address again.
        /// </summary>
        private string g_serverAddress;
        private string g_serviceName;
        #region "Constructor"
        /// <summary>
        /// Leaves the channel unset, so the COM client has to call Set_Appserver after creating the
        /// object.
        /// </summary>
        public KNmRplau()
        {
        }
        #endregion

        #region miembros IKactusBD
        #region "Middas"

        #region "AS_ApplyUpdates"

        /// <summary>
        /// A failed transport call or timeout reconnects and logs in again, but the Delta is not
        /// resent, because the server may already have applied it. The caller gets the re-login
        /// message.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object AS_ApplyUpdates_RESULT = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is replaced by DBNull.Value, which COM interop marshals as a Null
                // variant and not as an empty one.
                if (AS_ApplyUpdates_RESULT == null) return System.DBNull.Value;
                return AS_ApplyUpdates_RESULT;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // This catch must come before the CommunicationException catch, because
                // FaultException derives from it. In the other order, an error reported by the
                // server would set off a reconnect and a new login.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // If the repeated login returns 1, InicializaServer throws its own COMException,
                // and that one reaches the caller in place of this one.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex)
            {
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                // Catches, among others, the NullReferenceException raised when Set_Appserver has
                // not run. The type name is prepended to the message with no separator.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region "AS_GetRecords"

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            // A null command text is sent to the service as an empty string.
            if (CommandText == null) CommandText = "";
            // DBNull becomes an empty string here, so the DBNull test below never sees DBNull and
            // the value is sent as the one-element array {""}.
            if (Params is System.DBNull) Params = "";
            object[] Params_obj;
            // An object[] is sent as it is. Any other value, null included, is wrapped as a single
            // element, so Params = 5 is sent as {5}.
            if (!(Params is System.DBNull) && Params is object[])
                Params_obj = (object[])Params;
            else
            {
                Params_obj = new object[1];
                Params_obj[0] = Params;
            }
            try
            {
                object AS_GetRecords_RESULT;
                AS_GetRecords_RESULT = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params_obj, ref OwnerData);
                // Values the service hands back through Params_obj are copied to the caller.
                Params = Params_obj;
                return AS_GetRecords_RESULT;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Resends the same request once on the new channel after the repeated login. A
                // second failure is not caught here and reaches the caller as the raw exception,
                // not as a COMException.
                InicializaServer();
                object AS_GetRecords_RESULT;
                AS_GetRecords_RESULT = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params_obj, ref OwnerData);
                Params = Params_obj;
                return AS_GetRecords_RESULT;
            }
            catch (System.TimeoutException ex)
            {
                // Of the Midas calls, only this one also reconnects and resends after a timeout.
                InicializaServer();
                object AS_GetRecords_RESULT;
                AS_GetRecords_RESULT = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref Params_obj, ref OwnerData);
                Params = Params_obj;
                return AS_GetRecords_RESULT;
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region "AS_DataRequest"

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] Data_obj;
            // The cast is outside the try, so a value that is neither DBNull nor an array reaches
            // the caller as a raw InvalidCastException. Null passes the cast and is sent as null.
            if (!(Data is System.DBNull))
                Data_obj = (object[])Data;
            else
            {
                // DBNull is sent as the one-element array {""}, the same as in AS_GetRecords.
                Data_obj = new object[1];
                Data_obj[0] = "";
            }
            try
            {
                return com.AS_DataRequest(ProviderName, Data_obj);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                InicializaServer();
                // Resends once after reconnecting, and a second failure escapes unwrapped.
                return com.AS_DataRequest(ProviderName, Data_obj);
            }
            catch (System.TimeoutException ex)
            {
                // A timeout neither reconnects nor resends here, so the same channel is used for
                // the next call.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region "AS_GetProviderNames"

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Reconnects and asks once more, and an exception from this second attempt is not
                // wrapped.
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region "AS_GetParams"

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // OwnerData goes by ref to the resend as well, so the caller receives whatever the
                // successful attempt wrote back.
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion

        #region "AS_RowRequest"

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Same single resend after a reconnect as in the other provider calls, with the
                // same unwrapped second failure.
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        #region "AS_Execute"

        /// <summary>
        /// Params is passed through as it is, without the DBNull and array handling of
        /// AS_GetRecords.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // No reconnect on a transport failure, and only the message is passed on, without
                // the type name or the re-login text.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion
        #endregion

        #region "Metodos"

        #region "ProgramLogin"

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the call, so even the input of a failed login is the one that later
                // reconnects repeat.
                g_data_in = p_data_in;
                object[] pDataOUTObj;
                // The cast is inside the try, so a non-array input ends up in the general catch.
                // InicializaServer treats a result of 1 as a failed login.
                int ires = com.ProgramLogin((object[])p_data_in, out pDataOUTObj, out p_txtError);
                p_data_out = pDataOUTObj;
                return ires;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // A transport failure or timeout returns 0 with a boxed 0 as output instead of
                // throwing. Because InicializaServer only rejects 1, a reconnect whose login fails
                // this way still goes on to the resend.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                // Unlike the other methods, only the message is passed on, without the exception
                // type name.
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
        }

        #endregion

        #region "Generic"

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] pDataIN_Obj;
            // DBNull is sent as {""}. Any other non-array value fails the cast below, outside the
            // try, and is not wrapped.
            if (pDataIN is System.DBNull)
            {
                pDataIN_Obj = new object[1];
                pDataIN_Obj[0] = "";
            }
            else
            {
                pDataIN_Obj = (object[])pDataIN;
            }

            try
            {
                object[] pDataOUTObj;
                int ires = com.Generic(pDataIN_Obj, out pDataOUTObj);
                pDataOUT = pDataOUTObj;
                return ires;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Does not reconnect, so after a transport failure the caller has to set up the
                // session again before the next call.
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #endregion

        #region "BuscarFechaServidor"

        public System.DateTime BuscarFechaServidor()
        {
            try
            {
                // Returns the date as the service reports it. Errors from here on use two spaces
                // between the type name and the message.
                return com.BuscarFechaServidor();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion

        #region "ActualizarSalidas"

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // Unlike the Midas calls, this call makes no attempt to reconnect on any failure.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion

        #region "BuscarPathProgramaArreglo"

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] pDataOUT_obj;
                // The cast of pArrPrograma is inside the try, so a non-array argument comes back
                // as a COMException from the general catch.
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out pDataOUT_obj);
                pDataOUT = pDataOUT_obj;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        #endregion

        #region "GenerarRMT"

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The result code from the service is returned unchanged, and the input cast fails
                // inside the try as in BuscarPathProgramaArreglo.
                return com.GenerarRMT((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region "AsignaEmpresa"

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                // Sends the input as an array. Failures are only wrapped and rethrown, with no
                // reconnect.
                com.AsignaEmpresa((object[])pDataIN);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region "EjecutarSQL"

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] pDataOUT_obj;
                int iRes = com.EjecutarSQL((object[])pDataIN, out pDataOUT_obj, out pStError);
                pDataOUT = pDataOUT_obj;
                return iRes;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // Reconnects but does not resend, because a statement that already ran before the
                // drop would run a second time.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (System.TimeoutException ex)
            {
                // A timeout also reconnects without resending, for the same reason as a transport
                // failure.
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new System.Runtime.InteropServices.COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #endregion



        #endregion
        /// <summary>
        /// Rebuilds the channel first, so that the repeated login runs on the new channel and not
        /// on the failed one. Only a login result of 1 throws. Any other value, including the 0
        /// that ProgramLogin returns on a transport failure, lets the caller carry on.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_serverAddress, g_serviceName);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);

        }
        /// <summary>
        /// Each call replaces com with a new channel from ServiceWrapper. The address and service
        /// name are saved first so that reconnects can reuse them.
        /// </summary>
        public void Set_Appserver(string serverAddress, string serviceName)
        {
            g_serverAddress = serverAddress;
            g_serviceName = serviceName;

            ServiceWrapper<IKNmRplauWCF> service = new ServiceWrapper<IKNmRplauWCF>(serverAddress, serviceName);
            com = service.Channel;
        }
        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Does nothing if Set_Appserver never ran. The cast relies on the channel object also
        /// implementing IClientChannel, as WCF channel proxies do.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // A faulted WCF channel is aborted, because Close on a faulted channel throws; a
                // channel in any other state is closed normally.
                if (((IClientChannel)com).State == System.ServiceModel.CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else ((IClientChannel)com).Close();
            }
        }
    }
}
