// Stand-in for the remote application service, which can't be had here. It keeps its providers'
// rows in memory while it runs, keeps no database and runs no SQL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using KNmLiespBD.ServiceReference;

namespace KNmLiespService
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.PerSession, IncludeExceptionDetailInFaults = true)]
    public class KNmLiespWCF : IKNmLiespWCF
    {
        /// <summary>
        /// Rows of each provider, shared by every session.
        /// </summary>
        static readonly Dictionary<string, List<string>> providers = new Dictionary<string, List<string>>();

        string user;
        string company;

        void CheckLogin()
        {
            if (user == null) { throw new FaultException("Debe iniciar sesión antes de esta operación"); }
        }

        List<string> Rows(string ProviderName)
        {
            CheckLogin();
            List<string> rows;
            if (!providers.TryGetValue(ProviderName, out rows)) { providers[ProviderName] = rows = new List<string>(); }
            return rows;
        }

        public object AS_ApplyUpdates(string ProviderName, object Delta, int MaxErrors, out int ErrorCount, ref object OwnerData)
        {
            lock (providers) { Rows(ProviderName).Add(Convert.ToString(Delta)); }
            ErrorCount = 0;
            return null;
        }

        public object AS_GetRecords(string ProviderName, int Count, out int RecsOut, int Options, string CommandText, ref object[] Params, ref object OwnerData)
        {
            lock (providers)
            {
                string text = Convert.ToString(Params[0]);
                var found = Rows(ProviderName).Where(row => row.Contains(text));
                var rows = (Count >= 0 ? found.Take(Count) : found).ToArray();
                RecsOut = rows.Length;
                return string.Join("\n", rows);
            }
        }

        public object AS_DataRequest(string ProviderName, object[] Data)
        {
            CheckLogin();
            return string.Join(",", Data);
        }

        public object AS_GetProviderNames()
        {
            lock (providers)
            {
                CheckLogin();
                return string.Join(",", providers.Where(p => p.Value.Count > 0).Select(p => p.Key));
            }
        }

        public object AS_GetParams(string ProviderName, ref object OwnerData)
        {
            lock (providers) { return Rows(ProviderName).Count; }
        }

        public object AS_RowRequest(string ProviderName, object Row, int RequestType, ref object OwnerData)
        {
            lock (providers) { return Rows(ProviderName)[Convert.ToInt32(Row)]; }
        }

        public void AS_Execute(string ProviderName, string CommandText, ref object Params, ref object OwnerData)
        {
            lock (providers) { Params = Rows(ProviderName).RemoveAll(row => row.Contains(CommandText)); }
        }

        public int ProgramLogin(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            string name = pDataIN != null && pDataIN.Length > 0 ? Convert.ToString(pDataIN[0]) : "";
            pDataOUT = null;
            if (name == "")
            {
                pStError = "El usuario es obligatorio";
                return 1;
            }
            user = name;
            pDataOUT = new object[] { user };
            pStError = "";
            return 0;
        }

        public int Generic(object[] pDataIN, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pDataIN;
            return pDataIN.Length;
        }

        public DateTime BuscarFechaServidor()
        {
            CheckLogin();
            return DateTime.Now;
        }

        public void ActualizarSalidas(string pStCodProg)
        {
            CheckLogin();
            Console.WriteLine(user + " sale de " + pStCodProg);
        }

        public void BuscarPathProgramaArreglo(object[] pArrPrograma, string pStParams, string pStTipUsua, string pStCodUsua, out object[] pDataOUT)
        {
            CheckLogin();
            pDataOUT = pArrPrograma.Select(code => (object)(company + "/" + code + " " + pStParams)).ToArray();
        }

        public int GenerarRMT(object[] pDataIN)
        {
            CheckLogin();
            return pDataIN.Length;
        }

        public void AsignaEmpresa(object[] pDataIN)
        {
            CheckLogin();
            company = Convert.ToString(pDataIN[0]);
        }

        public int EjecutarSQL(object[] pDataIN, out object[] pDataOUT, out string pStError)
        {
            pStError = "";
            return Generic(pDataIN, out pDataOUT);
        }
    }
}
