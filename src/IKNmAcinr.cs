/*
 * COM-visible interface, identified by its fixed Guid, that lists the login, generic request,
 * server date, program path, SQL and related calls KNmAcinr exposes to COM clients and forwards to
 * a WCF service.
 */
using System.Runtime.InteropServices;

namespace KNmAcinrBD
{
    [Guid("28EF3E19-773B-492C-B38B-AAE17B4EB5F4"), ComVisible(true)]
    public interface IKNmAcinr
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
