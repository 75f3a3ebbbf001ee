/*
 * Adds a PrestIncentBase reference, Ppip, to the AbstractAutorizzazione base; it starts null.
 */
using Beans;
using Beans.Abstract;

namespace Beans
{
	public class Concessione : AbstractAutorizzazione
	{
		private PrestIncentBase ppip;

		public PrestIncentBase Ppip
		{
			get { return this.ppip; }
			set { this.ppip = value; }
		}
		
	}
}
