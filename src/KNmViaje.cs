/*
 * Exposes a remote service to COM clients by forwarding each call to a sessionful WCF channel. The
 * service contract carries Midas IAppServer provider calls plus several other operations.
 * Set_Appserver must run first to create the channel, and ProgramLogin then opens the session;
 * ProgramLogin's input is kept so the session can be rebuilt later. Each method converts
 * variant-style object arguments into object[] where the contract needs it, calls the channel, and
 * turns WCF and other exceptions into COMException. Some methods recover from a lost connection by
 * rebuilding the channel, replaying the login and retrying the call once; the others fail at once.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.ServiceModel;
using System.Runtime.InteropServices;
using KNmViajeBD.ServiceReference;
using KactusDiscovery;

namespace KNmViajeBD
{
    /// <summary>
    /// COM clients bind to this interface by its fixed Guid. As a dual interface, its vtable
    /// follows the order in which the methods are declared, so reordering, removing or inserting
    /// members breaks already compiled callers.
    /// </summary>
    [ComVisible(true)]
    [Guid("F7781B87-89C7-49C0-B5C3-C81C22791DBA")]
    public interface IKNmViaje
    {
        void Set_Appserver(string valueA, string valueB);
        int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError);
        int Generic(object pDataIN, out object pDataOUT);
        DateTime BuscarFechaServidor();
        void ActualizarSalidas(string pStCodProg);
        void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT);
        int GenerarRMT(object pDataIN);
        void AsignaEmpresa(object pDataIN);
        int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError);
    }


    /// <summary>
    /// AutoDual exposes every public member through a generated class interface, including the
    /// Midas IAppServer members. The ProgId lets late-bound clients create the object by name.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [Guid("3C2D9FEC-54E9-4E41-B3F2-2A82E08B952D")]
    [ProgId("KNmViajeBD.KNmViaje")]
    public class KNmViaje : IKNmViaje, Midas.IAppServer, IDisposable
    {
        /// <summary>
        /// Null until Set_Appserver runs. Inside the try blocks every operation dereferences it, so
        /// calling one first gives a COMException whose text starts with
        /// "System.NullReferenceException".
        /// </summary>
        private IKNmViajeWCF com;
        /// <summary>
        /// Kept so InicializaServer can replay the same login on a new channel. The contract
        /// requires a session, so a new channel starts with no login.
        /// </summary>
        private object g_data_in;
        /// <summary>
        /// Receive the outputs of the replayed login. They are overwritten on every reconnect, and
        /// g_Txterror becomes the text of the COMException when the replay fails.
        /// </summary>
        private object g_data_out;
        private string g_Txterror;
        private string g_host, g_port;

        /// <summary>
        /// Fixed Spanish text telling the user the inactivity time was exceeded and to log in
        /// again. Several catch blocks append it to the exception type name.
        /// </summary>
        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public KNmViaje() { }

        /// <summary>
        /// Rebuilds the channel from the last Set_Appserver values and replays the last
        /// ProgramLogin input, so both must have been called before any retry path runs. A result
        /// of 1 from ProgramLogin, which a communication failure during the replay also gives, is
        /// treated as a failed login.
        /// </summary>
        private void InicializaServer()
        {
            Set_Appserver(g_host, g_port);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        /// <summary>
        /// The host (valueA) and port (valueB) are kept so InicializaServer can build a fresh channel
        /// after the session is lost. Each call replaces com with a new channel and aborts the old one.
        /// </summary>
        public void Set_Appserver(string valueA, string valueB)
        {            
            g_host = valueA;
            g_port = valueB;
            
            // The new wrapper is built before the old channel is aborted. If construction throws,
            // com still points at the previous channel.
            ServiceWrapper<IKNmViajeWCF> myserviceWrapper = new ServiceWrapper<IKNmViajeWCF>(valueA, valueB);

            // WCF client channels implement IClientChannel, which is why the cast works. Abort is
            // used rather than Close so that a faulted channel does not throw here.
            if (com != null) ((IClientChannel)com).Abort();
            com = myserviceWrapper.Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// A faulted WCF channel throws on Close, so it is aborted instead. Channels replaced by
        /// Set_Appserver were already aborted there.
        /// </summary>
        public void Dispose()
        {
            if( com != null ){
				if( ((IClientChannel)com).State == CommunicationState.Faulted ){
					((IClientChannel)com).Abort();
				}else{
					((IClientChannel)com).Close();
				}
			}
		}

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            try
            {
                // A connection loss or a timeout triggers one reconnect and retry; a server fault
                // does not.
                object p = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value, which COM interop marshals as a Null
                // variant instead of an Empty one.
                return (p == null) ? DBNull.Value : p;
            }
                catch (System.ServiceModel.FaultException ex)
            {
                // FaultException derives from CommunicationException, so this clause must stay
                // ahead of the CommunicationException clause. Otherwise a server-side fault would
                // cause a reconnect and a repeated call.
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // The retry runs inside the catch block, outside the try. A second communication
                // failure or timeout therefore reaches the caller as the raw WCF exception, not as
                // a COMException.
                InicializaServer();
                object p = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (p == null) ? DBNull.Value : p;
            }
                catch (TimeoutException)
            {
                InicializaServer();
                object p = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return (p == null) ? DBNull.Value : p;
            }
            catch (Exception e)
            {
                // The type name and message are joined with no separator, for example
                // "System.InvalidCastException" followed directly by the message text.
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData)
        {
            /* A las librerías descentralizadas NO se copian los enviados desde la aplicación por lo que no permite asignar un value al arreglo [Params]. */
            if (CommandText == null) CommandText = "";
            // Worked cases: DBNull becomes "", which is not an array, so it is wrapped as [""]. An
            // object[] such as {1, 2} is passed through unchanged. Any other single value v is
            // sent as [v].
            if (Params is DBNull) Params = "";
            object[] ObjParams;

            if (Params is object[] && !(Params is DBNull))
            {
                ObjParams = (object[])Params;
            }
            else
            {
                ObjParams = new object[1];
                ObjParams[0] = Params;
            }
            
            try
            {
                object p = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ObjParams, ref OwnerData);
                // The server may change ObjParams by reference, but the caller's Params is always
                // reset to "". No parameter values come back through this argument.
                Params = "";
                return p;
            }
                catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer(); 
                object p = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ObjParams, ref OwnerData);
                Params = "";
                return p;
            }
                catch (TimeoutException)
            {
                InicializaServer();
                object p = com.AS_GetRecords(ProviderName, Count, out RecsOut, Options, CommandText, ref ObjParams, ref OwnerData);
                Params = "";
                return p;
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data)
        {
            object[] aData;

            // Any value that is not DBNull is cast to object[]. A null Data therefore reaches the
            // server as a null array. Because the cast is outside the try, a non-array value
            // escapes as InvalidCastException.
            if (!(Data is DBNull))
            {
                aData = (object[])Data;
            }
            else
            {
                aData = new object[1];
                aData[0] = "";
            }

            try
            {
                return com.AS_DataRequest(ProviderName, aData);
            }
                catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // Unlike AS_ApplyUpdates and AS_GetRecords, this method retries only after a
                // communication failure. A timeout is reported straight away with the inactivity
                // message.
                InicializaServer();
                return com.AS_DataRequest(ProviderName, aData);
            }
                catch (TimeoutException ex)
            {
                // The caller sees the exception type name followed directly by the inactivity
                // message, for example "System.TimeoutException" and then the Spanish text.
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetProviderNames()
        {
            try
            {
                // Same recovery pattern as AS_DataRequest: reconnect and retry once on a
                // communication failure, and fail immediately on a timeout.
                return com.AS_GetProviderNames();
            }
                catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_GetProviderNames();
            }
                catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            try
            {
                // OwnerData travels by reference to the server and back to the COM caller
                // unchanged in form.
                return com.AS_GetParams(ProviderName, ref OwnerData);
            }
                catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return  com.AS_GetParams(ProviderName, ref OwnerData);
            }
                catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            try
            {
                // Row is forwarded as is, without the DBNull-to-array conversion applied in
                // AS_DataRequest.
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
                catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            }
                catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
            }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            try
            {
                // Params is passed through by reference as a plain object. Here it is not wrapped
                // into object[] as in AS_GetRecords, and whatever the server writes to it goes
                // back to the caller.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
                
            }
                catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
                catch (System.ServiceModel.CommunicationException ex)
            {
                // No reconnect is attempted for this operation. A communication failure is
                // reported with only its own message, without the type name.
                throw new COMException(ex.Message);
            }
                catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message);
            }
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError)
        {
            try
            {
                // Stored before the cast and the call so that a later InicializaServer replays
                // exactly the value the caller passed.
                g_data_in = p_data_in;
                object[] aData_IN = (object[])p_data_in;
                object[] aData_OUT;

                // The return code comes from the server. In the catch blocks below, 1 is also used
                // locally to signal a transport failure.
                int p = com.ProgramLogin(aData_IN, out aData_OUT, out p_txtError);
                p_data_out = aData_OUT;
                return p;
            }
                catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // On a transport failure the result is the boxed integer 0 rather than an array,
                // together with code 1 and the exception text. When called from InicializaServer,
                // that text becomes the thrown COMException.
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (TimeoutException ex)
            {
                p_data_out = 0;
                p_txtError = ex.Message;
                return 1;
            }
            catch (Exception e)
            {
                throw new COMException(e.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT)
        {
            object[] arrParametros;

            // DBNull is replaced by the one-element array [""]. Any other value is cast before the
            // try, so a non-array value escapes as InvalidCastException.
            if (pDataIN is DBNull)
            {
                arrParametros = new object[1];
                arrParametros[0] = "";
            }
            else
            {
                arrParametros = (object[])pDataIN;
            }

            try
            {
                object[] aData_OUT;

                int p = com.Generic(arrParametros, out aData_OUT);
                pDataOUT = aData_OUT;
                return p;
            }
                catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // There is no retry: losing the connection here always ends in the inactivity
                // message, so the client has to log in again itself.
                throw new COMException(ex.GetType().FullName + Message); 
            }
                catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + e.Message); 
            }
        }

        public DateTime BuscarFechaServidor()
        {
            try
            {
                return com.BuscarFechaServidor();

            }
                catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                // These methods separate the type name from the message with two spaces, unlike
                // the AS_ methods, which use no separator.
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
                catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            try
            {
                com.ActualizarSalidas(pStCodProg);

            }
                catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
                catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT)
        {
            try
            {
                // This cast is inside the try, so a non-array argument comes back as a
                // COMException whose text begins with "System.InvalidCastException".
                object[] arrParametros = (object[])pArrPrograma;
                object[] aData_OUT;

                com.BuscarPathProgramaArreglo(arrParametros, pStParams, pStTipUsua, pStCodUsua, out aData_OUT);
                pDataOUT = aData_OUT;
            }
                catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
                catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int GenerarRMT(object pDataIN)
        {
            try
            {
                // The integer result comes straight from the server. No code is mapped or checked
                // on this side.
                object[] arrParametros = (object[])pDataIN;

                return com.GenerarRMT(arrParametros);
            }
                catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
                catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN)
        {
            try
            {
                object[] arrParametros = (object[])pDataIN;
                // There is no reconnect on failure. A lost session surfaces as the inactivity
                // message, and the caller must log in again.
                com.AsignaEmpresa(arrParametros);
            }
                catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
                catch (TimeoutException ex)
            {
                throw new COMException(ex.GetType().FullName + "  " + Message);
            }
            catch (Exception e)
            {
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError)
        {
            try
            {
                object[] arrParametros = (object[])pDataIN;
                object[] aData_OUT;

                // Along with AS_ApplyUpdates and AS_GetRecords, this is one of three operations
                // that reconnect and retry on both communication failures and timeouts.
                int p = com.EjecutarSQL(arrParametros, out aData_OUT, out pStError);
                pDataOUT = aData_OUT;
                return p;
            }
                catch (System.ServiceModel.FaultException ex)
            {
                throw new COMException(ex.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                InicializaServer();

                // The array is cast again because locals declared inside the try block are not in
                // scope in the catch block. If the retry fails again, the exception escapes
                // without being wrapped.
                object[] arrParametros = (object[])pDataIN;
                object[] aData_OUT;

                int p = com.EjecutarSQL(arrParametros, out aData_OUT, out pStError);
                pDataOUT = aData_OUT;
                return p;
            }
                catch (TimeoutException)
            {
                InicializaServer();

                object[] arrParametros = (object[])pDataIN;
                object[] aData_OUT;

                int p = com.EjecutarSQL(arrParametros, out aData_OUT, out pStError);
                pDataOUT = aData_OUT;
                return p;
            }
            catch (Exception e)
            {
                // This clause also covers the cast of pDataIN in the try. A non-array input gives
                // "System.InvalidCastException" followed by two spaces and the message.
                throw new COMException(e.GetType().FullName + "  " + e.Message);
            }
        }
    }
}
