// Does what the Delphi COM client does: dotnet run --project example -- HOST PORT USER PASSWORD [SQL]
using System;
using KNmHdgeoBD;

namespace Ejemplo {
    class Program {
        static void Main(string[] args) {
            // Fewer than four arguments make the args indexing throw, so no call is made without
            // them.
            using (KNmHdgeo gateway = new KNmHdgeo()) {
                gateway.Set_Appserver(args[0], args[1]);
                object datos;
                string error;
                int resultado = gateway.ProgramLogin(new object[] { args[2], args[3] }, out datos, out error);
                Console.WriteLine("ProgramLogin: " + resultado);
                // Only a result of 1 stops the run; any other code counts as logged in.
                if (resultado == 1) {
                    Console.WriteLine(error);
                    return;
                }
                Console.WriteLine("BuscarFechaServidor: " + gateway.BuscarFechaServidor());
                if (args.Length > 4) {
                    if (gateway.EjecutarSQL(new object[] { args[4] }, out datos, out error) == 1)
                        Console.WriteLine(error);
                    else
                        foreach (object[] fila in (object[])datos)
                            Console.WriteLine(string.Join(" | ", fila));
                }
                Console.WriteLine("AS_GetProviderNames: " + string.Join(", ", (object[])gateway.AS_GetProviderNames()));
            }
        }
    }
}
