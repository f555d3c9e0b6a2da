// Does the desktop host's part: creates the component, logs in and calls it.
// mono KNmLiespExample.exe [host] [port] [user]
using System;
using KNmLiespBD;

namespace KNmLiespExample
{
    class Program
    {
        static void Main(string[] args)
        {
            var liesp = new KNmLiesp();
            liesp.Set_Appserver(args.Length > 0 ? args[0] : "127.0.0.1", args.Length > 1 ? args[1] : "8809");
            object dataOut;
            string error;
            // Other calls need this login first; an empty user gives 1 and the error text.
            int result = liesp.ProgramLogin(new object[] { args.Length > 2 ? args[2] : "ana" }, out dataOut, out error);
            Console.WriteLine("ProgramLogin: " + result + " " + error);
            if (result == 0)
            {
                int errorCount, recsOut;
                object ownerData = null, param = DBNull.Value;
                // The stub service keeps rows while it runs, so each run adds another copy of this
                // row.
                liesp.AS_ApplyUpdates("CLIENTES", "1;Ana Pérez", 0, out errorCount, ref ownerData);
                Console.WriteLine("AS_ApplyUpdates: " + errorCount + " errores");
                // DBNull and a count of -1 ask for every row of CLIENTES.
                Console.WriteLine("AS_GetRecords: " + liesp.AS_GetRecords("CLIENTES", -1, out recsOut, 0, null, ref param, ref ownerData));
                Console.WriteLine("BuscarFechaServidor: " + liesp.BuscarFechaServidor());
            }
            liesp.Dispose();
        }
    }
}
