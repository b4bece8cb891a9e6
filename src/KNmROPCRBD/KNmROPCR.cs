/*
 * Exposes a WCF application-server client to COM callers. KNmROPCR holds one channel, com, built
 * by Set_Appserver, and forwards each COM call to the matching IAppServerService operation. Where
 * the contract expects arrays, it casts incoming variants to object[], and it turns WCF exceptions
 * into COMException. Set_Appserver must run before any other member, and ProgramLogin should
 * follow it, because the login input saved in g_data_in is what InicializaServer replays when a
 * method reconnects after a CommunicationException. Only some methods reconnect and retry; the
 * rest only translate the error.
 */
using System;
using KactusDiscovery;
using System.ServiceModel;
using System.Runtime.InteropServices;
using AppServerBridge.ServiceReference;
using Midas;
namespace KNmROPCRBD
{
/// <summary>
/// COM interface with a fixed GUID, so its identity stays the same across registrations. Parameters
/// typed Object arrive as variants, and the class casts them to object[] before calling contract
/// operations that take arrays.
/// </summary>
[Guid("962890E6-D3EF-4A13-9B43-FFA8CBBB81DA")]
    [ComVisible(true)]
    public interface IKNmROPCR
    {
       /// <summary>
       /// Must be called before the other members, since it creates the channel they all use.
       /// </summary>
       void Set_Appserver(string pStServidor, string pStPuerto);        
       /// <summary>
       /// Returns the service's result code; InicializaServer treats 1 as a failed login and throws
       /// its error text.
       /// </summary>
       int ProgramLogin(Object p_data_in, out Object p_data_out, out string p_txtError);
      int Generic(Object pDataIN,out Object pDataOUT) ;
       DateTime BuscarFechaServidor();
      void ActualizarSalidas(string pStCodProg) ;
       void BuscarPathProgramaArreglo(Object pArrPrograma, string pStParams,string pStTipUsua,string pStCodUsua,out Object pDataOUT);
      int GenerarRMT(Object pDataIN);
        void AsignaEmpresa(Object pDataIN);
        int EjecutarSQL(Object pDataIN, out Object pDataOUT,out string pStError);
    }
 
    /// <summary>
    /// AutoDual makes COM generate a dual class interface from the public members, so callers can
    /// bind late through the ProgId or early through the vtable. The class also implements
    /// Midas.IAppServer, whose AS_ members go to the same channel.
    /// </summary>
    [Guid("80EB46F6-E371-4685-9863-997E070B139E")]
    [ProgId("KNmROPCRBD.KNmROPCR")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class KNmROPCR : IKNmROPCR, IDisposable, Midas.IAppServer
    {
        /// <summary>
        /// Appended to the exception type name in timeout messages and in some communication-error
        /// messages. A timeout in Generic gives the type name followed directly by this text, with
        /// no separator, while BuscarFechaServidor puts two spaces between them.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
       

        /// <summary>
        /// Channel to the application server. It is null until Set_Appserver runs and is replaced
        /// by each later call to it, including those made by InicializaServer.
        /// </summary>
        IAppServerService com;
        /// <summary>
        /// Login input saved by ProgramLogin and replayed by InicializaServer; a reconnect before
        /// any login sends null.
        /// </summary>
        Object g_data_in;
        /// <summary>
        /// Receive the output and error text of the replayed login; the error text becomes the
        /// COMException message when that login returns 1.
        /// </summary>
        Object g_data_out;
        string g_Txterror;
        /// <summary>
        /// Last server and port passed to Set_Appserver, reused when InicializaServer rebuilds the
        /// channel.
        /// </summary>
        string g_Servidor;
        string g_Puerto;

        /// <summary>
        /// Rebuilds the channel from the stored server and port, then logs in again with the saved
        /// input. When the login itself hits a CommunicationException or TimeoutException,
        /// ProgramLogin returns 0 instead of throwing, so this method returns normally and the
        /// caller's retry runs on the new channel.
        /// </summary>
        private void InicializaServer()
        {
            
            Set_Appserver(g_Servidor, g_Puerto);
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new System.Runtime.InteropServices.COMException(g_Txterror);
        }

        /// <summary>
        /// Retries once after a reconnect on CommunicationException. If the retry itself fails, that
        /// exception leaves the catch block as it is, not wrapped in a COMException. After a
        /// TimeoutException the server may have applied the delta, so it reconnects and throws
        /// rather than sending it again.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount,
            ref object OwnerData)
        {
            Object obj;

            // FaultException derives from CommunicationException, so its catch must stay before
            // the CommunicationException one. Otherwise server faults would trigger a reconnect
            // and a resend.
            try
            {
                obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount,
                                           ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop marshals as a null
                // variant rather than an empty one.
                if (obj == null) { return DBNull.Value; }
                else { return obj; }
            }
            catch (FaultException Fault)
            {
                throw new System.Runtime.InteropServices.COMException(Fault.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                obj = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount,
                                                     ref OwnerData);
                if (obj == null) { return DBNull.Value; }
                else { return obj; }

            }
            catch (TimeoutException Time)
            {
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(Time.GetType().FullName + Message);
            }
            catch (Exception Exec)
            {
                throw new System.Runtime.InteropServices.COMException(Exec.GetType().FullName + Exec.Message);
            }

        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options,
            string CommandText, ref object Params, ref object OwnerData)
        {

            // A null string from COM reaches the service as an empty string.
            if (CommandText == null)
                CommandText = "";

            // A DBNull Params becomes an empty string, which the else branch below wraps, so the
            // service receives the one-element array {""}.
            if (Params is DBNull)
                Params = "";

            Object[] aDATA_ENTRADA;
            // An array is passed through unchanged; any other value, for example the integer 5, is
            // sent as the array {5}.
            if ((Params is Object[]) && !(Params is DBNull))
            {
                aDATA_ENTRADA = (Object[])Params;
            }
            else
            {
                aDATA_ENTRADA = new Object[1];
                aDATA_ENTRADA[0] = Params;

            }

            Object obj;
            try
            {
                obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aDATA_ENTRADA,
                    ref OwnerData);
                // Params is reset to an empty string after the call, so anything the service
                // writes back through the array is not handed to the caller.
                Params = "";
                return obj;
            }
            catch (FaultException Fault)
            {
                throw new System.Runtime.InteropServices.COMException(Fault.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aDATA_ENTRADA,
                    ref OwnerData);
                Params = "";
                return obj;
            }
            catch (TimeoutException Time)
            {
                // Unlike AS_ApplyUpdates, a timeout here also reconnects and repeats the request.
                // An exception from this second call leaves the handler untranslated.
                InicializaServer();
                obj = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref aDATA_ENTRADA,
                    ref OwnerData);
                Params = "";
                return obj;
            }
            catch (Exception Exec)
            {
                throw new System.Runtime.InteropServices.COMException(Exec.GetType().FullName + Exec.Message);
            }

        }

        public object AS_DataRequest(string ProviderName, object Data)
        {

            Object[] aDATA_ENTRADA;

            // This cast runs before the try, so a Data that is neither DBNull nor an array reaches
            // the caller as InvalidCastException, not COMException. A DBNull becomes the
            // one-element array {""}.
            if (!(Data is DBNull))
                aDATA_ENTRADA = (Object[])Data;
            else
            {
                aDATA_ENTRADA = new Object[1];
                aDATA_ENTRADA[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, aDATA_ENTRADA);
            }
            catch (FaultException Fault)
            {
                throw new System.Runtime.InteropServices.COMException(Fault.Message);
            }
            catch (CommunicationException e)
            {
                // Reconnects and retries once. The retry sits outside the try, so its exceptions
                // propagate as thrown.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, aDATA_ENTRADA);
            }
            catch (TimeoutException Time)
            {
                // Timeouts here are neither retried nor followed by a reconnect, and the current
                // channel stays in com.
                throw new System.Runtime.InteropServices.COMException(Time.GetType().FullName + Message);
            }
            catch (Exception Exec)
            {
                throw new System.Runtime.InteropServices.COMException(Exec.GetType().FullName + Exec.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException Fault)
            {
                throw new System.Runtime.InteropServices.COMException(Fault.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                // Same single retry after reconnecting as in AS_DataRequest.
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException Time)
            {
                throw new System.Runtime.InteropServices.COMException(Time.GetType().FullName + Message);
            }
            catch (Exception Exec)
            {
                throw new System.Runtime.InteropServices.COMException(Exec.GetType().FullName + Exec.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException Fault)
            {
                throw new System.Runtime.InteropServices.COMException(Fault.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                // Retries with the same OwnerData reference on the rebuilt channel.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException Time)
            {
                throw new System.Runtime.InteropServices.COMException(Time.GetType().FullName + Message);
            }
            catch (Exception Exec)
            {
                throw new System.Runtime.InteropServices.COMException(Exec.GetType().FullName + Exec.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException Fault)
            {
                throw new System.Runtime.InteropServices.COMException(Fault.Message);
            }
            catch (CommunicationException e)
            {
                // Reconnects and repeats the row request once; a second failure is not wrapped in
                // COMException.
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException Time)
            {
                throw new System.Runtime.InteropServices.COMException(Time.GetType().FullName + Message);
            }
            catch (Exception Exec)
            {
                throw new System.Runtime.InteropServices.COMException(Exec.GetType().FullName + Exec.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {

            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException Fault)
            {
                throw new System.Runtime.InteropServices.COMException(Fault.Message);
            }
            catch (CommunicationException e)
            {
                // AS_Execute never reconnects. A communication failure becomes a COMException
                // carrying the WCF message, and com keeps the same channel until some other call
                // replaces it.
                throw new System.Runtime.InteropServices.COMException(e.Message);
            }
            catch (TimeoutException Time)
            {
                throw new System.Runtime.InteropServices.COMException(Time.GetType().FullName + Message);
            }
            catch (Exception Exec)
            {
                throw new System.Runtime.InteropServices.COMException(Exec.GetType().FullName + Exec.Message);
            }
        }

        /// <summary>
        /// Creating the object through the ProgId needs a public parameterless constructor; no
        /// channel exists until Set_Appserver is called.
        /// </summary>
        public KNmROPCR()
        {

        }

        /// <summary>
        /// Stores both values so InicializaServer can rebuild the channel later. Each call aborts
        /// the previous channel, often faulted, before replacing com.
        /// </summary>
        public void Set_Appserver(string pStServidor, string pStPuerto)
        {
            g_Servidor = pStServidor;
            g_Puerto = pStPuerto;
            if (com != null) { (com as IClientChannel).Abort(); }
            com = new ServiceWrapper<IAppServerService>(pStServidor, pStPuerto).Channel;
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast, so the same input is kept for InicializaServer even if
                // this call then fails.
                g_data_in = p_data_in;
                Object[] aDATA_ENTRADA = (Object[])p_data_in;
                Object[] aDATA_SALIDA;
                int iRes = com.ProgramLogin(aDATA_ENTRADA, out aDATA_SALIDA, out p_txtError);
                p_data_out = aDATA_SALIDA;
                return iRes;
            }
            catch (FaultException Fault)
            {
                throw new System.Runtime.InteropServices.COMException(Fault.Message);
            }
            catch (CommunicationException e)
            {
                // Communication and timeout failures are reported through the results instead of
                // being thrown: the return value is 0, p_data_out holds the integer 0, and
                // p_txtError holds the exception message.
                p_data_out = 0;
                p_txtError = e.Message;
                return 0;
            }
            catch (TimeoutException Time)
            {
                p_data_out = 0;
                p_txtError = Time.Message;
                return 0;
            }
            catch (Exception Exec)
            {
                // Unlike the other methods, this message leaves out the exception type name.
                throw new System.Runtime.InteropServices.COMException(Exec.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {

            Object[] aDATA_ENTRADA;
            // DBNull input becomes {""}. Any other non-array value fails the cast outside the try
            // and is not wrapped in COMException.
            if (pDataIN is DBNull)
            {
                aDATA_ENTRADA = new Object[1];
                aDATA_ENTRADA[0] = "";
            }
            else
                aDATA_ENTRADA = (Object[])pDataIN;
            try
            {
                Object[] aDATA_SALIDA;
                int iRes = com.Generic(aDATA_ENTRADA, out aDATA_SALIDA);
                pDataOUT = aDATA_SALIDA;
                return iRes;
            }
            catch (FaultException Fault)
            {
                throw new System.Runtime.InteropServices.COMException(Fault.Message);
            }
            catch (CommunicationException e)
            {
                // No reconnect here; the error is thrown, and later calls use the same channel
                // unless another method or Set_Appserver replaces it.
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + Message);
            }
            catch (TimeoutException Time)
            {
                throw new System.Runtime.InteropServices.COMException(Time.GetType().FullName + Message);
            }
            catch (Exception Exec)
            {
                throw new System.Runtime.InteropServices.COMException(Exec.GetType().FullName + Exec.Message);
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                // Errors from this call are only translated, never retried, and the channel is not
                // rebuilt.
                return com.BuscarFechaServidor();
            }
            catch (FaultException Fault)
            {
                throw new System.Runtime.InteropServices.COMException(Fault.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Time)
            {
                throw new System.Runtime.InteropServices.COMException(Time.GetType().FullName + "  " + Message);
            }
            catch (Exception Exec)
            {
                throw new System.Runtime.InteropServices.COMException(Exec.GetType().FullName + "  " + Exec.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException Fault)
            {
                throw new System.Runtime.InteropServices.COMException(Fault.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Time)
            {
                throw new System.Runtime.InteropServices.COMException(Time.GetType().FullName + "  " + Message);
            }
            catch (Exception Exec)
            {
                throw new System.Runtime.InteropServices.COMException(Exec.GetType().FullName + "  " + Exec.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array argument reaches the caller as a
                // COMException whose message starts with System.InvalidCastException.
                Object[] aPROGRAMA = (Object[])pArrPrograma;
                Object[] aDATA_SALIDA;
                com.BuscarPathProgramaArreglo(aPROGRAMA, pStParams, pStTipUsua, pStCodUsua, out aDATA_SALIDA);
                pDataOUT = aDATA_SALIDA;
            }
            catch (FaultException Fault)
            {
                throw new System.Runtime.InteropServices.COMException(Fault.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Time)
            {
                throw new System.Runtime.InteropServices.COMException(Time.GetType().FullName + "  " + Message);
            }
            catch (Exception Exec)
            {
                throw new System.Runtime.InteropServices.COMException(Exec.GetType().FullName + "  " + Exec.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {

            try
            {
                Object[] aDATA_ENTRADA = (Object[])pDataIN;
                // Same pattern: the cast is inside the try, and failures are translated without
                // reconnecting.
                return com.GenerarRMT(aDATA_ENTRADA);
            }
            catch (FaultException Fault)
            {
                throw new System.Runtime.InteropServices.COMException(Fault.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Time)
            {
                throw new System.Runtime.InteropServices.COMException(Time.GetType().FullName + "  " + Message);
            }
            catch (Exception Exec)
            {
                throw new System.Runtime.InteropServices.COMException(Exec.GetType().FullName + "  " + Exec.Message);
            }
        }
        
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                Object[] aDATA_ENTRADA = (Object[])pDataIN;
                // No result comes back; a failure surfaces only as a COMException.
                com.AsignaEmpresa(aDATA_ENTRADA);
            }
            catch (FaultException Fault)
            {
                throw new System.Runtime.InteropServices.COMException(Fault.Message);
            }
            catch (CommunicationException e)
            {
                throw new System.Runtime.InteropServices.COMException(e.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException Time)
            {
                throw new System.Runtime.InteropServices.COMException(Time.GetType().FullName + "  " + Message);
            }
            catch (Exception Exec)
            {
                throw new System.Runtime.InteropServices.COMException(Exec.GetType().FullName + "  " + Exec.Message);
            }
        }

        /// <summary>
        /// Retries once after a reconnect on CommunicationException. The input is cast again because
        /// the variables in the try block are out of scope here. After a TimeoutException the server
        /// may have run the statement, so it reconnects and throws rather than sending it again.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                Object[] aDATA_ENTRADA = (Object[])pDataIN;
                Object[] aDATA_SALIDA;
                // pStError is filled directly by the service; on the retry path the second call
                // assigns it again.
                int iRes = com.EjecutarSQL(aDATA_ENTRADA, out aDATA_SALIDA,out pStError);
                pDataOUT = aDATA_SALIDA;
                return iRes;
            }
            catch (FaultException Fault)
            {
                throw new System.Runtime.InteropServices.COMException(Fault.Message);
            }
            catch (CommunicationException e)
            {
                InicializaServer();
                Object[] aDATA_ENTRADA = (Object[])pDataIN;
                Object[] aDATA_SALIDA;
                int iRes = com.EjecutarSQL(aDATA_ENTRADA, out aDATA_SALIDA, out pStError);
                pDataOUT = aDATA_SALIDA;
                return iRes;
            }
            catch (TimeoutException Time)
            {
                InicializaServer();
                throw new System.Runtime.InteropServices.COMException(Time.GetType().FullName + Message);
            }
            catch (Exception Exec)
            {
                throw new System.Runtime.InteropServices.COMException(Exec.GetType().FullName + "  " + Exec.Message);
            }
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// A faulted WCF channel throws if Close is called, so it is aborted instead. Channels
        /// replaced earlier were already aborted by Set_Appserver.
        /// </summary>
        public void Dispose()
        {
            // com is null if Set_Appserver never ran, and then there is no channel to release.
            if (com != null)
            {
                if ((com as IClientChannel).State == CommunicationState.Faulted)
                {
                    (com as IClientChannel).Abort();
                }
                else
                {
                    (com as IClientChannel).Close();
                }
            }
        }



    }
}
