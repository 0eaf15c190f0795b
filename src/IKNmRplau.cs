/*
 * Declares the COM-visible contract, under a fixed interface GUID, for the login, query and
 * utility calls that KNmRplau forwards to its WCF service.
 */
using System;

using System.Runtime.InteropServices;


namespace KNmRplauBD
{
    [Guid("EC14FB53-557B-43C0-BCD9-796EEB01D51C"), ComVisible(true)]
    public interface IKNmRplau
    {
        /// <summary>
        /// Must run before any other member, because the implementing class has no channel until
        /// this call creates one.
        /// </summary>
        void Set_Appserver(string serverAddress, string serviceName);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        System.DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }


}
