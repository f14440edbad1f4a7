/*
 * Acts as a desktop client that drives the component through COM late binding. It creates the
 * component by ProgId and points it at the server and port from the command line, then logs in
 * with the user and password arguments. Only when the login result is 0 does it choose a company,
 * read the server date, send one update and read it back. It disposes the component on every path.
 */
using System;
using KEd3crolBD;
using Microsoft.VisualBasic;

namespace Example
{
    /// <summary>
    /// Plays the desktop client's part: Example.exe SERVER PORT USER PASSWORD.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Creates the component by its ProgId, logs in and makes a few calls.
        /// </summary>
        public static void Main(string[] args)
        {
            object componente = Interaction.CreateObject("KEd3crolBD.KEd3crol", "");
            IKEd3crol cliente = (IKEd3crol)componente;
            cliente.Set_Appserver(args[0], args[1]);

            object salida;
            string error;
            int login = cliente.ProgramLogin(new object[] { args[2], args[3] }, out salida, out error);
            Console.WriteLine("ProgramLogin: " + login + " " + error);
            if (login == 0)
            {
                cliente.AsignaEmpresa(new object[] { "01" });
                Console.WriteLine("AsignaEmpresa: 01");
                Console.WriteLine("BuscarFechaServidor: " + cliente.BuscarFechaServidor());

                // The same COM object is cast to the MIDAS data interface, so these data calls go
                // through the session that was logged in above.
                Midas.IAppServer datos = (Midas.IAppServer)componente;
                int errores, registros;
                object ownerData = "", parametros = DBNull.Value;
                object aplicado = datos.AS_ApplyUpdates("dspEmpleados", new byte[] { 1, 2, 3 }, 0, out errores, ref ownerData);
                // GetType can be called on the result because the component hands back
                // DBNull.Value when the server returns null, as the tests assert.
                Console.WriteLine("AS_ApplyUpdates: " + aplicado.GetType().Name + ", errores " + errores);
                byte[] paquete = (byte[])datos.AS_GetRecords("dspEmpleados", -1, out registros, 0, null, ref parametros, ref ownerData);
                Console.WriteLine("AS_GetRecords: " + registros + " paquete " + BitConverter.ToString(paquete));
            }
            ((IDisposable)componente).Dispose();
        }
    }
}
