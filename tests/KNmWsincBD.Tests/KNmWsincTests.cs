/*
 * Runs KNmWsinc against a server host on a fixed local port and checks each call's answer. The
 * server logs every call and answers from that call's own input, so each expected value can be
 * traced from what the test sends. Calls marked as needing a session fail until ProgramLogin
 * succeeds on that server session. Most tests connect through Conectar first; the others log in or
 * stay logged out on purpose.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmWsincBD;
using Midas;
using Xunit;

namespace KNmWsincBD.Tests
{
    public class KNmWsincTests : IDisposable
    {
        private const string Direccion = "127.0.0.1:18731";
        /// <summary>
        /// xUnit builds a new instance for each test, so every test opens its own host here and
        /// Dispose closes it; the port is fixed, so the hosts must not overlap. Abrir stores the
        /// provider names in a static field, so the host opened last decides what
        /// AS_GetProviderNames returns.
        /// </summary>
        private ServiceHost host = KNmWsincServer.KNmWsincServer.Abrir(Direccion, new[] { "dmEmpleados", "dmNomina" });

        public void Dispose()
        {
            // Closes whichever host the field holds at this point, including the replacement
            // opened in ConexionCaidaIniciaSesionDeNuevo.
            host.Close();
        }

        private static KNmWsinc Conectar(string usuario)
        {
            KNmWsinc kNmWsinc = new KNmWsinc();
            kNmWsinc.Set_Appserver(Direccion, "KNmWsincWCF");
            object dataOut;
            string error;
            // The login result is ignored, so Conectar("") returns an object whose login failed
            // with "Usuario requerido".
            kNmWsinc.ProgramLogin(new object[] { usuario, "clave" }, out dataOut, out error);
            return kNmWsinc;
        }

        [Fact]
        public void ProgramLoginDevuelveElUsuarioOElError()
        {
            KNmWsinc kNmWsinc = new KNmWsinc();
            kNmWsinc.Set_Appserver(Direccion, "KNmWsincWCF");
            object dataOut;
            string error;

            Assert.Equal(0, kNmWsinc.ProgramLogin(new object[] { "usuario", "clave" }, out dataOut, out error));
            Assert.Equal(new object[] { "usuario" }, dataOut);

            // An empty user name is rejected with code 1 before any session starts.
            Assert.Equal(1, kNmWsinc.ProgramLogin(new object[] { "", "clave" }, out dataOut, out error));
            Assert.Equal("Usuario requerido", error);
        }

        [Fact]
        public void GenericDevuelveLosDatos()
        {
            KNmWsinc kNmWsinc = Conectar("usuario");
            object dataOut;

            // The server's Generic returns its input unchanged, along with the input's length.
            Assert.Equal(2, kNmWsinc.Generic(new object[] { "a", 5 }, out dataOut));
            Assert.Equal(new object[] { "a", 5 }, dataOut);

            Assert.Equal(1, kNmWsinc.Generic(DBNull.Value, out dataOut));
            // Since the server echoes its input, these asserts require DBNull.Value to travel as a
            // one-element array holding "".
            Assert.Equal(new object[] { "" }, dataOut);
        }

        [Fact]
        public void LecturaPorIAppServer()
        {
            IAppServer appServer = Conectar("usuario");
            object ownerData = null;

            object parametros = DBNull.Value;
            int recsOut;
            // The server answers ProviderName:CommandText:joined Params. Here the null command
            // text adds nothing and the DBNull parameters join to nothing, giving "dmEmpleados::".
            // The ref argument is expected to come back as "".
            Assert.Equal("dmEmpleados::", appServer.AS_GetRecords("dmEmpleados", 20, out recsOut, 0, null, ref parametros, ref ownerData));
            Assert.Equal(20, recsOut);
            Assert.Equal("", parametros);

            parametros = new object[] { 1, "b" };
            // Parameters {1, "b"} join with commas, so the answer is "dmNomina:select:1,b".
            Assert.Equal("dmNomina:select:1,b", appServer.AS_GetRecords("dmNomina", -1, out recsOut, 0, "select", ref parametros, ref ownerData));

            // The two names given to Abrir, joined with ';'.
            Assert.Equal("dmEmpleados;dmNomina", appServer.AS_GetProviderNames());
            Assert.Equal("dmNomina", appServer.AS_GetParams("dmNomina", ref ownerData));
            Assert.Equal("fila", appServer.AS_RowRequest("dmNomina", "fila", 1, ref ownerData));
            // AS_DataRequest returns Data[0], so "" here again requires DBNull.Value to arrive as
            // {""}.
            Assert.Equal("", appServer.AS_DataRequest("dmNomina", DBNull.Value));
        }

        [Fact]
        public void EscrituraPorIAppServer()
        {
            IAppServer appServer = Conectar("usuario");
            object ownerData = null;
            int errores;

            // AS_ApplyUpdates returns Delta unchanged and always reports zero errors.
            Assert.Equal(new byte[] { 1, 2, 3 }, appServer.AS_ApplyUpdates("dmNomina", new byte[] { 1, 2, 3 }, 0, out errores, ref ownerData));
            Assert.Equal(0, errores);
            // A null delta is expected to come back as DBNull.Value.
            Assert.Equal(DBNull.Value, appServer.AS_ApplyUpdates("dmNomina", null, 0, out errores, ref ownerData));

            object parametros = "p";
            // AS_Execute returns nothing, so the test passes as long as no exception is thrown.
            appServer.AS_Execute("dmNomina", "delete", ref parametros, ref ownerData);
        }

        [Fact]
        public void LlamadasPropiasDelServidor()
        {
            KNmWsinc kNmWsinc = Conectar("usuario");
            object[] datos = { "x", 3 };
            object dataOut;
            string error;

            Assert.Equal(0, kNmWsinc.EjecutarSQL(datos, out dataOut, out error));
            Assert.Equal(datos, dataOut);
            Assert.Equal(0, kNmWsinc.Procesar(datos, out dataOut, out error));
            Assert.Equal(datos, dataOut);
            Assert.Equal(0, kNmWsinc.ProcesarCXP(datos, out dataOut, out error));
            Assert.Equal(datos, dataOut);
            Assert.Equal(0, kNmWsinc.ProcesarPresup(datos, out dataOut, out error));
            Assert.Equal(datos, dataOut);
            // GenerarRMT returns the input's length, which is 2 for datos.
            Assert.Equal(2, kNmWsinc.GenerarRMT(datos));
            kNmWsinc.BuscarPathProgramaArreglo(datos, "p", "t", "u", out dataOut);
            Assert.Equal(datos, dataOut);
            kNmWsinc.AsignaEmpresa(datos);
            kNmWsinc.ActualizarSalidas("NM001");
            // The server returns its own DateTime.Now, so a one-minute window either side is
            // allowed.
            Assert.InRange(kNmWsinc.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
        }

        [Fact]
        public void ElErrorDelServidorLlegaComoCOMException()
        {
            KNmWsinc kNmWsinc = new KNmWsinc();
            kNmWsinc.Set_Appserver(Direccion, "KNmWsincWCF");
            object dataOut;

            // Without a login, the server throws a FaultException "Sesion no iniciada". The test
            // expects KNmWsinc to rethrow it as a COMException with the same message.
            Assert.Equal("Sesion no iniciada", Assert.Throws<COMException>(() => kNmWsinc.Generic(DBNull.Value, out dataOut)).Message);
        }

        [Fact]
        public void ConexionCaidaIniciaSesionDeNuevo()
        {
            KNmWsinc kNmWsinc = Conectar("usuario");
            KNmWsinc sinUsuario = Conectar("");
            // The new host starts fresh sessions with no login, and it lists one provider, so
            // later calls succeed only if KNmWsinc logs in again with the user it used before.
            host.Close();
            host = KNmWsincServer.KNmWsincServer.Abrir(Direccion, new[] { "dmEmpleados" });
            object dataOut;
            string error;

            Assert.Equal(0, kNmWsinc.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error));
            object parametros = DBNull.Value;
            object ownerData = null;
            int recsOut;
            Assert.Equal("dmEmpleados:select:", ((IAppServer)kNmWsinc).AS_GetRecords("dmEmpleados", 1, out recsOut, 0, "select", ref parametros, ref ownerData));

            // The object whose first login failed is expected to surface the error from its
            // repeated login, "Usuario requerido", as a COMException.
            Assert.Equal("Usuario requerido", Assert.Throws<COMException>(() => sinUsuario.EjecutarSQL(new object[] { "select 1" }, out dataOut, out error)).Message);
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            KNmWsinc kNmWsinc = Conectar("usuario");
            kNmWsinc.Dispose();
            object dataOut;

            // After Dispose, any call is expected to fail with a COMException.
            Assert.Throws<COMException>(() => kNmWsinc.Generic(DBNull.Value, out dataOut));
        }
    }
}
