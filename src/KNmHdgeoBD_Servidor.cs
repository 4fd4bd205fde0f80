using System;
using Midas;
using System.Runtime.InteropServices;
using KactusDiscovery;
using KNmHdgeoBD.ServiceReference;
using System.ServiceModel;

/*Imports pata midas*/

namespace KNmHdgeoBD {

    /// <summary>
    /// This is the COM-facing wrapper: each call forwards to the WCF channel in com and turns
    /// failures into COMException. AutoDual exposes members in declaration order, so reordering
    /// them changes the layout that early-bound clients see.
    /// </summary>
    [Guid("BE22491C-8A35-4FEA-A68B-8024D008F692")]
    [ProgId("KNmHdgeoBD.KNmHdgeo")]
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public class KNmHdgeo: KNmHdgeoBD.IAppGateway, Midas.IAppServer, IDisposable {
        /// <summary>
        /// This is null until Set_Appserver runs; earlier calls fail with a NullReferenceException
        /// that the general catch rewraps as COMException.
        /// </summary>
        IKNmHdgeoWCF com;

        /// <summary>
        /// The last login input, server and port are kept so InicializaServer can rebuild the
        /// channel and log in again after a dropped connection.
        /// </summary>
        private object g_data_in;
        private object g_data_out;
        private string g_Txterror;

        private string g_servidor;
        private string g_puerto;

        string Message = "El tiempo de inactividad ha sido superado, por favor ingrese nuevamente";

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) {
            // FaultException derives from CommunicationException, so its catch must stay first, or
            // service faults would trigger a reconnect and retry instead of being reported.
            try {
                object ret = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                // A null result is returned as DBNull.Value so the COM caller receives a Null
                // variant rather than Empty.
                return ret == null ? DBNull.Value : ret;
            } catch (FaultException err) {
                throw new COMException(err.Message);
            } catch (System.ServiceModel.CommunicationException) {
                // This reconnects and retries once. The retry sits inside the catch, so a second
                // failure leaves as the raw WCF exception, not a COMException; a failed re-login
                // throws COMException first.
                InicializaServer();
                object ret2 = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return ret2 == null ? DBNull.Value : ret2;
            } catch (TimeoutException) {
                InicializaServer();
                object ret2 = com.AS_ApplyUpdates(ProviderName, Delta, MaxErrors, out ErrorCount, ref OwnerData);
                return ret2 == null ? DBNull.Value : ret2;
            } catch (Exception er3) {
                throw new COMException(er3.GetType().FullName + er3.Message);
            }
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object Params, ref object OwnerData) {
            int pRecsOut = 0;
            // Null CommandText and DBNull Params are normalised before forwarding; a non-array
            // Params is wrapped, so Params = 5 gives {5} and DBNull gives {""}.
            if (CommandText == null)
                CommandText = "";
            if (Params is DBNull)
                Params = "";

            object[] aParams;
            if (Params is object[] && !(Params is DBNull))
                aParams = (object[])Params;
            else {
                aParams = new object[1];
                aParams[0] = Params;
            }
            try {
                object ret = com.AS_GetRecords(ProviderName, Count, out pRecsOut, Options, CommandText, ref aParams, ref OwnerData);
                RecsOut = pRecsOut;
                // Params is always handed back as an empty string; values the service writes into
                // aParams are not returned to the caller.
                Params = "";
                return ret;
            } catch (FaultException err) {
                throw new COMException(err.Message);
            } catch (System.ServiceModel.CommunicationException) {
                InicializaServer();
                object ret2 = com.AS_GetRecords(ProviderName, Count, out pRecsOut, Options, CommandText, ref aParams, ref OwnerData);
                RecsOut = pRecsOut;
                Params = "";
                return ret2;
            } catch (TimeoutException) {
                InicializaServer();
                object ret2 = com.AS_GetRecords(ProviderName, Count, out pRecsOut, Options, CommandText, ref aParams, ref OwnerData);
                RecsOut = pRecsOut;
                Params = "";
                return ret2;
            } catch (Exception er3) {
                throw new COMException(er3.GetType().FullName + er3.Message);
            }
        }

        public object AS_DataRequest(string ProviderName, object Data) {
            object[] aArg;
            // The cast runs before the try, so a Data that is neither an array nor DBNull surfaces
            // as InvalidCastException, not COMException. DBNull becomes {""}.
            if (!(Data is DBNull))
                aArg = (object[])Data;
            else {
                aArg = new object[1];
                aArg[0] = "";
            }
            try {
                return com.AS_DataRequest(ProviderName, aArg);
            } catch (FaultException err) {
                throw new COMException(err.Message);
            } catch (System.ServiceModel.CommunicationException) {
                InicializaServer();
                return com.AS_DataRequest(ProviderName, aArg);
            } catch (TimeoutException er2) {
                // Unlike ApplyUpdates and GetRecords, timeouts here are not retried; the caller
                // gets the inactivity Message.
                throw new COMException(er2.GetType().FullName + Message);
            } catch (Exception er3) {
                throw new COMException(er3.GetType().FullName + er3.Message);
            }
        }

        public object AS_GetProviderNames() {
            try {
                return com.AS_GetProviderNames();
            } catch (FaultException err) {
                throw new COMException(err.Message);
            } catch (System.ServiceModel.CommunicationException) {
                InicializaServer();
                return com.AS_GetProviderNames();
            } catch (TimeoutException er2) {
                throw new COMException(er2.GetType().FullName + Message);
            } catch (Exception er3) {
                throw new COMException(er3.GetType().FullName + er3.Message);
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData) {
            try {
                return com.AS_GetParams(ProviderName, ref OwnerData);
            } catch (FaultException err) {
                throw new COMException(err.Message);
            } catch (System.ServiceModel.CommunicationException) {
                InicializaServer();
                return com.AS_GetParams(ProviderName, ref OwnerData);
            } catch (TimeoutException er2) {
                throw new COMException(er2.GetType().FullName + Message);
            } catch (Exception er3) {
                throw new COMException(er3.GetType().FullName + er3.Message);
            }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) {
            try {
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            } catch (FaultException err) {
                throw new COMException(err.Message);
            } catch (System.ServiceModel.CommunicationException) {
                InicializaServer();
                return com.AS_RowRequest(ProviderName, Row, RequestType, ref OwnerData);
            } catch (TimeoutException er2) {
                throw new COMException(er2.GetType().FullName + Message);
            } catch (Exception er3) {
                throw new COMException(er3.GetType().FullName + er3.Message);
            }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) {
            try {
                // Execute never reconnects; communication failures are passed straight through
                // with their own message.
                com.AS_Execute(ProviderName, CommandText, ref Params, ref OwnerData);
            } catch (FaultException err) {
                throw new COMException(err.Message);
            } catch (System.ServiceModel.CommunicationException er) {
                throw new COMException(er.Message);
            } catch (TimeoutException er2) {
                throw new COMException(er2.GetType().FullName + Message);
            } catch (Exception er3) {
                throw new COMException(er3.GetType().FullName + er3.Message);
            }
        }

       public KNmHdgeo() {
            // Required for COM registration; otherwise, not used in the .NET infrastructure.
        }

        /// <summary>
        /// This rebuilds the channel from the stored server and port, then replays the stored
        /// login. A return of 1 means failure, including connection failures that ProgramLogin
        /// catches itself, so a failed reconnect ends here as a COMException carrying the error
        /// text.
        /// </summary>
        private void InicializaServer() {
            Set_Appserver(g_servidor, g_puerto);
            if (ProgramLogin(g_data_in, out g_data_out, out g_Txterror) == 1)
                throw new COMException(g_Txterror);
        }

        public void Set_Appserver(string pStServidor, string pStPuerto) {
            g_servidor = pStServidor;
            g_puerto = pStPuerto; 
            com = new ServiceWrapper<IKNmHdgeoWCF>(pStServidor, pStPuerto).Channel;
        }

        private void OnChannelFaulted(object sender, EventArgs e) {
        }

        public int ProgramLogin(object p_data_in, out object p_data_out, out string p_txtError) {



            try {
                // This is stored before the call, so even a login that fails is what
                // InicializaServer replays.
                g_data_in = p_data_in;
                object[] aData = (object[])p_data_in;
                object[] aSalida;
                int a = com.ProgramLogin(aData, out aSalida, out p_txtError);
                p_data_out = aSalida;
                
                return a;
            } catch (FaultException err) {
                throw new COMException(err.Message);
            } catch (System.ServiceModel.CommunicationException er) {
                // Connection failures during login come back as return value 1 with the message in
                // p_txtError, not as an exception; p_data_out is then a boxed 0, not an array.
                p_data_out = 0;
                p_txtError = er.Message;
                return 1;
            } catch (TimeoutException er2) {
                p_data_out = 0;
                p_txtError = er2.Message;
                return 1;            
            } catch (Exception err) {
                throw new COMException(err.Message);
            }
        }

        public int Generic(object pDataIN, out object pDataOUT) {
            object[] aData;
            // DBNull becomes {""}; the cast is outside the try, so any other non-array input
            // escapes as InvalidCastException.
            if (pDataIN is DBNull) {
                aData = new object[1];
                aData[0] = "";
            } else
                aData = (object[])pDataIN;

            try {
                object[] aSalida;
                int a = com.Generic(aData, out aSalida);
                pDataOUT = aSalida;
                return a;
            } catch (FaultException err) {
                throw new COMException(err.Message);
            } catch (System.ServiceModel.CommunicationException er) {
                // Generic does not reconnect; both transport errors return the inactivity Message.
                throw new COMException(er.GetType().FullName + Message);
            } catch (TimeoutException er2) {
                throw new COMException(er2.GetType().FullName + Message);
            } catch (Exception er3) {
                throw new COMException(er3.GetType().FullName + er3.Message);
            }
        }

        public DateTime BuscarFechaServidor() {
            try {
                return com.BuscarFechaServidor();
            } catch (FaultException err) {
                throw new COMException(err.Message);
            } catch (System.ServiceModel.CommunicationException er) {
                // These methods separate the exception type name from the text with two spaces;
                // the AS_ methods concatenate them directly.
                throw new COMException(er.GetType().FullName + "  " + Message);
            } catch (TimeoutException er2) {
                throw new COMException(er2.GetType().FullName + "  " + Message);
            } catch (Exception err) {
                throw new COMException(err.GetType().FullName + "  " + err.Message);
            }
        }

        public void ActualizarSalidas(string pStCodProg) {
            try {
                com.ActualizarSalidas(pStCodProg);
            } catch (FaultException err) {
                throw new COMException(err.Message);
            } catch (System.ServiceModel.CommunicationException er) {
                throw new COMException(er.GetType().FullName + "  " + Message);
            } catch (TimeoutException er2) {
                throw new COMException(er2.GetType().FullName + "  " + Message);
            } catch (Exception er3) {
                throw new COMException(er3.GetType().FullName + "  " + er3.Message);
            }
        }

        public void BuscarPathProgramaArreglo(object pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object pDataOUT) {
            try {
                object[] aData = (object[])pArrPrograma;
                object[] aSalida;
                com.BuscarPathProgramaArreglo(aData, pStParams, pStTipUsua, pStCodUsua, out aSalida);
                pDataOUT = aSalida;
            } catch (FaultException err) {
                throw new COMException(err.Message);
            } catch (System.ServiceModel.CommunicationException er) {
                throw new COMException(er.GetType().FullName + "  " + Message);
            } catch (TimeoutException er2) {
                throw new COMException(er2.GetType().FullName + "  " + Message);
            } catch (Exception er3) {
                throw new COMException(er3.GetType().FullName + "  " + er3.Message);
            }
        }

        public int GenerarRMT(object pDataIN) {
            try {
                object[] aData = (object[])pDataIN;
                return com.GenerarRMT(aData);
            } catch (FaultException err) {
                throw new COMException(err.Message);
            } catch (System.ServiceModel.CommunicationException er) {
                throw new COMException(er.GetType().FullName + "  " + Message);
            } catch (TimeoutException er2) {
                throw new COMException(er2.GetType().FullName + "  " + Message);
            } catch (Exception er3) {
                throw new COMException(er3.GetType().FullName + "  " + er3.Message);
            }
        }

        public void AsignaEmpresa(object pDataIN) {
            try {
                object[] aData = (object[])pDataIN;
                com.AsignaEmpresa(aData);
            } catch (FaultException err) {
                throw new COMException(err.Message);
            } catch (System.ServiceModel.CommunicationException er) {
                throw new COMException(er.GetType().FullName + "  " + Message);
            } catch (TimeoutException er2) {
                throw new COMException(er2.GetType().FullName + "  " + Message);
            } catch (Exception err) {
                throw new COMException(err.GetType().FullName + "  " + err.Message);
            }
        }

        public int EjecutarSQL(object pDataIN, out object pDataOUT, out string pStError) {
            try
            {
                object[] aData = (object[])pDataIN;
                object[] pSalida;
                int a = com.EjecutarSQL(aData, out pSalida, out pStError);
                pDataOUT = pSalida;
                return a;
            }
            catch (FaultException err)
            {
                throw new COMException(err.Message);
            }
            catch (System.ServiceModel.CommunicationException)
            {
                // This reconnects and retries once; the input is cast again because the aData from
                // the try block is out of scope here.
                InicializaServer();
                object[] aData = (object[])pDataIN;
                object[] pSalida;
                int a = com.EjecutarSQL(aData, out pSalida, out pStError);
                pDataOUT = pSalida;
                return a;
            }
            catch (TimeoutException)
            {
                InicializaServer();
                object[] aData = (object[])pDataIN;
                object[] pSalida;
                int a = com.EjecutarSQL(aData, out pSalida, out pStError);
                pDataOUT = pSalida;
                return a;
            }
            catch (Exception err)
            {
                throw new COMException(err.GetType().FullName + "  " + err.Message);
            }
        }

        /// <summary>
        /// Close on a faulted WCF channel throws, so a faulted channel is aborted instead. The cast
        /// relies on com being a WCF client proxy, which implements IClientChannel.
        /// </summary>
        public void Dispose() {
            if (com != null) {
                IClientChannel channel = (IClientChannel)com;
                if (channel.State == CommunicationState.Faulted)
                    channel.Abort();
                else
                    channel.Close();
            }
        }
    }
}
