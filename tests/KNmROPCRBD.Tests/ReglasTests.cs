/*
 * Checks that a KNmROPCR with no server set rejects a non-array argument: Generic and
 * AS_DataRequest are expected to throw InvalidCastException directly, while GenerarRMT must wrap
 * it in a COMException whose message names it.
 */
using System;
using System.Runtime.InteropServices;
using KNmROPCRBD;
using Xunit;
namespace KNmROPCRBD.Tests
{
    /// <summary>
    /// Rules that hold before any server is reached.
    /// </summary>
    public class ReglasTests
    {
        [Fact]
        public void NonArrayInputIsRefusedBeforeTheServer()
        {
            KNmROPCR cliente = new KNmROPCR();
            Object salida;
            Assert.Throws<InvalidCastException>(() => cliente.Generic(5, out salida));
            Assert.Throws<InvalidCastException>(() => cliente.AS_DataRequest("P", 5));
            COMException error = Assert.Throws<COMException>(() => cliente.GenerarRMT(5));
            Assert.Contains("System.InvalidCastException", error.Message);
        }
    }
}
