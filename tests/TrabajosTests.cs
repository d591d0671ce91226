/*
 * Logs in and calls each operation against a server that echoes, counts or joins what it receives.
 * The checks cover the conversions KNmViaje makes between loose object arguments and the service
 * contract: DBNull in and out, a scalar wrapped as an array, and how ref arguments come back.
 */
using System;
using Xunit;

namespace KNmViajeBD.Tests
{
    public class TrabajosTests : ServidorPrueba
    {
        [Fact]
        public void GenericEnviaLosDatosYDBNullComoVacio()
        {
            using (KNmViaje viaje = Ingresado())
            {
                object datos;
                Assert.Equal(2, viaje.Generic(new object[] { "G", 7 }, out datos));
                Assert.Equal(new object[] { "G", 7 }, (object[])datos);

                // DBNull.Value goes out as an array holding one empty string, so the server echoes
                // { "" } and returns the count 1.
                Assert.Equal(1, viaje.Generic(DBNull.Value, out datos));
                Assert.Equal(new object[] { "" }, (object[])datos);
            }
        }

        [Fact]
        public void BuscarFechaServidorDaElRelojDelServidor()
        {
            using (KNmViaje viaje = Ingresado())
            {
                // The server's clock is compared with the local one, give or take a minute; both
                // run on this machine.
                Assert.InRange(viaje.BuscarFechaServidor(), DateTime.Now.AddMinutes(-1), DateTime.Now.AddMinutes(1));
            }
        }

        [Fact]
        public void ActualizarSalidasYAsignaEmpresaLlegan()
        {
            using (KNmViaje viaje = Ingresado())
            {
                // Neither call returns anything, so the test only checks that a logged-in session
                // accepts them without a fault.
                viaje.ActualizarSalidas("PRG01");
                viaje.AsignaEmpresa(new object[] { "EMP9" });
            }
        }

        [Fact]
        public void BuscarPathProgramaArregloDevuelveLoEnviado()
        {
            using (KNmViaje viaje = Ingresado())
            {
                object datos;
                viaje.BuscarPathProgramaArreglo(new object[] { "P1", "P2" }, "prm", "A", "U5", out datos);
                // The server appends the three strings after the two program entries, giving five
                // elements in order.
                Assert.Equal(new object[] { "P1", "P2", "prm", "A", "U5" }, (object[])datos);
            }
        }

        [Fact]
        public void GenerarRMTEnviaLosDatos()
        {
            using (KNmViaje viaje = Ingresado())
            {
                // The server returns the element count of the input, here 3.
                Assert.Equal(3, viaje.GenerarRMT(new object[] { "r", "m", "t" }));
            }
        }

        [Fact]
        public void EjecutarSQLDevuelveLoEnviado()
        {
            using (KNmViaje viaje = Ingresado())
            {
                object datos;
                string error;
                Assert.Equal(0, viaje.EjecutarSQL(new object[] { "SELECT 2" }, out datos, out error));
                Assert.Equal(new object[] { "SELECT 2" }, (object[])datos);
                Assert.Equal("", error);
            }
        }

        [Fact]
        public void AS_GetRecordsEnviaParamsComoArregloYLoVacia()
        {
            using (KNmViaje viaje = Ingresado())
            {
                object owner = "dueño";
                int recs;
                object prms = new object[] { "a", "b" };
                // The server joins Params with "|" and sets RecsOut to its length, 2. Afterwards
                // prms reads "" while owner comes back unchanged.
                Assert.Equal("a|b", viaje.AS_GetRecords("PRV", 10, out recs, 0, "cmd", ref prms, ref owner));
                Assert.Equal(2, recs);
                Assert.Equal("", prms);
                Assert.Equal("dueño", owner);

                prms = 5;
                // A scalar 5 is sent as a one-element array, giving "5" and a count of 1. A null
                // CommandText is accepted.
                Assert.Equal("5", viaje.AS_GetRecords("PRV", 10, out recs, 0, null, ref prms, ref owner));
                Assert.Equal(1, recs);

                prms = DBNull.Value;
                // DBNull is sent as { "" }, so the joined result is "" with a count of 1.
                Assert.Equal("", viaje.AS_GetRecords("PRV", 10, out recs, 0, "cmd", ref prms, ref owner));
                Assert.Equal(1, recs);
                Assert.Equal("", prms);
            }
        }

        [Fact]
        public void AS_ApplyUpdatesDaDBNullPorNull()
        {
            using (KNmViaje viaje = Ingresado())
            {
                object owner = "dueño";
                int errores;
                // The server returns null, and the caller sees DBNull.Value instead.
                Assert.Equal(DBNull.Value, viaje.AS_ApplyUpdates("PRV", "delta", 5, out errores, ref owner));
                Assert.Equal(0, errores);
                Assert.Equal("dueño", owner);
            }
        }

        [Fact]
        public void AS_DataRequestEnviaDBNullComoVacioYExigeArreglo()
        {
            using (KNmViaje viaje = Ingresado())
            {
                // The server answers "length:joined data". DBNull becomes { "" }, which gives
                // "1:". A plain string is not wrapped the way a scalar is in AS_GetRecords, and
                // the call throws InvalidCastException.
                Assert.Equal("1:", viaje.AS_DataRequest("PRV", DBNull.Value));
                Assert.Equal("2:x|y", viaje.AS_DataRequest("PRV", new object[] { "x", "y" }));
                Assert.Throws<InvalidCastException>(() => viaje.AS_DataRequest("PRV", "x"));
            }
        }

        [Fact]
        public void AS_GetParamsYAS_GetProviderNames()
        {
            using (KNmViaje viaje = Ingresado())
            {
                object owner = 4;
                Assert.Equal("PRV1", viaje.AS_GetParams("PRV1", ref owner));
                Assert.Equal(4, owner);
                // The server lists each provider name this session has used, and so far that is
                // only PRV1.
                Assert.Equal("PRV1", viaje.AS_GetProviderNames());
            }
        }

        [Fact]
        public void AS_RowRequestDevuelveLaFila()
        {
            using (KNmViaje viaje = Ingresado())
            {
                object owner = "dueño";
                Assert.Equal("fila", viaje.AS_RowRequest("PRV", "fila", 2, ref owner));
                Assert.Equal("dueño", owner);
            }
        }

        [Fact]
        public void AS_ExecuteLlegaAlProveedor()
        {
            using (KNmViaje viaje = Ingresado())
            {
                object prms = "p", owner = "dueño";
                viaje.AS_Execute("PRVX", "cmd", ref prms, ref owner);
                // Unlike AS_GetRecords, prms keeps the value it was sent with.
                Assert.Equal("p", prms);
                // AS_Execute on its own registers PRVX as the session's only provider.
                Assert.Equal("PRVX", viaje.AS_GetProviderNames());
            }
        }
    }
}
