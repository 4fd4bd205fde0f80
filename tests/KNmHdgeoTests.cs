using System;
using System.Runtime.InteropServices;
using Xunit;

namespace KNmHdgeoBD.Tests {
    /// <summary>
    /// One server process serves every test in this class, so the tests share its database and
    /// logins.
    /// </summary>
    public class KNmHdgeoTests : IClassFixture<ServidorFixture> {
        readonly ServidorFixture servidor;

        public KNmHdgeoTests(ServidorFixture servidor) {
            this.servidor = servidor;
        }

        KNmHdgeo Gateway() {
            KNmHdgeo g = new KNmHdgeo();
            g.Set_Appserver("localhost", servidor.Puerto.ToString());
            return g;
        }

        KNmHdgeo Ingresar() {
            KNmHdgeo g = Gateway();
            object salida;
            string error;
            Assert.Equal(0, g.ProgramLogin(new object[] { "ana", "secreto" }, out salida, out error));
            return g;
        }

        static object[] Sql(KNmHdgeo g, params object[] datos) {
            object salida;
            string error;
            Assert.Equal(0, g.EjecutarSQL(datos, out salida, out error));
            return (object[])salida;
        }

        [Fact]
        public void ProgramLogin_DaElUsuarioOElError() {
            using KNmHdgeo g = Gateway();
            object salida;
            string error;
            Assert.Equal(0, g.ProgramLogin(new object[] { "ana", "secreto" }, out salida, out error));
            Assert.Equal(new object[] { "ana" }, salida);
            Assert.Equal(1, g.ProgramLogin(new object[] { "ana", "mala" }, out salida, out error));
            Assert.Contains("clave incorrectos", error);
        }

        [Fact]
        public void ErrorDelServidor_LlegaComoCOMException() {
            using KNmHdgeo g = Gateway();
            // Without a login the server faults, and the gateway surfaces that as a COMException
            // carrying the server's message.
            COMException err = Assert.Throws<COMException>(() => g.BuscarFechaServidor());
            Assert.Contains("ProgramLogin", err.Message);
        }

        [Fact]
        public void EjecutarSQL_EscribeYLeeFilas() {
            using KNmHdgeo g = Ingresar();
            // Each test uses its own table name, since the shared database keeps tables made by
            // other tests.
            Sql(g, "CREATE TABLE sql_t(id, nombre)");
            Sql(g, "INSERT INTO sql_t VALUES (?, ?)", 1, "uno");
            // SQLite gives integers back as long, hence 1L.
            Assert.Equal(new object[] { new object[] { 1L, "uno" } }, Sql(g, "SELECT * FROM sql_t"));
            object salida;
            string error;
            Assert.Equal(1, g.EjecutarSQL(new object[] { "SELEC x" }, out salida, out error));
            Assert.Contains("syntax error", error);
            Assert.Null(salida);
        }

        [Fact]
        public void Midas_Lecturas() {
            using KNmHdgeo g = Ingresar();
            Sql(g, "CREATE TABLE lectura(id PRIMARY KEY, nombre)");
            Sql(g, "INSERT INTO lectura VALUES (1, 'a'), (2, 'b'), (3, NULL)");
            Assert.Contains("lectura", (object[])g.AS_GetProviderNames());
            object dueno = "dueño";
            Assert.Equal(new object[] { "id", "nombre" }, g.AS_GetParams("lectura", ref dueno));

            int recs;
            object param = DBNull.Value;
            // Count 2 stops after two of the three rows; -1 below means no limit.
            Assert.Equal(2, ((object[])g.AS_GetRecords("lectura", 2, out recs, 0, null, ref param, ref dueno)).Length);
            Assert.Equal(2, recs);
            // DBNull.Value sent as Params comes back as an empty string, while OwnerData returns
            // unchanged.
            Assert.Equal("", param);
            Assert.Equal("dueño", dueno);
            param = 2;
            Assert.Equal(new object[] { new object[] { "b" } }, g.AS_GetRecords("lectura", -1, out recs, 0, "SELECT nombre FROM lectura WHERE id = ?", ref param, ref dueno));
            param = DBNull.Value;
            // A DBNull parameter also reaches the query as an empty string.
            Assert.Equal(new object[] { new object[] { "" } }, g.AS_GetRecords("lectura", -1, out recs, 0, "SELECT ?", ref param, ref dueno));

            // Row is matched against the first column, id, and the NULL name comes back as null.
            Assert.Equal(new object[] { 3L, null }, g.AS_RowRequest("lectura", 3, 0, ref dueno));
            Assert.Equal(new object[] { "" }, g.AS_DataRequest("lectura", DBNull.Value));
        }

        [Fact]
        public void Midas_Escrituras() {
            using KNmHdgeo g = Ingresar();
            Sql(g, "CREATE TABLE escritura(id PRIMARY KEY, nombre NOT NULL)");
            object dueno = null;
            int errores;
            object delta = new object[] { new object[] { 1, "a" }, new object[] { 2, "b" } };
            // With no errors the result is DBNull.Value, not null.
            Assert.Equal(DBNull.Value, g.AS_ApplyUpdates("escritura", delta, -1, out errores, ref dueno));
            Assert.Equal(0, errores);
            delta = new object[] { new object[] { 3, null }, new object[] { 4, "d" } };
            // Row 3 breaks NOT NULL; with MaxErrors -1 the loop goes on, so row 4 is still
            // written.
            Assert.Single((object[])g.AS_ApplyUpdates("escritura", delta, -1, out errores, ref dueno));
            Assert.Equal(1, errores);

            object param = new object[] { "z", 1 };
            // The values bind to the ? marks in order: nombre = "z", id = 1.
            g.AS_Execute("escritura", "UPDATE escritura SET nombre = ? WHERE id = ?", ref param, ref dueno);
            int recs;
            param = DBNull.Value;
            Assert.Equal(new object[] { new object[] { 1L, "z" }, new object[] { 2L, "b" }, new object[] { 4L, "d" } },
                g.AS_GetRecords("escritura", -1, out recs, 0, "", ref param, ref dueno));
        }

        [Fact]
        public void EmpresaSalidasYRMT_GuardanUsuarioYEmpresa() {
            using KNmHdgeo g = Ingresar();
            g.AsignaEmpresa(new object[] { "E01" });
            g.ActualizarSalidas("PROG_SAL");
            int id = g.GenerarRMT(new object[] { "x", 7 });
            Assert.Equal(new object[] { new object[] { "ana", "E01" } }, Sql(g, "SELECT usuario, empresa FROM salidas WHERE programa = 'PROG_SAL'"));
            Assert.Equal(new object[] { new object[] { "ana", "E01", "x|7" } }, Sql(g, "SELECT usuario, empresa, datos FROM rmt WHERE id = ?", id));
        }

        [Fact]
        public void BuscarPathProgramaArreglo_DaLaRutaConLosParametros() {
            using KNmHdgeo g = Ingresar();
            Sql(g, "INSERT OR REPLACE INTO programas VALUES ('P_RUTA', '/kactus/p')");
            object salida;
            g.BuscarPathProgramaArreglo(new object[] { "P_RUTA", "NINGUNO" }, "-e E01", "A", "ana", out salida);
            Assert.Equal(new object[] { "/kactus/p -e E01", "" }, salida);
        }

        [Fact]
        public void Generic_YFechaDelServidor() {
            using KNmHdgeo g = Ingresar();
            object salida;
            Assert.Equal(2, g.Generic(new object[] { "a", 1 }, out salida));
            Assert.Equal(new object[] { "a", 1 }, salida);
            // A DBNull pDataIN arrives as a one-element array holding an empty string, so the
            // count is 1.
            Assert.Equal(1, g.Generic(DBNull.Value, out salida));
            Assert.Equal(new object[] { "" }, salida);
            Assert.True(Math.Abs((g.BuscarFechaServidor() - DateTime.Now).TotalMinutes) < 1);
        }

        [Fact]
        public void SesionPerdida_IngresaDeNuevoOFalla() {
            using KNmHdgeo g = Ingresar();
            int recs;
            object param = DBNull.Value, dueno = null, salida;
            try {
                servidor.Detener();
                servidor.Iniciar("ana=secreto");
                // The call still succeeds after the restart, so the gateway has logged the new
                // session in again.
                Assert.Equal(new object[] { new object[] { 1L } }, g.AS_GetRecords("x", -1, out recs, 0, "SELECT 1", ref param, ref dueno));

                servidor.Detener();
                servidor.Iniciar("ana=secreto");
                // A second restart right after fails instead, with an inactivity-time message.
                Assert.Contains("tiempo de inactividad", Assert.Throws<COMException>(() => g.Generic(DBNull.Value, out salida)).Message);

                servidor.Detener();
                servidor.Iniciar("otro=clave");
                COMException err = Assert.Throws<COMException>(() => g.AS_GetRecords("x", -1, out recs, 0, "SELECT 1", ref param, ref dueno));
                // With ana no longer a user, logging in again fails and that error is what gets
                // thrown.
                Assert.Contains("clave incorrectos", err.Message);

                servidor.Detener();
                Assert.Throws<COMException>(() => g.AS_GetRecords("x", -1, out recs, 0, "SELECT 1", ref param, ref dueno));
            } finally {
                // Restores the server and login that the other tests in this class expect.
                servidor.Detener();
                servidor.Iniciar("ana=secreto");
            }
        }

        [Fact]
        public void Dispose_CierraElCanal() {
            KNmHdgeo g = Ingresar();
            g.Dispose();
            object salida;
            // After Dispose the channel is closed, so calls throw.
            Assert.Throws<COMException>(() => g.Generic(DBNull.Value, out salida));
        }
    }
}
