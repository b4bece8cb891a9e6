using System;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmROPCRBD;
using Xunit;
namespace KNmROPCRBD.Tests
{
    /// <summary>
    /// Drives a KNmROPCR as the COM client does, against the stand-in server hosted in this process.
    /// </summary>
    public class ServidorTests : IDisposable
    {
        int puerto;
        ServiceHost host;
        KNmROPCR cliente = new KNmROPCR();
        /// <summary>
        /// These are the out and ref targets shared by every call in a test, and each call
        /// overwrites them, so asserts read them right after the call they check.
        /// </summary>
        Object salida;
        string error;
        Object owner = null;
        int cuenta;

        public ServidorTests()
        {
            // Binding to port 0 makes the system choose a free port, and stopping the listener at
            // once leaves that port for the host.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            host = AppServer.AppServer.Iniciar(puerto);
        }

        public void Dispose()
        {
            // Abort drops the host and any open session at once, without the orderly wait that
            // Close does.
            host.Abort();
        }

        int Conectar(string usuario, string clave)
        {
            // The server is set again before each login, so a test can call Conectar again after
            // PerderConexion to start over on a fresh channel.
            cliente.Set_Appserver("localhost", puerto.ToString());
            return cliente.ProgramLogin(new Object[] { usuario, clave }, out salida, out error);
        }

        /// <summary>
        /// The server goes away and a new one listens on the same port.
        /// </summary>
        void PerderConexion()
        {
            host.Abort();
            host = AppServer.AppServer.Iniciar(puerto);
        }

        [Fact]
        public void ConnectsAndLogsIn()
        {
            Assert.Equal(0, Conectar("ana", "secreta"));
            Assert.Equal(new Object[] { "ana" }, salida);
        }

        [Fact]
        public void WritesAndReadsProviderData()
        {
            Conectar("ana", "secreta");
            Object parametros = DBNull.Value;
            Assert.Equal(DBNull.Value, cliente.AS_ApplyUpdates("Nomina", new byte[] { 7, 8 }, 0, out cuenta, ref owner));
            Assert.Equal(new byte[] { 7, 8 }, cliente.AS_GetRecords("Nomina", -1, out cuenta, 0, null, ref parametros, ref owner));
            // Split and Contains are used because the static store may also hold providers written
            // by other tests.
            Assert.Contains("Nomina", ((string)cliente.AS_GetProviderNames()).Split(','));
        }

        [Fact]
        public void AnswersTheOtherMidasCalls()
        {
            Conectar("ana", "secreta");
            Object parametros = 1;
            Assert.Equal("Cargos", cliente.AS_GetParams("Cargos", ref owner));
            Assert.Equal(42, cliente.AS_RowRequest("Cargos", 42, 0, ref owner));
            Assert.Equal(2, cliente.AS_DataRequest("Cargos", new Object[] { "a", "b" }));
            cliente.AS_Execute("Cargos", "UPDATE CARGOS", ref parametros, ref owner);
            Assert.Equal("UPDATE CARGOS", parametros);
        }

        [Fact]
        public void AnswersTheServersCalls()
        {
            Conectar("ana", "secreta");
            Assert.Equal(2, cliente.Generic(new Object[] { "a", 1 }, out salida));
            Assert.Equal(new Object[] { 1, "a" }, salida);
            // A window of one minute on each side leaves room for the time the call takes.
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            cliente.ActualizarSalidas("NM001");
            cliente.BuscarPathProgramaArreglo(new Object[] { "NM", "001" }, "p", "A", "ana", out salida);
            Assert.Equal(new Object[] { "NM 001", "p", "A", "ana" }, salida);
            Assert.Equal(3, cliente.GenerarRMT(new Object[] { 1, 2, 3 }));
            cliente.AsignaEmpresa(new Object[] { "EMP1" });
            Assert.Equal(0, cliente.EjecutarSQL(new Object[] { "SELECT 1" }, out salida, out error));
            Assert.Equal(new Object[] { "SELECT 1" }, salida);
        }

        [Fact]
        public void DisposeReleasesTheChannel()
        {
            Conectar("ana", "secreta");
            cliente.Dispose();
            // After Dispose, a call is expected to surface ObjectDisposedException inside a
            // COMException message.
            Assert.Contains("ObjectDisposedException", Assert.Throws<COMException>(() => cliente.AS_GetProviderNames()).Message);
        }

        [Fact]
        public void GetRecordsSendsParamsAsAnArrayAndClearsThem()
        {
            Conectar("ana", "secreta");
            cliente.AS_ApplyUpdates("Params", new byte[] { 1 }, 0, out cuenta, ref owner);
            foreach (Object[] caso in new Object[][] { new Object[] { DBNull.Value, 1 }, new Object[] { 5, 1 }, new Object[] { new Object[] { 1, 2, 3 }, 3 } })
            {
                Object parametros = caso[0];
                cliente.AS_GetRecords("Params", -1, out cuenta, 0, "", ref parametros, ref owner);
                Assert.Equal(caso[1], cuenta);
                // Whatever went in, Params is expected back as an empty string.
                Assert.Equal("", parametros);
            }
        }

        [Fact]
        public void DBNullIsSentAsOneEmptyItem()
        {
            Conectar("ana", "secreta");
            // DBNull is expected to arrive as a one-item array holding "", which gives 1 here and
            // {""} from Generic, whose reversal of a single item changes nothing.
            Assert.Equal(1, cliente.AS_DataRequest("Cargos", DBNull.Value));
            Assert.Equal(1, cliente.Generic(DBNull.Value, out salida));
            Assert.Equal(new Object[] { "" }, salida);
        }

        [Fact]
        public void FaultsBecomeCOMExceptionsWithTheirText()
        {
            Conectar("ana", "secreta");
            Object parametros = DBNull.Value;
            Assert.Contains("Sin datos", Assert.Throws<COMException>(() => cliente.AS_GetRecords("Sin datos", -1, out cuenta, 0, "", ref parametros, ref owner)).Message);
            Assert.Contains("Comando vacío", Assert.Throws<COMException>(() => cliente.AS_Execute("Cargos", "", ref parametros, ref owner)).Message);
        }

        [Fact]
        public void RefusalsReturnOneWithTheServersText()
        {
            // A refusal is a return code of 1 with text, not an exception.
            Assert.Equal(1, Conectar("ana", ""));
            Assert.Equal("Usuario o clave no válidos", error);
            Assert.Equal(1, cliente.EjecutarSQL(new Object[] { "" }, out salida, out error));
            Assert.Equal("Sentencia vacía", error);
        }

        /// <summary>
        /// Under Mono the first call on a lost connection times out, so the writes must throw there
        /// and not be sent again, while the channel is rebuilt for the next call.
        /// </summary>
        [Fact]
        public void ReconnectsAndReplaysTheLogin()
        {
            Conectar("ana", "secreta");
            cliente.AS_ApplyUpdates("Reconexion", new byte[] { 9 }, 0, out cuenta, ref owner);
            PerderConexion();
            Object parametros = DBNull.Value;
            // After the loss this read is expected to succeed, which means the channel was rebuilt
            // and the login replayed; the 9 survives the restart in the static store.
            Assert.Equal(new byte[] { 9 }, cliente.AS_GetRecords("Reconexion", -1, out cuenta, 0, "", ref parametros, ref owner));
            PerderConexion();
            // A write on a lost connection is expected to throw the timeout text and not be sent
            // again.
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => cliente.AS_ApplyUpdates("Reconexion", new byte[] { 10 }, 0, out cuenta, ref owner)).Message);
            // This read works on the channel rebuilt by the failed write, and it still returns 9,
            // which shows that 10 was never stored.
            Assert.Equal(new byte[] { 9 }, cliente.AS_GetRecords("Reconexion", -1, out cuenta, 0, "", ref parametros, ref owner));
            PerderConexion();
            // EjecutarSQL is treated like a write: it throws, while the next call goes through.
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => cliente.EjecutarSQL(new Object[] { "SELECT 1" }, out salida, out error)).Message);
            Assert.Contains("Reconexion", (string)cliente.AS_GetProviderNames());
        }

        [Fact]
        public void LostConnectionWithoutRetry()
        {
            Conectar("ana", "secreta");
            PerderConexion();
            // Unlike AS_GetRecords, AS_GetProviderNames is not retried after a loss.
            Assert.Contains("El tiempo de inactividad ha sido superado", Assert.Throws<COMException>(() => cliente.AS_GetProviderNames()).Message);
            // Logging in again rebuilds the channel before the next case.
            Conectar("ana", "secreta");
            PerderConexion();
            Object parametros = DBNull.Value;
            Assert.Throws<COMException>(() => cliente.AS_Execute("Cargos", "UPDATE CARGOS", ref parametros, ref owner));
            Conectar("ana", "secreta");
            PerderConexion();
            // ProgramLogin on a lost connection is expected not to throw, but to return 0 with
            // salida set to 0 and some error text.
            Assert.Equal(0, cliente.ProgramLogin(new Object[] { "ana", "secreta" }, out salida, out error));
            Assert.Equal(0, salida);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void ReconnectWithARefusedLoginThrows()
        {
            Conectar("ana", "");
            PerderConexion();
            // The read replays the stored empty password, and that refusal is expected to come out
            // as a COMException with the server's text instead of a return code.
            Assert.Contains("Usuario o clave no válidos", Assert.Throws<COMException>(() => cliente.AS_GetRecords("Cargos", -1, out cuenta, 0, "", ref owner, ref owner)).Message);
        }
    }
}
