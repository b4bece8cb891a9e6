// A plain stand-in for the application server, which can't be had here: it keeps provider data in
// memory and answers each call of IAppServerService from its arguments. It runs no SQL.
using System;
using System.Collections.Generic;
using System.ServiceModel;
using AppServerBridge.ServiceReference;
namespace AppServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class AppServer : IAppServerService
    {
        static Dictionary<string, object> datos = new Dictionary<string, object>();

        /// <summary>
        /// Hosts the stand-in at net.tcp://localhost:{puerto}/ and returns the open host.
        /// </summary>
        public static ServiceHost Iniciar(int puerto)
        {
            ServiceHost host = new ServiceHost(typeof(AppServer));
            host.AddServiceEndpoint(typeof(IAppServerService), new NetTcpBinding(SecurityMode.None),
                "net.tcp://localhost:" + puerto + "/");
            host.Open();
            return host;
        }

        static void Main(string[] args)
        {
            Iniciar(int.Parse(args[0]));
            Console.WriteLine("AppServer escuchando en net.tcp://localhost:" + args[0] + "/");
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            lock (datos) { datos[ProviderName] = Delta; }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            object dato;
            lock (datos)
            {
                if (!datos.TryGetValue(ProviderName, out dato))
                    throw new FaultException("Proveedor sin datos: " + ProviderName);
            }
            RecsOut = Params.Length;
            return dato;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            return Data.Length;
        }

        public object AS_GetProviderNames()
        {
            lock (datos) { return string.Join(",", datos.Keys); }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            return ProviderName;
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            return Row;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            if (string.IsNullOrEmpty(CommandText))
                throw new FaultException("Comando vacío");
            Params = CommandText;
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            if (pDataIN == null || pDataIN.Length < 2 || string.IsNullOrEmpty(pDataIN[0] as string) || string.IsNullOrEmpty(pDataIN[1] as string))
            {
                pStError = "Usuario o clave no válidos";
                return 1;
            }
            pDataOUT = new object[] { pDataIN[0] };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            pDataOUT = (object[])pDataIN.Clone();
            Array.Reverse(pDataOUT);
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            if (string.IsNullOrEmpty(pStCodProg))
                throw new FaultException("Código de programa vacío");
            Console.WriteLine("ActualizarSalidas " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            pDataOUT = new object[] { string.Join(" ", pArrPrograma), pStParams, pStTipUsua, pStCodUsua };
        }

        public int GenerarRMT(object[] pDataIN)
        {
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            if (pDataIN == null || pDataIN.Length == 0)
                throw new FaultException("Datos de empresa vacíos");
            Console.WriteLine("AsignaEmpresa " + string.Join(" ", pDataIN));
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pDataOUT = null;
            if (pDataIN == null || pDataIN.Length == 0 || string.IsNullOrEmpty(pDataIN[0] as string))
            {
                pStError = "Sentencia vacía";
                return 1;
            }
            pDataOUT = pDataIN;
            pStError = "";
            return 0;
        }
    }
}
