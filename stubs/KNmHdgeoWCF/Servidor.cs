// Stand-in for the Kactus application server: implements IKNmHdgeoWCF over net.tcp,
// with one in-memory SQLite database for the process, so that KNmHdgeo can run here.
// Start: mono KNmHdgeoWCF.exe PORT USER=PASSWORD...
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Description;
using System.ServiceModel.Dispatcher;
using System.Threading;
using System.Xml;
using Mono.Data.Sqlite;
using KNmHdgeoBD.ServiceReference;

namespace KNmHdgeoWCF {

    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession)]
    public class Servidor : IKNmHdgeoWCF {
        static readonly SqliteConnection db = new SqliteConnection("Data Source=:memory:");
        static readonly Dictionary<string, string> usuarios = new Dictionary<string, string>();

        string usuario;
        string empresa = "";

        static void Main(string[] args) {
            foreach (string par in args.Skip(1)) {
                string[] p = par.Split(new char[] { '=' }, 2);
                usuarios[p[0]] = p[1];
            }
            db.Open();
            foreach (string tabla in new string[] { "salidas(programa, usuario, empresa, fecha)", "programas(codigo PRIMARY KEY, ruta)", "rmt(id INTEGER PRIMARY KEY, usuario, empresa, datos)" })
                Consultar("CREATE TABLE " + tabla, new object[0], 0);

            string direccion = "net.tcp://127.0.0.1:" + args[0] + "/KNmHdgeoWCF";
            ServiceHost host = new ServiceHost(typeof(Servidor));
            ServiceEndpoint ep = host.AddServiceEndpoint(typeof(IKNmHdgeoWCF), new NetTcpBinding(SecurityMode.None), direccion);
            foreach (OperationDescription op in ep.Contract.Operations) {
                op.Behaviors.Remove<DataContractSerializerOperationBehavior>();
                op.Behaviors.Add(new Serializador(op));
            }
            host.Open();
            foreach (ChannelDispatcher cd in host.ChannelDispatchers)
                cd.ErrorHandlers.Add(new ManejadorErrores());
            Console.WriteLine("KNmHdgeoWCF escuchando en " + direccion);
            Thread.Sleep(Timeout.Infinite);
        }

        // Runs sql with parametros bound to its ? marks; at most max rows when max > 0.
        static object[] Consultar(string sql, object[] parametros, int max) {
            lock (db) {
                using (SqliteCommand cmd = new SqliteCommand(sql, db)) {
                    foreach (object valor in parametros.Take(sql.Count(c => c == '?')))
                        cmd.Parameters.Add(new SqliteParameter { Value = valor });
                    List<object> filas = new List<object>();
                    using (SqliteDataReader r = cmd.ExecuteReader()) {
                        while ((max <= 0 || filas.Count < max) && r.Read()) {
                            object[] fila = new object[r.FieldCount];
                            r.GetValues(fila);
                            filas.Add(fila.Select(v => v is DBNull ? null : v).ToArray());
                        }
                    }
                    return filas.ToArray();
                }
            }
        }

        void Ingresado() {
            if (usuario == null)
                throw new FaultException("Sesión sin ingreso: llame primero a ProgramLogin");
        }

        static string Tabla(string ProviderName) {
            return "\"" + ProviderName + "\"";
        }

        static object[] Columnas(string ProviderName) {
            object[] filas = Consultar("PRAGMA table_info(" + Tabla(ProviderName) + ")", new object[0], 0);
            if (filas.Length == 0)
                throw new FaultException("Proveedor desconocido: " + ProviderName);
            return filas.Select(f => ((object[])f)[1]).ToArray();
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData) {
            Ingresado();
            List<object> errores = new List<object>();
            foreach (object[] fila in (object[])Delta) {
                try {
                    Consultar("INSERT OR REPLACE INTO " + Tabla(ProviderName) + " VALUES (" + string.Join(",", fila.Select(v => "?")) + ")", fila, 0);
                } catch (SqliteException err) {
                    errores.Add(err.Message);
                    if (MaxErrors >= 0 && errores.Count > MaxErrors)
                        break;
                }
            }
            ErrorCount = errores.Count;
            return errores.Count == 0 ? null : errores.ToArray();
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData) {
            Ingresado();
            string sql = CommandText == "" ? "SELECT * FROM " + Tabla(ProviderName) : CommandText;
            object[] filas = Consultar(sql, Params ?? new object[0], Count);
            RecsOut = filas.Length;
            return filas;
        }

        public object AS_DataRequest(string ProviderName, object[] Data) {
            Ingresado();
            return Data;
        }

        public object AS_GetProviderNames() {
            Ingresado();
            return Consultar("SELECT name FROM sqlite_master WHERE type = 'table'", new object[0], 0).Select(f => ((object[])f)[0]).ToArray();
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData) {
            Ingresado();
            return Columnas(ProviderName);
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData) {
            Ingresado();
            object[] filas = Consultar("SELECT * FROM " + Tabla(ProviderName) + " WHERE " + Tabla((string)Columnas(ProviderName)[0]) + " = ?", new object[] { Row }, 1);
            return filas.Length == 0 ? null : filas[0];
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData) {
            Ingresado();
            Consultar(CommandText, Params as object[] ?? new object[] { Params }, 0);
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError) {
            string clave;
            string nombre = Convert.ToString(pDataIN[0]);
            if (usuarios.TryGetValue(nombre, out clave) && clave == Convert.ToString(pDataIN[1])) {
                usuario = nombre;
                pDataOUT = new object[] { usuario };
                pStError = "";
                return 0;
            }
            pDataOUT = new object[0];
            pStError = "Usuario o clave incorrectos: " + nombre;
            return 1;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT) {
            Ingresado();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor() {
            Ingresado();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg) {
            Ingresado();
            Consultar("INSERT INTO salidas VALUES (?, ?, ?, ?)", new object[] { pStCodProg, usuario, empresa, DateTime.Now }, 0);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT) {
            Ingresado();
            pDataOUT = pArrPrograma.Select(codigo => {
                object[] filas = Consultar("SELECT ruta FROM programas WHERE codigo = ?", new object[] { codigo }, 1);
                return filas.Length == 0 ? "" : ((object[])filas[0])[0] + " " + pStParams;
            }).ToArray<object>();
        }

        public int GenerarRMT(object[] pDataIN) {
            Ingresado();
            lock (db) {
                Consultar("INSERT INTO rmt (usuario, empresa, datos) VALUES (?, ?, ?)", new object[] { usuario, empresa, string.Join("|", pDataIN) }, 0);
                return Convert.ToInt32(((object[])Consultar("SELECT last_insert_rowid()", new object[0], 0)[0])[0]);
            }
        }

        public void AsignaEmpresa(object[] pDataIN) {
            Ingresado();
            empresa = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError) {
            Ingresado();
            try {
                pDataOUT = Consultar(Convert.ToString(pDataIN[0]), pDataIN.Skip(1).ToArray(), 0);
                pStError = "";
                return 0;
            } catch (SqliteException err) {
                pDataOUT = null;
                pStError = err.Message;
                return 1;
            }
        }
    }

    // Mono ignores [ServiceKnownType] on synchronous operations: this serializer knows object[].
    class Serializador : DataContractSerializerOperationBehavior {
        static readonly Type[] conocidos = { typeof(object[]) };

        public Serializador(OperationDescription op) : base(op) {
        }

        public override XmlObjectSerializer CreateSerializer(Type type, string name, string ns, IList<Type> knownTypes) {
            return new DataContractSerializer(type, name, ns, conocidos);
        }

        public override XmlObjectSerializer CreateSerializer(Type type, XmlDictionaryString name, XmlDictionaryString ns, IList<Type> knownTypes) {
            return new DataContractSerializer(type, name, ns, conocidos);
        }
    }

    // Mono sends faults without RelatesTo, which the client never matches: this one sets it.
    class ManejadorErrores : IErrorHandler {
        public bool HandleError(Exception error) {
            return true;
        }

        public void ProvideFault(Exception error, MessageVersion version, ref Message fault) {
            if (OperationContext.Current == null)
                return;
            MessageFault mf = MessageFault.CreateFault(new FaultCode("Sender"), new FaultReason(error.Message));
            fault = Message.CreateMessage(version, mf, null);
            fault.Headers.RelatesTo = OperationContext.Current.IncomingMessageHeaders.MessageId;
        }
    }
}
