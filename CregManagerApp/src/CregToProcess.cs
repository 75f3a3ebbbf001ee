/*
 * Pairs a request with its catalog so both travel as one BackgroundWorker argument.
 */
using System.Collections.Generic;

namespace CregManagerApp
{
    public class CregToProcess
    {
        public CregRequest Request { get; set; }
        public List<CatalogoItem> Catalogo { get; set; }
    }
}
