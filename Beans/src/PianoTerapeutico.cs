/*
 * Extends AbstractAutorizzazione with three text fields: a Minsan code, a description and a Pa
 * code.
 */
using Beans.Abstract;

namespace Beans
{
	public class PianoTerapeutico : AbstractAutorizzazione
	{
		public string CodiceMinsan { get; set; }
		public string Descrizione { get; set; }
		public string CodicePa { get; set; }
	}
}
