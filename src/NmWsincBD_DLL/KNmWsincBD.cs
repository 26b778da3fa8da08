/*
 * Exposes a COM-visible wrapper that forwards each call to a session-based WCF service through one
 * client channel. Set_Appserver must run first: it stores the address and service name and builds
 * the channel. ProgramLogin then stores its login data. Several methods catch a communication or
 * timeout failure, rebuild the channel from the stored values with InicializaServer, replay the
 * stored login, and call the operation once more. Other methods turn the same failures into
 * COMExceptions. Every method that throws to the caller throws a COMException, so COM clients see
 * one error type.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KactusDiscovery;
using Midas;

namespace KNmWsincBD
{
    /// <summary>
    /// COM contract for the non-AS members, registered under a fixed interface GUID so existing COM
    /// clients keep binding to it.
    /// </summary>
    [ComVisible(true)]
    [Guid("7D01B709-F1E2-4F52-B73E-816630AE82C4")]
    public interface IKNmWsinc
    {
        void Set_Appserver(string direccion, string servicio);
        /// <summary>
        /// p_data_in must hold an object[] at runtime. The return value is checked against 1 in
        /// InicializaServer to detect a failed login.
        /// </summary>
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
        int Procesar(object pDataIn, out object pDataOut, out string pStError);
        int ProcesarCXP(object pDataIn, out object pDataOut, out string pStError);
        int ProcesarPresup(object pDataIn, out object pDataOut, out string pStError);
    }

    /// <summary>
    /// AutoDual exposes the class members to late- and early-bound COM callers, and the ProgId lets
    /// scripts create it by name. The AS_ members pass their arguments almost unchanged to the
    /// same-named service operations.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("587DDAF8-EC85-4660-BA6F-09AA40E68149")]
    [ProgId("KNmWsincBD.KNmWsinc")]
    public class KNmWsinc : IKNmWsinc, IAppServer, IDisposable
    {
        /// <summary>
        /// Appended after the exception type name when a timeout or communication failure is
        /// reported instead of retried. The text tells the user that the idle time was exceeded and
        /// asks them to sign in again.
        /// </summary>
        private readonly string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";
        public KNmWsinc()
        {
        }

        /// <summary>
        /// Rebuilds the channel and logs in again with the data from the last ProgramLogin call.
        /// The contract requires a session, so a fresh channel starts without the server-side login
        /// state until this replay runs.
        /// </summary>
        private void InicializaServer()
        {
            // Reuses the address and service saved by the last Set_Appserver call. If
            // Set_Appserver has never run, both values are null.
            Set_Appserver(g_direccion, g_servicio);
            // ProgramLogin returns 0, not 1, when the replayed login itself hits a communication
            // or timeout error, so that case does not throw here.
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            {
                throw new COMException(g_Txterror);
            }
        }

        /// <summary>
        /// Single shared proxy used by every method. Set_Appserver and InicializaServer replace it,
        /// and Dispose closes it.
        /// </summary>
        private ServiceReference.IKNmWsincWCF com;
        /// <summary>
        /// Stored login payload, so later reconnects can log in without the caller's help.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;
        /// <summary>
        /// Address and service name kept only so that InicializaServer can rebuild the channel.
        /// </summary>
        private string g_direccion;
        private string g_servicio;

        /// <summary>
        /// Sends a delta to the service and returns its result. On a communication or timeout
        /// failure it reconnects once and resends the same delta.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                // A null reply becomes DBNull.Value, which COM interop passes to the caller as a
                // null variant rather than an empty object reference.
                if (result == null)
                    result = DBNull.Value;

                return result;
            }
            catch (FaultException ex)
            {
                // FaultException derives from CommunicationException, so this catch must stay
                // before the next one. Otherwise server-reported errors would trigger a reconnect
                // instead of surfacing.
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // The retry sits inside the catch block, so an exception from the reconnect or the
                // second call reaches the caller unwrapped.
                InicializaServer();
                object result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (result == null)
                    result = DBNull.Value;

                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object result = this.com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);

                if (result == null)
                    result = DBNull.Value;

                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Prepares the COM arguments for the service signature, which requires a non-null command
        /// text and an object[] of parameters.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if (CommandText == null)
                CommandText = "";
            // DBNull from a COM caller becomes an empty string, which the next step wraps. For
            // example, DBNull gives {""}, the value 5 gives {5}, and an existing array passes
            // through unchanged.
            if (Params is DBNull)
                Params = "";

            object[] ParamsAux;
            if (Params is object[])
                ParamsAux = (object[])Params;
            else
            {
                ParamsAux = new object[1];
                ParamsAux[0] = Params;
            }
            
            try
            {
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamsAux, ref OwnerData);
                // The caller's Params is always reset to an empty string after the call, so any
                // values the service wrote back into ParamsAux are not returned through Params.
                Params = "";
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamsAux, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object result = this.com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ParamsAux, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Unlike AS_GetRecords, a timeout here is reported with the inactivity message and not
        /// retried. Only communication failures reconnect.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] DataAux;

            // Any non-DBNull Data must already be an object[]. The cast runs before the try, so a
            // wrong type raises InvalidCastException itself, not a COMException.
            if (!(Data is DBNull))
                DataAux = (object[])Data;
            else
            {
                DataAux = new object[1];
                DataAux[0] = "";
            }

            try
            {
                return this.com.AS_DataRequest(ProviderName, DataAux);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_DataRequest(ProviderName, DataAux);
            }
            catch (TimeoutException ex)
            {
                // The message is the exception type name followed directly by the inactivity text,
                // with no separator.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Same pattern: a communication failure triggers one reconnect and retry, and a timeout
        /// raises the inactivity message.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return this.com.AS_GetProviderNames();
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_GetProviderNames();
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Passes OwnerData by reference, so a value the service sets goes back to the caller. The
        /// reconnect and retry rules match AS_GetProviderNames.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// Forwards a row request unchanged. A communication failure gets one reconnect and retry,
        /// and a timeout raises the inactivity message.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return this.com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        /// <summary>
        /// No reconnect here: a communication failure surfaces as a COMException carrying the
        /// original message.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                this.com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }

        #region Metodos Salidas
        /// <summary>
        /// Logs in on the current channel and saves the input first, so InicializaServer can replay
        /// it. A result of 1 means failure to InicializaServer.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Saved before the cast, so g_data_in holds the value even when the cast below
                // fails.
                g_data_in = p_data_in;
                object[] listParameters = (object[])p_data_in;

                object[] auxp_data_out;
                int result = this.com.ProgramLogin(listParameters, out auxp_data_out, out p_txtError);
                p_data_out = auxp_data_out;

                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // A communication or timeout failure does not throw. The caller gets result 0, a
                // boxed 0 as output, and the exception text as the error.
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
            catch (Exception ex)
            {
                throw new COMException(ex.Message);
            }
        }
        /// <summary>
        /// Runs a general service operation with an object[] payload. Communication and timeout
        /// failures are reported with the inactivity message rather than retried.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] listParameters;
            // DBNull becomes the one-element array {""}. Any other value must be an object[]. This
            // cast runs outside the try, so a bad type escapes as InvalidCastException.
            if (pDataIN is DBNull)
            {
                listParameters = new object[1];
                listParameters[0] = "";
            }
            else
                listParameters = (object[])pDataIN;

            try
            {
                object[] auxpDataOUT;
                int result = this.com.Generic(listParameters, out auxpDataOUT);
                pDataOUT = auxpDataOUT;

                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // Communication and timeout failures produce the same text here, the type name
                // plus the inactivity message, so the caller cannot tell them apart from the
                // message alone.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + ex.Message);
            }
        }
        #endregion
        /// <summary>
        /// Returns the server's clock value with no conversion. From here on, error messages put
        /// two spaces between the type name and the text.
        /// </summary>
        public DateTime BuscarFechaServidor()
        {
            try
            {
                return this.com.BuscarFechaServidor();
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
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Sends a single code string. Failures are converted to COMExceptions and never retried.
        /// </summary>
        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                this.com.ActualizarSalidas(pStCodProg);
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
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Converts the program list to an object[] and returns the service's array as the out
        /// value. No result is returned on failure because every catch throws.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // The cast is inside the try, so a non-array argument is reported as a
                // COMException with the InvalidCastException type name.
                object[] listprogram = (object[])pArrPrograma;

                object[] auxpDataOUT;
                this.com.BuscarPathProgramaArreglo(listprogram, pStParams, pStTipUsua, pStCodUsua, out auxpDataOUT);
                pDataOUT = auxpDataOUT;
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
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Returns the service's integer result unchanged. There is no reconnect path.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                object[] listParameters = (object[])pDataIN;
                return this.com.GenerarRMT(listParameters);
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
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Same conversion and error handling as GenerarRMT, but with no return value.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] listParameters = (object[])pDataIN;
                this.com.AsignaEmpresa(listParameters);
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
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Runs a statement through the service. A communication or timeout failure reconnects,
        /// then repeats the whole conversion and call once.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] listParameters = (object[])pDataIN;

                object[] auxpDataOUT;
                int result = this.com.EjecutarSQL(listParameters, out auxpDataOUT, out pStError);
                pDataOUT = auxpDataOUT;

                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                // After the reconnect the channel is a new session logged in with the stored data,
                // so the statement runs under the last login.
                InicializaServer();

                // The cast is repeated because the variables in the try block are out of scope in
                // this catch.
                object[] listParameters = (object[])pDataIN;

                object[] auxpDataOUT;
                int result = this.com.EjecutarSQL(listParameters, out auxpDataOUT, out pStError);
                pDataOUT = auxpDataOUT;

                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();

                object[] listParameters = (object[])pDataIN;

                object[] auxpDataOUT;
                int result = this.com.EjecutarSQL(listParameters, out auxpDataOUT, out pStError);
                pDataOUT = auxpDataOUT;

                return result;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Returns 0 with the exception text on communication or timeout failures instead of
        /// throwing, like ProgramLogin. Callers must check pStError as well as the result.
        /// </summary>
        public int Procesar(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] listParameters = (object[])pDataIn;

                object[] auxpDataOUT;
                int result = this.com.Procesar(listParameters, out auxpDataOUT, out pStError);
                pDataOut = auxpDataOUT;

                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
                // pDataOut gets a boxed 0, not an array, so callers cannot assume the output is an
                // array after a 0 result.
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            }
            catch (TimeoutException ex)
            {
                pDataOut = 0;
                pStError = ex.Message;
                return 0;
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Same conversion as Procesar, but communication and timeout failures throw the inactivity
        /// message instead of returning 0.
        /// </summary>
        public int ProcesarCXP(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] listParameters = (object[])pDataIn;

                object[] auxpDataOUT;
                int result = this.com.ProcesarCXP(listParameters, out auxpDataOUT, out pStError);
                pDataOut = auxpDataOUT;
                return result;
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
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        /// <summary>
        /// Same pattern as ProcesarCXP for a different service operation.
        /// </summary>
        public int ProcesarPresup(object pDataIn, out object pDataOut, out string pStError)
        {
            try
            {
                object[] listParameters = (object[])pDataIn;

                object[] auxpDataOUT;
                int result = this.com.ProcesarPresup(listParameters, out auxpDataOUT, out pStError);
                pDataOut = auxpDataOUT;
                return result;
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
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// Must run before any other member. Until then com is null, and calls fail with a
        /// NullReferenceException that the general catch wraps.
        /// </summary>
        public void Set_Appserver(string direccion, string servicio)
        {
            g_direccion = direccion;
            g_servicio = servicio;

            // Replaces the channel reference without closing the previous one.
            com = new ServiceWrapper<ServiceReference.IKNmWsincWCF>(direccion, servicio).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Releases the channel if one was created. A faulted channel is aborted, because closing a
        /// channel in the Faulted state throws in WCF.
        /// </summary>
        public void Dispose()
        {
            if (com != null)
            {
                // The cast works because WCF channel proxies implement IClientChannel, which
                // exposes State, Abort and Close.
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else
                {
                    ((IClientChannel)com).Close();
                }
            }
        }
    }
}
