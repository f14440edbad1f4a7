/*
 * Exposes a COM-callable object that forwards IKEd3crol and Midas.IAppServer calls to a
 * session-based WCF service channel held in com, turning DBNull and loosely typed object arguments
 * into the object arrays the service contract expects. Set_Appserver has to run first to create
 * the channel, and ProgramLogin saves the login input; InicializaServer replays both to start a
 * new session. AS_ApplyUpdates, AS_GetRecords, AS_DataRequest, AS_GetProviderNames, AS_GetParams,
 * AS_RowRequest and EjecutarSQL reconnect and call once more after a CommunicationException, and
 * AS_GetRecords also does so after a timeout. Failures caught inside the try blocks and not
 * retried are rethrown as COMException, except communication and timeout errors in ProgramLogin,
 * which return 0.
 */
using System;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KactusDiscovery;


namespace KEd3crolBD
{
    [ClassInterface(ClassInterfaceType.AutoDual), Guid("58806F9E-B553-49E7-B7A6-3BCC2D22E764"), ProgId("KEd3crolBD.KEd3crol")]
    [ComVisible(true)]
   public class KEd3crol : IKEd3crol, Midas.IAppServer, IDisposable
    {
       /// <summary>
       /// WCF proxy for the service contract, null until Set_Appserver runs and replaced by every
       /// later Set_Appserver or InicializaServer call. Calls made while it is null fail with
       /// NullReferenceException, which the general catch blocks wrap in a COMException.
       /// </summary>
       private ServiceReference.IKEd3crolWCF com;
       /// <summary>
       /// Last input passed to ProgramLogin, kept so InicializaServer can log in again with the
       /// same data.
       /// </summary>
       private object g_data_in;
       /// <summary>
       /// Receive the outputs of the replayed login in InicializaServer; g_Txterror becomes the
       /// COMException message when that login returns 1.
       /// </summary>
       private object g_data_out;
       private string g_Txterror;
       /// <summary>
       /// Endpoint arguments saved by Set_Appserver and passed back to it by InicializaServer to
       /// rebuild the channel.
       /// </summary>
       private string g_valueA;
       private string g_valueB;

       /// <summary>
       /// Inactivity text appended to the exception type name for timeouts and some communication
       /// errors: directly, with no separator, in the IAppServer members and Generic, and after two
       /// spaces in the later methods.
       /// </summary>
       private String Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

       /// <summary>
       /// Creates no channel, so COM clients have to call Set_Appserver before any service method.
       /// </summary>
       public KEd3crol()
       {}

       /// <summary>
       /// Rebuilds the channel through Set_Appserver with the saved endpoint values, then sends the
       /// saved login input again. A login result of 1 is treated as failure and throws with the
       /// server's error text; because ProgramLogin returns 0 on communication or timeout errors,
       /// those do not make this method throw, and the caller's retry then runs on the new channel.
       /// </summary>
       private void InicializaServer()
       {
           Set_Appserver(g_valueA, g_valueB);
           if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
               throw new COMException(g_Txterror);
       }

        /// <summary>
        /// Stores the endpoint arguments so InicializaServer can reconnect later. Each call
        /// aborts the previous channel before replacing it.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            if (com != null)
                ((IClientChannel)com).Abort();
             com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKEd3crolWCF>(valueA, valueB).Channel;
        }

        #region IAppServer Members

            /// <summary>
            /// Aplica Cambios a las tablas
            /// </summary>
            public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
            {
                try
                {
                    object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                    // A null result reaches the COM caller as DBNull.Value rather than null; the
                    // retry path below does the same.
                    if (result == null)
                    {
                        return DBNull.Value;
                    }
                    return result;
                }

                catch (FaultException ex)
                {
                    // FaultException derives from CommunicationException, so this catch has to
                    // stay before the CommunicationException one; otherwise a server-side fault
                    // would trigger a reconnect and a second send of the delta.
                    throw new COMException(ex.Message);
                }
                catch (CommunicationException ex)
                {
                    //Si se dio un error, quiere decir que no se ha abierto la constructora con el server
                    //por ese motivo debe Inicializar el componente
                    InicializaServer();
                    // The retry runs inside the catch, so if it fails again the exception reaches
                    // the caller as thrown, without COMException wrapping; ErrorCount and
                    // OwnerData then come from this second call.
                    object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                    if (result == null)
                    {
                        return DBNull.Value;
                    }
                    return result;
                }
                catch (TimeoutException ex)
                {
                    // The server may have applied the delta before the timeout, so it is not sent
                    // again: the timeout is reported with the session-expired message.
                    throw new COMException(ex.GetType().FullName + Message);
                }
                catch (Exception exe)
                {
                    // Type name and message are joined with no separator, so the text starts with
                    // the full exception type name followed directly by its message.
                    throw new COMException(exe.GetType().FullName + exe.Message);
                }
            }

            /// <summary>
            /// Obtiene Registros de una tala determinada y de acuerdo a parámetros pasados
            /// </summary>
            public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
            {
                // A null command text is sent to the service as an empty string.
                if (CommandText == null)
                    CommandText = "";

                // Worked case: a DBNull Params becomes an empty string, which is not an object[],
                // so the else branch below sends a one-element array holding that empty string.
                if (Params is DBNull)
                    Params = "";

                object[] parametros;

                // The contract takes ref object[], so an array is passed through and any other
                // value is wrapped; for example Params = 42 is sent as a one-element array holding
                // 42.
                if (Params is object[] && (!(Params is DBNull)))
                {
                    parametros = (object[])Params;
                }
                else
                {
                    parametros = new object[1];
                    parametros[0] = Params;
                }

                try
                {
                    object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                    // After a successful call Params is set to an empty string, so the COM caller
                    // never receives the parameter array as the service returned it.
                    Params = "";
                    return result;
                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);
                }
                catch (CommunicationException ex)
                {
                    InicializaServer();
                    object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                    Params = "";
                    return result;
                }
                catch (TimeoutException ex)
                {
                    // Unlike the other members, a timeout here also reconnects and repeats the
                    // read; a second timeout propagates unwrapped.
                    InicializaServer();
                    object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref parametros, ref OwnerData);
                    Params = "";
                    return result;
                }
                catch (Exception exe)
                {
                    throw new COMException(exe.GetType().FullName + exe.Message);
                }
            }

            /// <summary>
            /// Solicita información específica
            /// </summary>
            public object AS_DataRequest(string ProviderName, object Data)
            {
                object[] parametros;

                // Any non-DBNull Data is cast to object[] outside the try, so a non-array value
                // throws InvalidCastException straight to the caller rather than a COMException;
                // null passes the cast as a null array.
                if (!(Data is DBNull))
                {
                    parametros = (object[])Data;
                }

                else
                {
                    // DBNull is sent as a one-element array holding an empty string.
                    parametros = new object[1];
                    parametros[0] = "";
                }
                try
                {
                    return com.AS_DataRequest(ProviderName, parametros);
                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);
                }
                catch (CommunicationException ex)
                {
                    // Reconnect and retry once, as in AS_ApplyUpdates; a timeout, by contrast, is
                    // only reported.
                    InicializaServer();
                    return com.AS_DataRequest(ProviderName, parametros);
                }
                catch (TimeoutException ex)
                {
                    throw new COMException(ex.GetType().FullName + Message);
                }
                catch (Exception exe)
                {
                    throw new COMException(exe.GetType().FullName + exe.Message);
                }
            }

            /// <summary>
            /// Obtiene la Lista de proveedores en ASSVC
            /// </summary>
            public object AS_GetProviderNames()
            {
                try
                {
                    return com.AS_GetProviderNames();
                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);
                }
                catch (CommunicationException ex)
                {
                    // Same single retry after reconnecting; if the replayed login returns 1,
                    // InicializaServer throws a COMException carrying the login error text
                    // instead.
                    InicializaServer();
                    return com.AS_GetProviderNames();
                }
                catch (TimeoutException ex)
                {
                    throw new COMException(ex.GetType().FullName + Message);
                }
                catch (Exception exe)
                {
                    throw new COMException(exe.GetType().FullName + exe.Message);
                }
            }

            /// <summary>
            /// Obtiene los Parametros de una tabla en Específico
            /// </summary>
            public object AS_GetParams(string ProviderName, ref object OwnerData)
            {
                try
                {
                    return com.AS_GetParams(ProviderName, ref OwnerData);
                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);
                }
                catch (CommunicationException ex)
                {
                    // Retried once on the new channel after InicializaServer; a failure of this
                    // second call is not wrapped.
                    InicializaServer();
                    return com.AS_GetParams(ProviderName, ref OwnerData);
                }
                catch (TimeoutException ex)
                {
                    throw new COMException(ex.GetType().FullName + Message);
                }
                catch (Exception exe)
                {
                    throw new COMException(exe.GetType().FullName + exe.Message);
                }
            }

            /// <summary>
            /// Se usa cuando el cliente(MIDAS) pierde lo solicitado a traes del metodo 
            /// AS_GetRecords
            /// Se solicita la informacion de la provedora seleccionada debido a que esta informacion no esta
            /// Soportada en MIDAS directamente, por eso es que la solicitud se realiza al Server y este devuelve
            /// lo logico de acuerdo al proveedor
            /// </summary>
            public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
            {
                try
                {
                    return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);
                }
                catch (CommunicationException ex)
                {
                    // The row request is sent a second time with the same Row and RequestType on
                    // the rebuilt channel.
                    InicializaServer();
                    return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
                }
                catch (TimeoutException ex)
                {
                    throw new COMException(ex.GetType().FullName + Message);
                }
                catch (Exception exe)
                {
                    throw new COMException(exe.GetType().FullName + exe.Message);
                }
            }

            /// <summary>
            /// Ejecuta una conslta SQL enviada como argumento
            /// </summary>
            public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
            {

                try
                {
                    com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
                }
                catch (FaultException ex)
                {
                    throw new COMException(ex.Message);
                }
                catch (CommunicationException exe)
                {
                    // No reconnect here: a communication error is reported with only its message,
                    // so the command is sent at most once per call and the channel is left as it
                    // is.
                    throw new COMException(exe.Message);

                }
                catch (TimeoutException ex)
                {
                    throw new COMException(ex.GetType().FullName + Message);
                }
                catch (Exception exe)
                {
                    throw new COMException(exe.GetType().FullName + exe.Message);
                }
            }

        #endregion


        /// <summary>
        ///     Devuelve el resultado(en un array de objetos) después de verificar las credenciales entregadas
        ///     recibe un parámetro de salida para indicar el estado de conexión
        /// </summary>
        /// <param name="p_data_in">Array que contiene LOGIN y PASSWORD en ese orden</param>
        /// <param name="p_data_out">Info que se entrega como resultado</param>
        /// <param name="p_txtError">Mensaje de error si hubieses</param>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast and the call, so InicializaServer replays this input even
                // when this login fails or the cast throws.
                g_data_in = p_data_in;
                // A non-array input fails this cast inside the try and is reported through the
                // general catch with the message only, without the type name.
                Object[] ObjIN = (Object[])p_data_in;
                object[] ObjOUT;
                // p_txtError is filled by the service and the int result is returned unchanged;
                // InicializaServer treats 1 as a failed login.
                int result = com.ProgramLogin(ObjIN, out ObjOUT, out p_txtError);
                p_data_out = ObjOUT;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Communication and timeout errors are not thrown: the caller gets result 0, the
                // exception text in p_txtError and p_data_out set to the integer 0 instead of an
                // array.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 0;
            }
            catch (Exception exe)
            {
                throw new COMException(exe.Message);
            }
        }

        /// <summary>
        /// Ejecuta un método específico dependiendo de lo que se envía como parámetro de entrada
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            Object[] ObjIN;

            // DBNull becomes a one-element array holding an empty string; any other value is cast
            // before the try, so a non-array throws InvalidCastException unwrapped.
            if (pDataIN is System.DBNull)
            {
                ObjIN = new object[] { "" };
            }

            else
            {
                ObjIN = (Object[])pDataIN;
            }

            try
            {
                Object[] ObjOUT;
                int result = com.Generic(ObjIN, out ObjOUT);
                pDataOUT = ObjOUT;
                return result;
            }
            catch (FaultException exe)
            {
                throw new COMException(exe.Message);
            }
            catch (CommunicationException exe)
            {
                 // No reconnect: communication errors get the same inactivity text as timeouts, so
                 // the two cases differ only in the type name at the start of the message.
                 throw new COMException(exe.GetType().FullName + Message);
            }
            catch (TimeoutException exe)
            {
                throw new COMException(exe.GetType().FullName + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + exe.Message);
            }
        }

        /// <summary>
        /// Busca la fecha del servidor
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // From this method on, the type name and text are separated by two spaces, and
                // communication errors are reported with Message without reconnecting.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + "  " + exe.Message);
            }
        }

        /// <summary>
        /// Busca las aplicaciones habilitadas para el usuario
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                // The service call returns nothing; success is signalled only by the absence of an
                // exception.
                com.ActualizarSalidas(pStCodProg);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + "  " + exe.Message);
            }
        }

        /// <summary>
        /// Busca el path de los programas del arreglo dado
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array pArrPrograma is reported as a
                // COMException whose text starts with System.InvalidCastException.
                object[] InObj = (object[])pArrPrograma;
                object[] ObjOUT;
                com.BuscarPathProgramaArreglo(InObj, pStParams, pStTipUsua, pStCodUsua, out ObjOUT);
                // pDataOUT is assigned only here; every failure path throws instead of returning.
                pDataOUT = ObjOUT;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + "  " + exe.Message);
            }
        }

        /// <summary>
        /// Genera un Dato RMT Especifico
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The service's int result is returned as is; a non-array input is wrapped by the
                // general catch, as in BuscarPathProgramaArreglo.
                object[] InObj = (object[])pDataIN;
                return com.GenerarRMT(InObj);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + "  " + exe.Message);
            }
        }

        /// <summary>
        /// Actualiza el objeto session en la tabla SYUSERCONNECT con la empresa que ha seleccionado el cliente
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] InObj = (object[])pDataIN;
                // No result comes back; an error surfaces only as a COMException.
                com.AsignaEmpresa(InObj);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception exe)
            {
                throw new COMException(exe.GetType().FullName + "  " + exe.Message);
            }
        }

        /// <summary>
        /// Ejecuta SQL especifico dentro de la tabla SQLGENERIC del server
        /// </summary>
        /// <param name="pDataIN">Parámetros de entrada</param>
        /// <param name="pDataOUT">Parámetros de Salida</param>
        /// <param name="pStError">Error</param>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
			{
				// The cast happens inside the try, so bad input is wrapped by the general catch
				// with its type name and two spaces.
				Object[] InObj = (Object[])pDataIN;
                Object[] ObjOUT;
                int result = com.EjecutarSQL(InObj, out ObjOUT, out pStError);
                pDataOUT = ObjOUT;
				return result;
			}
			catch (FaultException ex)
			{
				throw new COMException(ex.Message);
			}
			catch (CommunicationException ex)
			{
                // EjecutarSQL retries after a communication error, as AS_ApplyUpdates does, after
                // logging in again through InicializaServer.
                InicializaServer();
                // Cast again because InObj from the try block is not in scope inside this catch;
                // the retried call assigns pStError and pDataOUT afresh.
                Object[] InObj = (Object[])pDataIN;
                Object[] ObjOUT;
                int result = com.EjecutarSQL(InObj, out ObjOUT, out pStError);
                pDataOUT = ObjOUT;
                return result;
			}
			catch (TimeoutException ex)
			{
                // The server may have run the SQL before the timeout, so it is not sent again.
                throw new COMException(ex.GetType().FullName + "  " + Message);
			}
			catch (Exception exe)
			{
				throw new COMException(exe.GetType().FullName + "  " + exe.Message);
			}
        }

        void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        public void Dispose()
        {
            // The else pairs with the inner if: a null com does nothing, a faulted channel is
            // aborted, and any other state is closed, since Close on a faulted WCF channel throws.
            if (com != null)
            if (((IClientChannel)com).State == CommunicationState.Faulted)
                    ((IClientChannel)com).Abort();
                else
                    ((IClientChannel)com).Close();
        }


    }
}
