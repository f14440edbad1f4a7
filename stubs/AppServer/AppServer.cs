// Stand-in for the remote application server, which can't be had here. It hosts the contract
// IKEd3crolWCF over net.tcp so that the library's code can run: a plain login, a shared store of
// data packets and answers computed from each call's input. It is no rebuild of the server.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Description;
using KEd3crolBD.ServiceReference;

namespace AppServer
{
    /// <summary>
    /// One instance a session. Every call but ProgramLogin needs a logged-in session.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class AppServerStub : IKEd3crolWCF
    {
        /// <summary>
        /// Last packet applied to each provider, shared by all sessions.
        /// </summary>
        private static readonly ConcurrentDictionary<string, object> Packets = new ConcurrentDictionary<string, object>();
        private static string user;
        private static string password;

        /// <summary>
        /// Last company chosen with AsignaEmpresa, in any session.
        /// </summary>
        public static object[] Empresa;

        /// <summary>
        /// Last program code given to ActualizarSalidas, in any session.
        /// </summary>
        public static string Salidas;

        private bool loggedIn;

        /// <summary>
        /// Hosts the stand-in at net.tcp://localhost:PORT/IKEd3crolWCF and opens it.
        /// </summary>
        public static ServiceHost Open(int port, string login, string clave)
        {
            user = login;
            password = clave;
            ServiceHost host = new ServiceHost(typeof(AppServerStub));
            host.AddServiceEndpoint(typeof(IKEd3crolWCF), new NetTcpBinding(SecurityMode.None), "net.tcp://localhost:" + port + "/IKEd3crolWCF");
            host.Description.Behaviors.Find<ServiceDebugBehavior>().IncludeExceptionDetailInFaults = true;
            host.Open();
            return host;
        }

        /// <summary>
        /// AppServer.exe PORT USER PASSWORD: runs until the process is ended.
        /// </summary>
        public static void Main(string[] args)
        {
            Open(int.Parse(args[0]), args[1], args[2]);
            Console.WriteLine("Servidor escuchando en el puerto " + args[0]);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }

        private void Check()
        {
            if (!loggedIn)
                throw new FaultException("Sesión no iniciada");
        }

        /// <summary>
        /// Logs the session in when pDataIN holds the right login and password.
        /// </summary>
        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            loggedIn = pDataIN.Length == 2 && Equals(pDataIN[0], user) && Equals(pDataIN[1], password);
            pDataOUT = loggedIn ? new object[] { pDataIN[0] } : new object[0];
            pStError = loggedIn ? "" : "Usuario o clave incorrectos";
            return loggedIn ? 0 : 1;
        }

        /// <summary>
        /// Stores Delta as the provider's packet.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Check();
            Packets[ProviderName] = Delta;
            ErrorCount = 0;
            return null;
        }

        /// <summary>
        /// Gives back the provider's stored packet.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Check();
            object packet;
            RecsOut = Packets.TryGetValue(ProviderName, out packet) ? 1 : 0;
            return packet;
        }

        /// <summary>
        /// Answers with the provider and each of the request's items in brackets.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Check();
            return ProviderName + string.Concat(Data.Select(item => "[" + item + "]"));
        }

        /// <summary>
        /// The names of the providers that hold a packet, comma separated.
        /// </summary>
        public object AS_GetProviderNames()
        {
            Check();
            return string.Join(",", Packets.Keys.OrderBy(name => name));
        }

        /// <summary>
        /// The provider's packet; OwnerData is set to the provider's name.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Check();
            OwnerData = ProviderName;
            object packet;
            Packets.TryGetValue(ProviderName, out packet);
            return packet;
        }

        /// <summary>
        /// Gives the row back; OwnerData is set to the request type.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Check();
            OwnerData = RequestType;
            return Row;
        }

        /// <summary>
        /// OwnerData is set to the provider and the command that ran.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Check();
            OwnerData = ProviderName + ":" + CommandText + ":" + Params;
        }

        /// <summary>
        /// Gives the input back in reverse order and returns its length.
        /// </summary>
        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Check();
            pDataOUT = pDataIN.Reverse().ToArray();
            return pDataIN.Length;
        }

        /// <summary>
        /// The server's clock.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            Check();
            return DateTime.Now;
        }

        /// <summary>
        /// Keeps the program code.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            Check();
            Salidas = pStCodProg;
        }

        /// <summary>
        /// The path of each program under the user's type and code.
        /// </summary>
        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Check();
            pDataOUT = pArrPrograma.Select(programa => (object)Path.Combine(pStTipUsua, pStCodUsua, programa + ".exe " + pStParams)).ToArray();
        }

        /// <summary>
        /// Returns the number of items given.
        /// </summary>
        public int GenerarRMT(object[] pDataIN)
        {
            Check();
            return pDataIN.Length;
        }

        /// <summary>
        /// Keeps the company.
        /// </summary>
        public void AsignaEmpresa(object[] pDataIN)
        {
            Check();
            Empresa = pDataIN;
        }

        /// <summary>
        /// Runs nothing: the output is the statement and its values in upper case, and the result
        /// the number of items given.
        /// </summary>
        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Check();
            pDataOUT = pDataIN.Select(item => (object)Convert.ToString(item).ToUpperInvariant()).ToArray();
            pStError = "";
            return pDataIN.Length;
        }
    }
}
