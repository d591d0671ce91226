/*
 * Checks a good and a refused login, how a server fault reaches the caller, and that Dispose ends
 * the session. Each test runs against a fresh server that ServidorPrueba opens on its shared port.
 */
using System.Runtime.InteropServices;
using Xunit;

namespace KNmViajeBD.Tests
{
    public class ConexionTests : ServidorPrueba
    {
        [Fact]
        public void ConectaEIngresa()
        {
            using (KNmViaje viaje = Conectar())
            {
                object datos;
                string error;
                Assert.Equal(0, Ingresar(viaje, "ana", "secreto", out datos, out error));
                Assert.Equal(new object[] { "ana" }, (object[])datos);

                // An empty password gives 1 and the server's reason in error, not an exception.
                Assert.Equal(1, Ingresar(viaje, "ana", "", out datos, out error));
                Assert.Equal("Usuario o contraseña vacíos, por favor ingrese nuevamente", error);
            }
        }

        [Fact]
        public void FallaDelServidorLlegaComoCOMException()
        {
            using (KNmViaje viaje = Conectar())
            {
                // No login was made, so the server faults, and KNmViaje must hand on that fault as
                // a COMException with the same message.
                COMException ex = Assert.Throws<COMException>(() => viaje.ActualizarSalidas("PRG01"));
                Assert.Equal("La sesión no ha iniciado, por favor ingrese con ProgramLogin", ex.Message);
            }
        }

        [Fact]
        public void DisposeCierraElCanal()
        {
            KNmViaje viaje = Ingresado();
            viaje.Dispose();
            // After Dispose even a call from a logged-in session throws.
            Assert.Throws<COMException>(() => viaje.BuscarFechaServidor());
        }
    }
}
