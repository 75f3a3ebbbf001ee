/*
 * Adds a NumeroRegistro string, initially null, to the AbstractAutorizzazione base.
 */
using System;

using Beans;
using Beans.Abstract;

namespace Beans
{
	public class Registro : AbstractAutorizzazione
	{
		private String numeroRegistro;
		public String NumeroRegistro
		{
			get { return this.numeroRegistro;}
			set { this.numeroRegistro = value;}
		}
		
	}
}
