using System;
using System.Runtime.InteropServices;


namespace KNmHdgeoBD {
    /// <summary>
    /// COM clients bind to this interface by its fixed GUID and member order; changing either, or
    /// inserting members, breaks already compiled callers.
    /// </summary>
    [ComVisibleAttribute(true)]
    [GuidAttribute("2A043C8D-B59B-454C-998D-144AF53A16B0")]
    public interface IAppGateway {
        void Set_Appserver(string pStServidor, string pStPuerto);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg); 
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN); 
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
}
