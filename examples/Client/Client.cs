// Does a COM client's part: connects KNmAcinr to an application server, logs in, asks for the
// server's date and runs one SQL text.
// Usage: Client host:port service user password "SQL text"
using KNmAcinrBD;
using System;

class Client
{
    static int Main(string[] args)
    {
        using (var server = new KNmAcinr())
        {
            object dataOut;
            string error;
            server.Set_Appserver(args[0], args[1]);
            if (server.ProgramLogin(new object[] { args[2], args[3] }, out dataOut, out error) == 1)
            {
                Console.WriteLine(error);
                return 1;
            }
            Console.WriteLine("BuscarFechaServidor: " + server.BuscarFechaServidor());
            int ans = server.EjecutarSQL(new object[] { args[4] }, out dataOut, out error);
            Console.WriteLine("EjecutarSQL: " + ans + " [" + string.Join(", ", (object[])dataOut) + "]");
        }
        return 0;
    }
}
