using Xunit;

namespace KNmViajeBD.Tests
{
    public class ConexionTests : ServidorPrueba
    {
        public ConexionTests() : base(18731) { }

        [Fact]
        public void ConectaEIngresa()
        {
            using (KNmViaje viaje = Conectar())
            {
                object datos;
                string error;
                Assert.Equal(0, Ingresar(viaje, "ana", "secreto", out datos, out error));
                Assert.Equal(new object[] { "ana" }, (object[])datos);

                Assert.Equal(1, Ingresar(viaje, "ana", "", out datos, out error));
                Assert.Equal("Usuario o contraseña vacíos, por favor ingrese nuevamente", error);
            }
        }
    }
}
