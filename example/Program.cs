/*
 * Connects to the server named on the command line (address, then service name), logs in with the
 * user and password that follow, and prints each answer. Only after a successful login does it
 * read the server date and provider names, fetch records from the first provider through
 * IAppServer, and run one update with EjecutarSQL.
 */
using System;
using System.Linq;
using KNmWsincBD;
using Midas;

namespace Example
{
    // Plays the part of the Delphi client, which creates KNmWsincBD.KNmWsinc through COM.
    public static class Program
    {
        /// <summary>
        /// Prints an object[] as its items in braces, so {"usuario"} becomes "{usuario}"; any other
        /// value goes through Convert.ToString, which gives "" for null.
        /// </summary>
        private static string Texto(object valor)
        {
            object[] lista = valor as object[];
            return lista != null ? "{" + string.Join(", ", lista) + "}" : Convert.ToString(valor);
        }

        public static void Main(string[] args)
        {
            KNmWsinc kNmWsinc = new KNmWsinc();
            kNmWsinc.Set_Appserver(args[0], args[1]);

            object dataOut;
            string error;
            // Exit code 0 means the login succeeded and dataOut holds the answer; any other code
            // means error holds the message.
            int codigo = kNmWsinc.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + codigo + " " + (codigo == 0 ? Texto(dataOut) : error));

            if (codigo == 0)
            {
                IAppServer appServer = kNmWsinc;
                Console.WriteLine("BuscarFechaServidor: " + kNmWsinc.BuscarFechaServidor());
                string proveedores = Convert.ToString(appServer.AS_GetProviderNames());
                Console.WriteLine("AS_GetProviderNames: " + proveedores);

                object parametros = DBNull.Value;
                object ownerData = null;
                int recsOut;
                // Split always yields at least one element, so First never throws; an empty
                // provider list gives the name "".
                string proveedor = proveedores.Split(';').First();
                Console.WriteLine("AS_GetRecords: " + Texto(appServer.AS_GetRecords(proveedor, -1, out recsOut, 0, "select * from empleados", ref parametros, ref ownerData)));

                codigo = kNmWsinc.EjecutarSQL(new object[] { "update empleados set activo = 1" }, out dataOut, out error);
                // Data and error are printed together whatever the code returned.
                Console.WriteLine("EjecutarSQL: " + codigo + " " + Texto(dataOut) + " " + error);
            }

            kNmWsinc.Dispose();
        }
    }
}
