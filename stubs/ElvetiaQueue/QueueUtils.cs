// Stand-in for the outside library Elvetia.Queue (the consumer of the host program's request queue):
// the parameters of a queued request and their lookup by name.
using System.Collections.Generic;

namespace Elvetia.Queue.Consumer
{
    public class QueueParameter
    {
        public string Nome { get; set; }
        public string Valore { get; set; }
    }

    public static class QueueUtils
    {
        /// <summary>Il valore del parametro col nome dato, vuoto se la richiesta non lo ha.</summary>
        public static string GetParametro(Dictionary<string, QueueParameter> parametri, string nome)
        {
            QueueParameter parametro;
            if (parametri == null || !parametri.TryGetValue(nome, out parametro) || parametro == null)
                return string.Empty;
            return parametro.Valore ?? string.Empty;
        }
    }
}
