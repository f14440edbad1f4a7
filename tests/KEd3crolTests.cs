/*
 * Each test gets its own KEd3crol and its own host on a free loopback port, because xUnit builds a
 * new class instance per test. The tests check how the component relays calls, reshapes arguments
 * and results, and turns server faults into COMException messages. PerderSesion replaces the host
 * so that the server forgets the session while the client still holds its old channel. The
 * lost-session tests use it to show which calls log in again and retry, and which report that the
 * session expired.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.ServiceModel;
using AppServer;
using Xunit;

namespace KEd3crolBD.Tests
{
    /// <summary>
    /// Drives a real KEd3crol over net.tcp against the stand-in server, as the COM client does.
    /// </summary>
    public class KEd3crolTests : IDisposable
    {
        /// <summary>
        /// Expiry messages are asserted as the exception's full type name followed by this text,
        /// with either no separator or two spaces, depending on the call.
        /// </summary>
        private const string Expirada = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        private readonly int port;
        private ServiceHost host;
        private readonly KEd3crol cliente = new KEd3crol();

        public KEd3crolTests()
        {
            // Binding to port 0 lets the OS pick a free port; the listener is stopped so the host
            // can bind the same number.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            host = AppServerStub.Open(port, "admin", "secreto");
            // Conectar only sets the address, so nothing is logged in until a test calls Login;
            // ServerFault relies on that.
            Conectar();
        }

        public void Dispose()
        {
            host.Close();
        }

        private void Conectar()
        {
            // This is called again after an expiry error, so the following Login runs on a freshly
            // set server address.
            cliente.Set_Appserver("localhost", port.ToString());
        }

        private int Login(string clave, out object salida, out string error)
        {
            return cliente.ProgramLogin(new object[] { "admin", clave }, out salida, out error);
        }

        private void Login()
        {
            object salida;
            string error;
            Assert.Equal(0, Login("secreto", out salida, out error));
        }

        /// <summary>
        /// The server side of the session goes away: a new host opens on the same port.
        /// </summary>
        private void PerderSesion()
        {
            // The new host listens on the same port and has no logged-in sessions, but the stub's
            // packet store is static, so packets applied earlier survive.
            host.Close();
            host = AppServerStub.Open(port, "admin", "secreto");
        }

        [Fact]
        public void ProgramLogin_ChecksTheCredentials()
        {
            object salida;
            string error;
            Assert.Equal(1, Login("mala", out salida, out error));
            Assert.Equal("Usuario o clave incorrectos", error);
            Assert.Equal(0, Login("secreto", out salida, out error));
            Assert.Equal(new object[] { "admin" }, (object[])salida);
        }

        [Fact]
        public void ApplyUpdates_ThenGetRecords_GiveThePacketBack()
        {
            Login();
            int errores, registros;
            object owner = "", parametros = DBNull.Value;
            // A null returned by the stub arrives at the caller as DBNull.Value.
            Assert.Same(DBNull.Value, cliente.AS_ApplyUpdates("dspNomina", new byte[] { 1, 2, 3 }, 0, out errores, ref owner));
            Assert.Equal(0, errores);
            Assert.Equal(new byte[] { 1, 2, 3 }, cliente.AS_GetRecords("dspNomina", -1, out registros, 0, null, ref parametros, ref owner));
            Assert.Equal(1, registros);
            // Params comes back as an empty string whether DBNull or an array was passed in, as
            // the next call shows too.
            Assert.Equal("", parametros);
            parametros = new object[] { 5 };
            cliente.AS_GetRecords("dspNomina", -1, out registros, 0, "", ref parametros, ref owner);
            Assert.Equal("", parametros);
        }

        [Fact]
        public void ExecuteAndProviderQueries_RelayToTheServer()
        {
            Login();
            object parametros = "p", owner = "";
            cliente.AS_Execute("dspCargos", "DELETE FROM CARGOS", ref parametros, ref owner);
            Assert.Equal("dspCargos:DELETE FROM CARGOS:p", owner);
            int errores;
            cliente.AS_ApplyUpdates("dspCargos", new byte[] { 9 }, 0, out errores, ref owner);
            Assert.Contains("dspCargos", ((string)cliente.AS_GetProviderNames()).Split(','));
            owner = "";
            Assert.Equal(new byte[] { 9 }, cliente.AS_GetParams("dspCargos", ref owner));
            Assert.Equal("dspCargos", owner);
            // DBNull data reaches the stub as an empty array, so no bracketed items follow the
            // provider name.
            Assert.Equal("dspCargos[]", cliente.AS_DataRequest("dspCargos", DBNull.Value));
            Assert.Equal("dspCargos[1][a]", cliente.AS_DataRequest("dspCargos", new object[] { 1, "a" }));
            Assert.Equal("fila", cliente.AS_RowRequest("dspCargos", "fila", 3, ref owner));
            Assert.Equal(3, owner);
        }

        [Fact]
        public void GenericAndEjecutarSQL_RelayTheirArrays()
        {
            Login();
            object salida;
            // DBNull input arrives as a single item, so the count is 1 and the output reads back
            // as one empty string.
            Assert.Equal(1, cliente.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, (object[])salida);
            Assert.Equal(2, cliente.Generic(new object[] { "a", 1 }, out salida));
            Assert.Equal(new object[] { 1, "a" }, (object[])salida);
            string error;
            Assert.Equal(2, cliente.EjecutarSQL(new object[] { "select :p", "x" }, out salida, out error));
            Assert.Equal(new object[] { "SELECT :P", "X" }, (object[])salida);
            Assert.Equal("", error);
        }

        [Fact]
        public void DateCompanyAndProgramCalls_RelayToTheServer()
        {
            Login();
            // The stub returns its own DateTime.Now, so a window of one minute either side is
            // enough.
            Assert.InRange(cliente.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            cliente.AsignaEmpresa(new object[] { "07" });
            Assert.Equal(new object[] { "07" }, AppServerStub.Empresa);
            cliente.ActualizarSalidas("NOM001");
            Assert.Equal("NOM001", AppServerStub.Salidas);
            object rutas;
            cliente.BuscarPathProgramaArreglo(new object[] { "NOM001" }, "-e", "A", "admin", out rutas);
            // Path.Combine is used here so the expected value has the same separator the stub
            // produces.
            Assert.Equal(new object[] { Path.Combine("A", "admin", "NOM001.exe -e") }, (object[])rutas);
            Assert.Equal(3, cliente.GenerarRMT(new object[] { 1, 2, 3 }));
        }

        [Fact]
        public void Dispose_ClosesTheChannel()
        {
            Login();
            cliente.Dispose();
            Assert.Throws<COMException>(() => cliente.BuscarFechaServidor());
        }

        [Fact]
        public void ServerFault_CarriesTheFaultMessageOnly()
        {
            // Ordinary faults carry only the fault text, with no type-name prefix, unlike the
            // expiry messages.
            Assert.Equal("Sesión no iniciada", Assert.Throws<COMException>(() => cliente.BuscarFechaServidor()).Message);
            object owner = "";
            Assert.Equal("Sesión no iniciada", Assert.Throws<COMException>(() => cliente.AS_GetParams("dsp", ref owner)).Message);
        }

        [Fact]
        public void LostSession_ReadsLogInAgainAndRetry_UpdatesAreNotSentTwice()
        {
            Login();
            int errores, registros;
            object owner = "", parametros = DBNull.Value;
            cliente.AS_ApplyUpdates("dspTurnos", new byte[] { 4 }, 0, out errores, ref owner);
            PerderSesion();
            // The read succeeds after the first loss, so the component logged in again and retried
            // the call.
            Assert.Equal(new byte[] { 4 }, cliente.AS_GetRecords("dspTurnos", -1, out registros, 0, "", ref parametros, ref owner));
            PerderSesion();
            // After the second loss the update is not retried and reports expiry with no
            // separator. The read at 505 still returns 4, which proves that packet 5 was never
            // applied.
            Assert.Equal(typeof(TimeoutException).FullName + Expirada, Assert.Throws<COMException>(() => cliente.AS_ApplyUpdates("dspTurnos", new byte[] { 5 }, 0, out errores, ref owner)).Message);
            Conectar();
            Login();
            Assert.Equal(new byte[] { 4 }, cliente.AS_GetRecords("dspTurnos", -1, out registros, 0, "", ref parametros, ref owner));
            PerderSesion();
            object salida;
            string error;
            // EjecutarSQL and BuscarFechaServidor put two spaces between the type name and the
            // text, while AS_ApplyUpdates and AS_GetProviderNames put none.
            Assert.Equal(typeof(TimeoutException).FullName + "  " + Expirada, Assert.Throws<COMException>(() => cliente.EjecutarSQL(new object[] { "x" }, out salida, out error)).Message);
        }

        [Fact]
        public void LostSession_LookupsReportItExpiredAndLoginReturnsZero()
        {
            Login();
            PerderSesion();
            Assert.Equal(typeof(TimeoutException).FullName + "  " + Expirada, Assert.Throws<COMException>(() => cliente.BuscarFechaServidor()).Message);
            Conectar();
            Login();
            PerderSesion();
            Assert.Equal(typeof(TimeoutException).FullName + Expirada, Assert.Throws<COMException>(() => cliente.AS_GetProviderNames()).Message);
            Conectar();
            Login();
            PerderSesion();
            object salida;
            string error;
            // A login on the lost session still returns 0, but the output is the number 0 instead
            // of an array and the error is not empty.
            Assert.Equal(0, Login("secreto", out salida, out error));
            Assert.Equal(0, salida);
            Assert.NotEmpty(error);
        }

        [Fact]
        public void InputThatIsNotAnArray_FailsTheCast()
        {
            object salida;
            // Generic lets the InvalidCastException escape unwrapped, whereas
            // BuscarPathProgramaArreglo wraps it in a COMException whose message starts with the
            // type name and two spaces.
            Assert.Throws<InvalidCastException>(() => cliente.Generic("texto", out salida));
            Assert.StartsWith(typeof(InvalidCastException).FullName + "  ", Assert.Throws<COMException>(() => cliente.BuscarPathProgramaArreglo("texto", "", "", "", out salida)).Message);
        }
    }
}
