/*
 * Exposes a COM object, registered under a fixed ProgId and class GUID, that forwards each
 * IKNmAcinr and Midas.IAppServer call to a WCF session channel and turns failures into
 * COMException for the COM caller. Set_Appserver must run first to create the channel, and
 * ProgramLogin should follow. Both store their arguments in fields that InicializaServer replays
 * to build a new, logged-in channel. Several methods catch CommunicationException or
 * TimeoutException, call InicializaServer and repeat the call once. The rest throw at once,
 * several with the inactivity text. Dispose closes or aborts the channel.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;

namespace KNmAcinrBD
{
    [ComVisible(true), Guid("42859621-41F9-45B7-8352-00DF7431D8F4"), ProgId("KNmAcinrBD.KNmAcinr"), ClassInterface(ClassInterfaceType.AutoDual)]
    public class KNmAcinr : IKNmAcinr, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// WCF channel that every operation is sent through. It stays null until Set_Appserver
        /// runs, so an earlier call fails; for example, AS_ApplyUpdates throws a COMException whose
        /// text starts with System.NullReferenceException.
        /// </summary>
        private ServiceReference.IKNmAcinrWCF com;
        /// <summary>
        /// Text added after the exception type name when a communication or timeout failure is
        /// reported without a retry. It is joined with no separator in the AS_ methods and Generic.
        /// It follows two spaces in BuscarFechaServidor, ActualizarSalidas,
        /// BuscarPathProgramaArreglo, GenerarRMT and AsignaEmpresa.
        /// </summary>
        private string InactivityMessage = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        /// <summary>
        /// Last login input, saved by ProgramLogin so InicializaServer can log a new channel in
        /// again with the same data.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Targets for the out values of the replayed login. g_Txterror becomes the COMException
        /// message when that login returns 1.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Arguments of the last Set_Appserver call, which InicializaServer replays to build a new
        /// channel.
        /// </summary>
        private string g_valueA;
        private string g_valueB;
        /// <summary>
        /// Leaves the channel unset, so a COM client has to call Set_Appserver before any other
        /// member.
        /// </summary>
        public KNmAcinr()
        {
        }

        /// <summary>
        /// Replaces the channel with one built from the saved Set_Appserver arguments and logs it
        /// in with the saved login data. It depends on both calls having run once; before that it
        /// replays fields that are still null.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            // When the reconnect fails, ProgramLogin returns 1 and the error is thrown here, so no
            // retry runs on a channel that has not logged in.
            if (this.ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }
        /// <summary>
        /// Sends a delta to the server. FaultException derives from CommunicationException and is
        /// caught first, so a server-side fault is reported directly instead of starting a
        /// reconnect.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is turned into DBNull.Value, so the COM caller gets a DBNull value
                // instead of a null reference. The two retry paths below do the same.
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // On a channel failure the channel is rebuilt and logged in, and then the call
                // runs once more. An exception from this second call is not caught here, so it
                // reaches the caller without the COMException wrapping.
                this.InicializaServer();
                object result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (System.TimeoutException)
            {
                // TimeoutException is not a CommunicationException, so it needs its own catch to
                // get the same reconnect and single retry.
                this.InicializaServer();
                object result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return DBNull.Value;
                }
                return result;
            }
            catch (Exception ex)
            {
                // Any other error is rethrown with the type name joined straight to the message.
                // For example, an InvalidCastException yields text that starts with
                // System.InvalidCastException.
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Fetches records after normalizing the input. A null CommandText becomes an empty string,
        /// and Params is always sent as an array, because the WCF contract takes object[] while the
        /// COM side passes a plain object.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
            {
                CommandText = "";
            }

            // A DBNull Params becomes an empty string, which the next test then wraps in a
            // one-element array, so DBNull ends up as [""].
            if (Params is DBNull)
            {
                Params = "";
            }

          
            object[] _ps;

            // An object[] is passed through unchanged. Any other value, null included, is wrapped:
            // Params = 5 gives [5], and null gives [null].
            if (Params is object[])
            {
                _ps = (object[])Params;
            }
            else
            {
                _ps = new object[1];
                _ps[0] = Params;
            }

            try
            {
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _ps, ref OwnerData);
                // After a successful call the caller's Params always comes back as an empty
                // string. Values the server wrote into _ps are not copied back to it.
                Params = "";
                return result;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                // The retry reuses the normalized _ps and CommandText and also clears Params. If
                // it fails, the exception is not caught here.
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _ps, ref OwnerData);
                Params = "";
                return result;
            }
            catch (System.TimeoutException)
            {
                this.InicializaServer();
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref _ps, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Forwards a data request. A DBNull Data becomes [""], and anything else is cast to
        /// object[]. The cast runs before the try, so a non-array Data raises InvalidCastException
        /// without COMException wrapping, while null passes the cast as a null array.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] _d;

            if (!(Data is DBNull))
            {
                _d = (object[])Data;
            }
            else
            {
                _d = new object[1];
                _d[0] = "";
            }

            try
            {
                return this.com.AS_DataRequest(ProviderName, _d);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            } catch (System.ServiceModel.CommunicationException){
                this.InicializaServer();
                return this.com.AS_DataRequest(ProviderName, _d);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Lists the provider names. A channel failure leads to a reconnect and one retry, while a
        /// timeout throws at once with the inactivity text.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Uses the same error handling as AS_GetProviderNames, and OwnerData is passed through by
        /// reference in both attempts.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Forwards a row request with the same single retry on channel failure and the same
        /// immediate timeout error as AS_GetParams.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                this.InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Runs a command without any retry. A channel failure is rethrown with only its own
        /// message, without the type name or the inactivity text.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Logs in on the current channel. The input goes into g_data_in before the cast, so
        /// InicializaServer later replays it even when this call fails.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {

            try
            {
                object[] parametros_entrada;
                object[] parametros_salida;

                g_data_in = p_data_in;

                // A non-array input throws InvalidCastException here, and the last catch turns it
                // into a COMException that carries only the message.
                parametros_entrada = (object[])p_data_in;

                // The server's return value is passed through unchanged. InicializaServer treats 1
                // as a failed login.
                int ans = this.com.ProgramLogin(parametros_entrada, out parametros_salida, out p_txtError);
                p_data_out = parametros_salida;

                return ans;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                // This catch comes before the CommunicationException handler, so a server fault is
                // thrown instead of being reported as a return of 1.
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // A connection or timeout failure does not throw. It returns 1, as a failed login
                // does, with p_data_out set to 0 and the exception text in p_txtError.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (System.TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }

        /// <summary>
        /// Sends a generic request. A DBNull input becomes [""], and other input is cast to
        /// object[] outside the try, as in AS_DataRequest. There is no retry: channel failures and
        /// timeouts are both reported with the inactivity text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] _d;

            if (!(pDataIN is DBNull))
            {
                _d = (object[])pDataIN;
            }
            else
            {
                _d = new object[1];
                _d[0] = "";
            }

            try
            {
                object[] parametros_salida;

                int ans = this.com.Generic(_d, out parametros_salida);
                pDataOUT = parametros_salida;

                return ans;
            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }


        /// <summary>
        /// Reads the server's date and time without any retry. A channel failure or timeout is
        /// reported as the type name, two spaces and the inactivity text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {

                return this.com.BuscarFechaServidor();



            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards the program code with the same no-retry error handling as BuscarFechaServidor.
        /// Nothing comes back, so only an exception signals failure.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
          
            try
            {

                this.com.ActualizarSalidas(pStCodProg);


            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Casts the program array inside the try, so a non-array argument becomes a COMException
        /// with the type name. pDataOUT is set only on success, because every failure path throws.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {

            try
            {
                object[] programa;
                programa = (object[])pArrPrograma;

                object[] parametros_salida;

                this.com.BuscarPathProgramaArreglo(programa, pStParams, pStTipUsua, pStCodUsua, out parametros_salida);
                pDataOUT = parametros_salida;
               


            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }


        /// <summary>
        /// Returns the server's integer result unchanged. The input cast and error handling follow
        /// BuscarPathProgramaArreglo.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {

            try
            {
                object[] parametros_entrada;

                parametros_entrada = (object[])pDataIN;
                int ans = this.com.GenerarRMT(parametros_entrada);
               

                return ans;



            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Forwards the input array and returns nothing, so only an exception signals failure. The
        /// cast runs inside the try, as in GenerarRMT.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] parametros_entrada;

                parametros_entrada = (object[])pDataIN;
                 this.com.AsignaEmpresa(parametros_entrada);



            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (System.TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + InactivityMessage);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }


        /// <summary>
        /// Runs SQL through the server and returns its code, out data and error text. Unlike the
        /// other non-AS methods, a channel failure or timeout leads to a reconnect and one retry.
        /// Other errors report the type name, two spaces and the exception's own message instead of
        /// the inactivity text.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {

            
            try
            {
                object[] parametros_entrada;
                object[] parametros_salida;

                parametros_entrada = (object[])pDataIN;
                int ans = this.com.EjecutarSQL(parametros_entrada, out parametros_salida, out pStError);
                pDataOUT = parametros_salida;

                return ans;



            }
            catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The input is cast again because the try block's variables are out of scope here.
                // A failure of the reconnect or of this second call is not caught.
                InicializaServer();
                object[] parametros_entrada;
                object[] parametros_salida;

                parametros_entrada = (object[])pDataIN;
                int ans = this.com.EjecutarSQL(parametros_entrada, out parametros_salida, out pStError);
                pDataOUT = parametros_salida;

                return ans;
            }
            catch (System.TimeoutException)
            {
                InicializaServer();
                object[] parametros_entrada;
                object[] parametros_salida;

                parametros_entrada = (object[])pDataIN;
                int ans = this.com.EjecutarSQL(parametros_entrada, out parametros_salida, out pStError);
                pDataOUT = parametros_salida;

                return ans;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }


        /// <summary>
        /// Stores the arguments so InicializaServer can rebuild the channel later. Each call
        /// aborts the previous channel before it replaces it.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            if (com != null)
            {
                ((IClientChannel)com).Abort();
            }
            // The new channel replaces com for every later call, and the wrapper gets both stored
            // arguments unchanged.
            com = new KactusDiscovery.ServiceWrapper<ServiceReference.IKNmAcinrWCF>(valueA, valueB).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e) { }

        /// <summary>
        /// Closes a healthy channel and aborts a faulted one, because calling Close on a faulted
        /// WCF channel throws. A null channel, meaning Set_Appserver never ran, is skipped.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else {
                    ((IClientChannel)com).Close();
                }
            }

        }

       
    }
}
