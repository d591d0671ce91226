using System;
using System.ServiceModel;
using KNmViajeBD;
using Xunit;

// Mono's configuration reading is not thread-safe when ServiceHosts are built at once in parallel.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace KNmViajeBD.Tests
{
    /// <summary>Hosts the stand-in server on a loopback port for each test.</summary>
    public abstract class ServidorPrueba : IDisposable
    {
        protected const int puerto = 18731;
        protected ServiceHost host;

        protected ServidorPrueba()
        {
            host = KNmViajeWCF.KNmViajeWCF.Iniciar(puerto);
        }

        protected KNmViaje Conectar()
        {
            KNmViaje viaje = new KNmViaje();
            viaje.Set_Appserver("localhost", puerto.ToString());
            return viaje;
        }

        protected KNmViaje Ingresado()
        {
            KNmViaje viaje = Conectar();
            object datos;
            string error;
            Ingresar(viaje, "ana", "secreto", out datos, out error);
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
