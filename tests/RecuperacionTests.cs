/*
 * Restarts the server in mid-session, which drops the session's state, including its logged-in
 * user, and checks how each call reacts. EjecutarSQL and AS_GetRecords are expected to reconnect
 * and repeat the login. Generic throws with the inactivity message. AS_Execute throws and leaves
 * later calls failing. A refused login that is repeated after a restart throws its own error.
 */
using System.Runtime.InteropServices;
using Xunit;

namespace KNmViajeBD.Tests
{
    public class RecuperacionTests : ServidorPrueba
    {
        private const string Inactividad = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Opens the new host on the same port and stores it in host, so ServidorPrueba.Dispose
        /// aborts the new host, not the closed one.
        /// </summary>
        private void Reiniciar()
        {
            host.Close();
            host = KNmViajeWCF.KNmViajeWCF.Iniciar(puerto);
        }

        [Fact]
        public void EjecutarSQLReconectaYRepiteElIngreso()
        {
            using (KNmViaje viaje = Ingresado())
            {
                Reiniciar();
                object datos;
                string error;
                Assert.Equal(0, viaje.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
                Assert.Equal(new object[] { "SELECT 1" }, (object[])datos);
            }
        }

        [Fact]
        public void AS_GetRecordsReconectaYRepiteElIngreso()
        {
            using (KNmViaje viaje = Ingresado())
            {
                Reiniciar();
                object prms = "v", owner = "o";
                int recs;
                // The server rejects AS_GetRecords until someone logs in, so getting "v" back
                // shows that the login was repeated on the new channel before the call was
                // retried.
                Assert.Equal("v", viaje.AS_GetRecords("PRV", 1, out recs, 0, "cmd", ref prms, ref owner));
            }
        }

        [Fact]
        public void GenericInformaLaInactividad()
        {
            using (KNmViaje viaje = Ingresado())
            {
                Reiniciar();
                object datos;
                COMException ex = Assert.Throws<COMException>(() => viaje.Generic(new object[] { "g" }, out datos));
                Assert.Contains(Inactividad, ex.Message);
            }
        }

        [Fact]
        public void AS_ExecuteNoReconecta()
        {
            using (KNmViaje viaje = Ingresado())
            {
                Reiniciar();
                object prms = "p", owner = "o";
                Assert.Throws<COMException>(() => viaje.AS_Execute("PRV", "cmd", ref prms, ref owner));
                // The failed AS_Execute leaves the object unusable even for a plain call.
                Assert.Throws<COMException>(() => viaje.BuscarFechaServidor());
            }
        }

        [Fact]
        public void IngresoRechazadoAlRepetirseLanzaSuError()
        {
            using (KNmViaje viaje = Conectar())
            {
                object datos;
                string error;
                // The refused login's arguments are what gets replayed after the restart, so the
                // retry fails with that login's message as a COMException.
                Ingresar(viaje, "ana", "", out datos, out error);
                Reiniciar();
                COMException ex = Assert.Throws<COMException>(() => viaje.EjecutarSQL(new object[] { "SELECT 1" }, out datos, out error));
                Assert.Equal("Usuario o contraseña vacíos, por favor ingrese nuevamente", ex.Message);
            }
        }
    }
}
