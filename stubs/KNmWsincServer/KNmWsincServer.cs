// Stand-in for the Kactus application server: a plain WCF service of the contract IKNmWsincWCF whose answers
// are built from each call's own input, so that KNmWsinc can run against it. It keeps no data.
using System;
using System.Linq;
using System.ServiceModel;
using KNmWsincBD.ServiceReference;

namespace KNmWsincServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmWsincServer : IKNmWsincWCF
    {
        private static string[] proveedores = new string[0];
        private bool sesionIniciada;

        public static void Main(string[] args)
        {
            ServiceHost host = Abrir(args[0], args.Skip(1).ToArray());
            Console.WriteLine("Escuchando en net.tcp://" + args[0] + "/KNmWsincWCF");
            Console.ReadLine();
            host.Close();
        }

        public static ServiceHost Abrir(string direccion, string[] nombresProveedores)
        {
            proveedores = nombresProveedores;
            ServiceHost host = new ServiceHost(typeof(KNmWsincServer));
            host.AddServiceEndpoint(typeof(IKNmWsincWCF), new NetTcpBinding(SecurityMode.Transport), "net.tcp://" + direccion + "/KNmWsincWCF");
            host.Open();
            return host;
        }

        private static string Texto(object valor)
        {
            object[] lista = valor as object[];
            if (lista != null)
                return "{" + string.Join(", ", lista.Select(Texto)) + "}";
            byte[] bytes = valor as byte[];
            if (bytes != null)
                return "byte[" + bytes.Length + "]";
            if (valor is string)
                return "\"" + valor + "\"";
            return valor == null ? "null" : valor.ToString();
        }

        private void Recibido(string operacion, bool requiereSesion, params object[] argumentos)
        {
            Console.WriteLine(operacion + "(" + string.Join(", ", argumentos.Select(Texto)) + ")");
            if (requiereSesion && !sesionIniciada)
                throw new FaultException("Sesion no iniciada");
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            Recibido("ProgramLogin", false, (object)pDataIN);
            string usuario = pDataIN != null && pDataIN.Length > 0 ? pDataIN[0] as string : null;
            if (string.IsNullOrEmpty(usuario))
            {
                pDataOUT = null;
                pStError = "Usuario requerido";
                return 1;
            }
            sesionIniciada = true;
            pDataOUT = new object[] { usuario };
            pStError = "";
            return 0;
        }

        public DateTime BuscarFechaServidor()
        {
            Recibido("BuscarFechaServidor", false);
            return DateTime.Now;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            Recibido("Generic", true, (object)pDataIN);
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        private int Devolver(string operacion, object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            Recibido(operacion, true, (object)pDataIn);
            pDataOut = pDataIn;
            pStError = "";
            return 0;
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            return Devolver("EjecutarSQL", pDataIN, out pDataOUT, out pStError);
        }

        public int Procesar(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Devolver("Procesar", pDataIn, out pDataOut, out pStError);
        }

        public int ProcesarCXP(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Devolver("ProcesarCXP", pDataIn, out pDataOut, out pStError);
        }

        public int ProcesarPresup(object[] pDataIn, out object[] pDataOut, out string pStError)
        {
            return Devolver("ProcesarPresup", pDataIn, out pDataOut, out pStError);
        }

        public int GenerarRMT(object[] pDataIN)
        {
            Recibido("GenerarRMT", true, (object)pDataIN);
            return pDataIN.Length;
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            Recibido("BuscarPathProgramaArreglo", true, pArrPrograma, pStParams, pStTipUsua, pStCodUsua);
            pDataOUT = pArrPrograma;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            Recibido("AsignaEmpresa", true, (object)pDataIN);
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            Recibido("ActualizarSalidas", true, pStCodProg);
        }

        public object AS_GetProviderNames()
        {
            Recibido("AS_GetProviderNames", true);
            return string.Join(";", proveedores);
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            Recibido("AS_GetRecords", true, ProviderName, Count, Options, CommandText, Params, OwnerData);
            RecsOut = Count;
            return ProviderName + ":" + CommandText + ":" + string.Join(",", Params);
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            Recibido("AS_ApplyUpdates", true, ProviderName, Delta, MaxErrors, OwnerData);
            ErrorCount = 0;
            return Delta;
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            Recibido("AS_DataRequest", true, ProviderName, Data);
            return Data[0];
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            Recibido("AS_RowRequest", true, ProviderName, Row, RequestType, OwnerData);
            return Row;
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            Recibido("AS_GetParams", true, ProviderName, OwnerData);
            return ProviderName;
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            Recibido("AS_Execute", true, ProviderName, CommandText, Params, OwnerData);
        }
    }
}
