// Stand-in for the remote application server, which can't be had here: it hosts the contract
// IKNmAcinrWCF over net.tcp and answers each call from its input, writing one line per call.
using KNmAcinrBD.ServiceReference;
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.Threading;

namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmAcinrService : IKNmAcinrWCF
    {
        public static readonly List<string> Lines = new List<string>();
        private string user;

        public static ServiceHost Open(string hostPort, string service)
        {
            var host = new ServiceHost(typeof(KNmAcinrService));
            host.AddServiceEndpoint(typeof(IKNmAcinrWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://" + hostPort + "/" + service);
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            string hostPort = args.Length > 0 ? args[0] : "localhost:8523";
            string service = args.Length > 1 ? args[1] : "KNmAcinr";
            Open(hostPort, service);
            Console.WriteLine("listening on net.tcp://" + hostPort + "/" + service);
            Thread.Sleep(Timeout.Infinite);
        }

        private string Log(string name, params object[] args)
        {
            if (user == null)
            {
                throw new FaultException("not logged in");
            }
            string line = user + ": " + name + "(" + string.Join(", ", args.Select(Text)) + ")";
            Console.WriteLine(line);
            lock (Lines)
            {
                Lines.Add(line);
            }
            return line;
        }

        private static string Text(object value)
        {
            if (value == null)
            {
                return "null";
            }
            var array = value as Array;
            return array == null ? Convert.ToString(value) : "[" + string.Join(", ", array.Cast<object>().Select(Text)) + "]";
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = Convert.ToString(pDataIN[0]);
            pDataOUT = new object[0];
            pStError = name == "" ? "user missing" : Convert.ToString(pDataIN[1]) == "" ? "password missing" : "";
            if (pStError != "")
            {
                return 1;
            }
            user = name;
            Log("ProgramLogin", name);
            pDataOUT = new object[] { name };
            return 0;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Log("AS_ApplyUpdates", ProviderName, Delta, MaxErrors);
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            RecsOut = Count;
            return Log("AS_GetRecords", ProviderName, Count, Options, CommandText, Params);
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Log("AS_DataRequest", ProviderName, Data);
        }

        public object AS_GetProviderNames()
        {
            return Log("AS_GetProviderNames");
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return Log("AS_GetParams", ProviderName);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Log("AS_RowRequest", ProviderName, Row, RequestType);
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Log("AS_Execute", ProviderName, CommandText, Params);
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Log("Generic", (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            Log("BuscarFechaServidor");
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Log("ActualizarSalidas", pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Log("BuscarPathProgramaArreglo", pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma.Concat(new object[] { pStParams, pStTipUsua, pStCodUsua }).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Log("GenerarRMT", (object)pDataIN);
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Log("AsignaEmpresa", (object)pDataIN);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Log("EjecutarSQL", (object)pDataIN);
            pDataOUT = pDataIN;
            pStError = "";
            return pDataIN.Length;
        }
    }
}
