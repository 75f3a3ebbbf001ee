/*
 * Wraps a COM object created from the ProgID GestoreProgetti.clsGestoreProgetti and calls its
 * methods late-bound by name through reflection. List calls get back a single pipe-separated
 * string, which is lowercased and split into a List<string>; attribute lookups return the raw
 * string. The COM object is created in the constructor and released in Dispose, so an instance
 * must be disposed after its last call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Reflection;
using Elvetia.Sylenor.Contract;

namespace DAO.ProjectsManager
{
    class GestoreProgetti : IDisposable
    {
        Type ole_gestoreprogettiType = null;
        object ole_gestoreprogetti = null;

        public GestoreProgetti()
        {
            // Throws if the ProgID is not registered, so no instance exists without its COM
            // object.
            ole_gestoreprogetti = Microsoft.VisualBasic.Interaction.CreateObject("GestoreProgetti.clsGestoreProgetti");
            ole_gestoreprogettiType = ole_gestoreprogetti.GetType();
        }

        public List<string> GetListaProgetti(string nomeprogetto, string codicefiscale)
        {
            // The same fiscal code fills both the second and third arguments of getListaProgetti.
            object[] objParams = {nomeprogetto, codicefiscale, codicefiscale};

            string listaprogetti = (string)ole_gestoreprogettiType.InvokeMember(
                                            "getListaProgetti", BindingFlags.InvokeMethod,
                                            null, ole_gestoreprogetti, objParams);
            List<string> elencoProgetti = new List<string>();
            // Example: "SOLE|Integrazione_Puglia" becomes ["sole", "integrazione_puglia"]; a null
            // or empty reply gives an empty list rather than one empty name.
            if (!string.IsNullOrEmpty(listaprogetti))
                elencoProgetti = Utils.StringToList(listaprogetti.ToLower().Split('|'));
            return elencoProgetti;
        }


        public List<string> GetListaProgettiAttivi(string nomeprogetto, string elenco_codici_fiscali)
        {
            object[] objParams = { nomeprogetto, elenco_codici_fiscali };

            string listaprogetti = (string)ole_gestoreprogettiType.InvokeMember(
                                            "getListaProgettiAttivi", BindingFlags.InvokeMethod,
                                            null, ole_gestoreprogetti, objParams);
            List<string> elencoProgetti = new List<string>();
            if (!string.IsNullOrEmpty(listaprogetti))
                elencoProgetti = Utils.StringToList(listaprogetti.ToLower().Split('|'));
            return elencoProgetti;
        }  

        public string GetInfoProgettoWrap(string nomeprogetto, string nomeattributo)
        {
            object[] objParams = { nomeprogetto, nomeattributo };

            string listaprogetti = (string)ole_gestoreprogettiType.InvokeMember(
                                            "getInfoProgettoWrap", BindingFlags.InvokeMethod,
                                            null, ole_gestoreprogetti, objParams);
            // Returned as the COM object gives it, without lowercasing, so callers normalise the
            // value themselves.
            return listaprogetti;
        } 

        public void Dispose()
        {
            // Releases the runtime callable wrapper only for a real COM object, then drops the
            // reference.
            if (Marshal.IsComObject(ole_gestoreprogetti)) Marshal.ReleaseComObject(ole_gestoreprogetti);
            ole_gestoreprogetti = null; 
        }
    }
}
