using System;
using System.ServiceModel;
using KNmViajeBD;

namespace KNmViajeBD.Tests
{
    /// <summary>Hosts the stand-in server on its own loopback port for each test of a class.</summary>
    public abstract class ServidorPrueba : IDisposable
    {
        protected readonly int puerto;
        protected ServiceHost host;

        protected ServidorPrueba(int puerto)
        {
            this.puerto = puerto;
            host = KNmViajeWCF.KNmViajeWCF.Iniciar(puerto);
        }

        protected KNmViaje Conectar()
        {
            KNmViaje viaje = new KNmViaje();
            viaje.Set_Appserver("localhost", puerto.ToString());
            return viaje;
        }

        protected int Ingresar(KNmViaje viaje, string usuario, string clave, out object datos, out string error)
        {
            return viaje.ProgramLogin(new object[] { usuario, clave }, out datos, out error);
        }

        public void Dispose()
        {
            host.Abort();
        }
    }
}
