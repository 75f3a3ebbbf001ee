/*
 * Holds the Codice, Numero, Nome, Sigla and Icd9 strings that IEsenzioneBase requires, with no
 * logic of its own.
 */
using System;

namespace Beans
{
    public class EsenzioneBase:IEsenzioneBase
    {
        /// <summary>
        /// All five fields start null. A new instance, such as the default EsenzioneApplicata of a
        /// Richiesta, is therefore non-null but has null contents.
        /// </summary>
        String codice;
        String numero;
        String nome;
        String sigla;
        String icd9;

        public String Codice
        {
            get { return this.codice; }
            set { this.codice = value; }
        }
        public String Numero
        {
            get { return this.numero; }
            set { this.numero = value; }
        }
        public String Nome
        {
            get { return this.nome; }
            set { this.nome = value; }
        }

        public String Sigla
        {
            get { return this.sigla; }
            set { this.sigla = value; }
        }

        public String Icd9
        {
            get { return this.icd9; }
            set { this.icd9 = value; }
        }

    }
}
