/*
 * Connects to the application server at HOST and PORT, logs in with USER and PASSWORD, and prints
 * the login's output data, the server clock and the result of running SQL. A login result of 1
 * means refused: the error text is printed and the program stops.
 */
using System;
using KNmViajeBD;

// Does a COM caller's part: example HOST PORT USER PASSWORD SQL
class Program
{
    static void Main(string[] args)
    {
        using (KNmViaje viaje = new KNmViaje())
        {
            // Set_Appserver runs before any other call, as the tests' helper Conectar also does.
            viaje.Set_Appserver(args[0], args[1]);

            object datos;
            string error;
            int login = viaje.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
            if (login == 1)
            {
                Console.WriteLine("ProgramLogin: 1, " + error);
                return;
            }
            Console.WriteLine("ProgramLogin: " + login + ", " + string.Join(", ", (object[])datos));
            Console.WriteLine("BuscarFechaServidor: " + viaje.BuscarFechaServidor());

            // The SQL text goes in as the only element of the input array.
            int sql = viaje.EjecutarSQL(new object[] { args[4] }, out datos, out error);
            Console.WriteLine("EjecutarSQL: " + sql + ", " + string.Join(", ", (object[])datos) + " " + error);
        }
    }
}
