/*
 * Logs in to the server at host args[0] and port args[1] as user args[2] with password args[3],
 * sends a three-byte delta to provider Empleados, reads that provider's records and prints them in
 * hex, then prints the provider names and the server's date.
 */
using System;
using KNmROPCRBD;
namespace Client
{
    /// <summary>
    /// Does the COM client's part: Client.exe HOST PORT USER PASSWORD.
    /// </summary>
    class Program
    {
        static int Main(string[] args)
        {
            KNmROPCR servidor = new KNmROPCR();
            servidor.Set_Appserver(args[0], args[1]);
            Object salida;
            string error;
            // A return of 1 means the login was refused, and error then holds the server's text.
            if (servidor.ProgramLogin(new Object[] { args[2], args[3] }, out salida, out error) == 1)
            {
                Console.WriteLine(error);
                return 1;
            }
            Object owner = null;
            Object parametros = DBNull.Value;
            int errores, registros;
            servidor.AS_ApplyUpdates("Empleados", new byte[] { 1, 2, 3 }, 0, out errores, ref owner);
            byte[] paquete = (byte[])servidor.AS_GetRecords("Empleados", -1, out registros, 0, "", ref parametros, ref owner);
            Console.WriteLine("Paquete: " + BitConverter.ToString(paquete));
            Console.WriteLine("Proveedores: " + servidor.AS_GetProviderNames());
            Console.WriteLine("Fecha del servidor: " + servidor.BuscarFechaServidor());
            servidor.Dispose();
            return 0;
        }
    }
}
