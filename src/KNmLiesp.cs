/*
 * Exposes a remote session service to COM clients by forwarding every call, whether through
 * IKNmLiesp or the provider-style AS_ methods, to the channel held in com, converting COM variants
 * to and from the object[] shapes the service contract expects. Set_Appserver must run first to
 * build the channel. ProgramLogin records its input so that InicializaServer can later build a new
 * channel and log in again with the same values. Service faults, connection errors, timeouts and
 * other exceptions come back to the caller as COMException, and some methods reconnect and resend
 * once after a connection error. Dispose closes the channel, or aborts it when it has faulted.
 */
using System;
using System.Runtime.InteropServices;
using System.ServiceModel;
using KNmLiespBD.ServiceReference;
using KactusDiscovery;

namespace KNmLiespBD
{
    #region Interfaz
    /// <summary>
    /// COM-visible contract for the members of KNmLiesp that are not AS_ methods. Apart from
    /// Set_Appserver, each method has a same-named operation in IKNmLiespWCF; where the service
    /// takes object[], the COM side takes object and KNmLiesp casts it.
    /// </summary>
    [ComVisible(true), Guid("D4105091-2211-4BEE-AF75-2966EC5262CB")]
    public interface IKNmLiesp
    {
        /// <summary>
        /// Must be called before any other member, since it creates the channel the rest use; both
        /// values are passed on to ServiceWrapper and are also kept for reconnection.
        /// </summary>
        void Set_Appserver(String valueA, String valueB);

        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }
    #endregion

    #region Clase KNmLiesp
    /// <summary>
    /// AutoDual exposes the class's own public members to COM as well as its interfaces, so one COM
    /// object offers both the AS_ methods and the IKNmLiesp methods. Each instance holds one
    /// channel at a time, together with the login data needed to rebuild it.
    /// </summary>
    [ClassInterface(ClassInterfaceType.AutoDual),Guid("F80B0066-B40A-4CF4-B22B-1DC01831F982"),ProgId("KNmLiespBD.KNmLiesp"),ComVisible(true)]
    public class KNmLiesp : IKNmLiesp, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Session channel to the service, null until Set_Appserver runs, and cast to
        /// IClientChannel when it has to be aborted or closed. A call made while it is null raises
        /// NullReferenceException inside the try, which the general catch turns into a
        /// COMException.
        /// </summary>
        IKNmLiespWCF com;
        /// <summary>
        /// Text reported after the exception type name for connection errors and timeouts. Generic
        /// and the AS_ methods join the two with no separator, so the text follows
        /// "System.TimeoutException" directly; the other methods put two spaces between them.
        /// </summary>
        private string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        /// <summary>
        /// Login input saved by ProgramLogin and replayed by InicializaServer; g_data_out and
        /// g_Txterror only receive the outputs of that replayed login.
        /// </summary>
        private object g_data_in = null;
        private object g_data_out = null;
        private string g_Txterror = null;

        /// <summary>
        /// Endpoint values saved by Set_Appserver, so that InicializaServer can build a fresh
        /// channel with the same settings.
        /// </summary>
        private string g_valueA = null;
        private string g_valueB = null;

        public KNmLiesp()
        {
        }

        /// <summary>
        /// Rebuilds the session after a failure: a new channel is built from the saved values, then
        /// the saved login input is sent again. A login result of 1 is raised as COMException
        /// carrying the server's error text. If the login itself hits a connection error or
        /// timeout, ProgramLogin returns 0 instead of throwing, and the caller goes on to use the
        /// new channel. Until ProgramLogin has run, the saved input is null.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_valueA, g_valueB);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
            { throw new COMException(g_Txterror); }
        }

        #region Set_Appserver
        public void Set_Appserver(String valueA, String valueB)
        {
            g_valueA = valueA;
            g_valueB = valueB;
            // The old channel is aborted rather than closed, so replacing a faulted channel does
            // not throw.
            if (null != com)
            {
                ((IClientChannel)com).Abort();
            }
            com = new ServiceWrapper<IKNmLiespWCF>(valueA, valueB).Channel;
        }
        #endregion

        #region Métodos sustituidos de la clase Appserver (clase nativa de la libreria MIDAS)
        /// <summary>
        /// Passes the client's change set to the service. A connection error rebuilds the session
        /// and retries once. An exception in the retry leaves this method without the COMException
        /// wrapping, because sibling catch clauses do not handle it. A timeout rebuilds the session
        /// but does not resend, since the server may already have applied the changes.
        /// </summary>
        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM receives as a null variant
                // rather than an empty one.
                if (result == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return result;
                }
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object result = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                if (result == null)
                {
                    return System.DBNull.Value;
                }
                else
                {
                    return result;
                }
            }
            catch (TimeoutException err)
            {
                // If this login returns 1, the caller sees its COMException in place of the
                // timeout message.
                InicializaServer();
                throw new COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Normalises arguments before the call. A null CommandText becomes empty and a DBNull
        /// Params becomes a one-element array holding an empty string. An object[] Params is sent
        /// as it is, and any other value is wrapped in a one-element array, so Params = 5 is sent
        /// as {5}. Unlike AS_ApplyUpdates, a timeout here also rebuilds the session and resends the
        /// request.
        /// </summary>
        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            if(CommandText == null){
                CommandText = "";
            }

            if(Params is System.DBNull){
                Params = "";
            }

            object[] tmp;
            
            if(Params is object[] && !(Params is System.DBNull)){
                tmp = (object[])Params;
            }
            else{
                tmp = new object[1];
                tmp[0] = Params;
            }

            try
            {
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref tmp, ref OwnerData);
                // On each successful path Params is handed back as an empty string, so values the
                // service writes into tmp never reach the caller.
                Params = "";
                return result;
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                // An exception thrown here or by InicializaServer leaves the method unwrapped,
                // since the sibling catch clauses do not handle it.
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref tmp, ref OwnerData);
                Params = "";
                return result;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object result = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref tmp, ref OwnerData);
                Params = "";
                return result;
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// A DBNull Data is sent as a one-element array holding an empty string; any other value is
        /// cast to object[]. That cast runs before the try, so a non-array Data reaches the caller
        /// as InvalidCastException rather than COMException. A connection error is retried once,
        /// while a timeout is reported at once.
        /// </summary>
        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] tmp;
            
            if(!(Data is System.DBNull)){
                tmp = (object[])Data;
            }
            else{
                tmp = new object[1];
                tmp[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, tmp);
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, tmp);
            }
            catch (TimeoutException err)
            {
                throw new COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// A connection error rebuilds the session and asks once more; a timeout is reported
        /// without reconnecting.
        /// </summary>
        public object AS_GetProviderNames()
        {
            try
            {
                return com.AS_GetProviderNames();
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
            catch (TimeoutException err)
            {
                throw new COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Uses the same rule as AS_GetProviderNames: a connection error rebuilds the session and
        /// sends once more, while a timeout does not.
        /// </summary>
        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
            catch (TimeoutException err)
            {
                throw new COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Row is forwarded as it is, with none of the DBNull or array conversion that
        /// AS_DataRequest applies to Data.
        /// </summary>
        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
            catch (TimeoutException err)
            {
                throw new COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }

        /// <summary>
        /// Never reconnects. A connection error is reported with its own message and no type name,
        /// and the command is not sent again.
        /// </summary>
        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (CommunicationException err)
            {
                throw new COMException(err.Message);
            }
            catch (TimeoutException err)
            {
                throw new COMException(err.GetType().FullName + Message);
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + err.Message);
            }
        }
        #endregion

        #region Métodos propios de la clase KNmLiesp
        /// <summary>
        /// Saves the login input before the call, even when the call then fails, so a later
        /// InicializaServer replays the latest attempt. p_data_in must be an object[] or null; any
        /// other type fails the cast and surfaces as COMException. A connection error or timeout is
        /// not thrown: the method returns 0, sets p_data_out to the boxed integer 0 and puts the
        /// exception message in p_txtError.
        /// </summary>
        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                g_data_in = p_data_in;
                object[] dataOut;
                int result = com.ProgramLogin((object[])p_data_in, out dataOut, out p_txtError);
                p_data_out = dataOut;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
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
        /// A DBNull input is sent as a one-element array holding an empty string. Anything else is
        /// cast to object[] before the try, so a wrong type escapes as InvalidCastException. No
        /// failure is retried, and connection errors and timeouts both report the inactivity text.
        /// </summary>
        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] tmp;
            
            if(pDataIN is System.DBNull){
                tmp = new object[1];
                tmp[0] = "";
            }
            else{
                tmp = (object[])pDataIN;
            }

            try
            {
                object[] dataOut;
                int result = com.Generic(tmp, out dataOut);
                pDataOUT = dataOut;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException ex)
            {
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

        /// <summary>
        /// None of the custom methods from here to AsignaEmpresa reconnect. Each failure is
        /// rethrown as COMException, and only service faults keep their own message without a type
        /// name.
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

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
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
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }

        /// <summary>
        /// pArrPrograma is cast inside the try, so a value that is neither object[] nor null
        /// becomes a COMException led by the InvalidCastException type name.
        /// </summary>
        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                object[] dataOut;
                com.BuscarPathProgramaArreglo((object[])pArrPrograma, pStParams, pStTipUsua, pStCodUsua, out dataOut);
                pDataOUT = dataOut;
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
        /// Returns the service's integer unchanged; pDataIN follows the same cast rule as in
        /// BuscarPathProgramaArreglo.
        /// </summary>
        public int GenerarRMT(object pDataIN)
        {
            try
            {
                return com.GenerarRMT((object[])pDataIN);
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
        /// The cast of pDataIN runs inside the try, so a wrong type is reported as COMException
        /// like any other failure.
        /// </summary>
        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                com.AsignaEmpresa((object[])pDataIN);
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
        /// The only custom method that reconnects. A connection error logs in again and runs the SQL
        /// a second time. A timeout logs in again but does not resend, since the statement may
        /// already have run on the server.
        /// </summary>
        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] dataOut;
                int result = com.EjecutarSQL((object[])pDataIN, out dataOut, out pStError);
                pDataOUT = dataOut;
                return result;
            }
            catch (FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (CommunicationException)
            {
                InicializaServer();
                object[] dataOut;
                // After the resend, pDataOUT and pStError hold only this second call's outputs.
                int result = com.EjecutarSQL((object[])pDataIN, out dataOut, out pStError);
                pDataOUT = dataOut;
                return result;
            }
            catch (TimeoutException ex)
            {
                InicializaServer();
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + ex.Message);
            }
        }
        #endregion

        #region IDisposable Members

        void OnChannelFaulted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Closing a faulted channel throws, so a faulted channel is aborted instead. The field
        /// still refers to the channel afterwards, and nothing in this class disposes more than
        /// this one channel.
        /// </summary>
        public void Dispose()
        {
            if (null != com)
            {
                if (((IClientChannel)com).State == CommunicationState.Faulted)
                {
                    ((IClientChannel)com).Abort();
                }
                else{
                    ((IClientChannel)com).Close();
                }
            }
        }

        #endregion
    }
    #endregion
}
