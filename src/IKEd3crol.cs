/*
 * Declares the COM-visible contract, under a fixed interface GUID, through which COM clients set
 * the server endpoint, log in, and call generic, SQL, server-date, program-path, RMT and company
 * operations; KEd3crol implements it by forwarding each call to a WCF channel.
 */
using System;
using System.Runtime.InteropServices;

namespace KEd3crolBD
{
    [ComVisible(true)]
    [Guid("81D351FD-B674-4BFD-90EF-7977625E7290")]
    public interface IKEd3crol
    {
        void Set_Appserver(string valueA, string valueB);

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
