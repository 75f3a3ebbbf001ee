/*
 * Stores three counts as ints, two ages as strings, a nullable surgical flag and two nullable
 * dates. It has no logic of its own.
 */
using System;

namespace Beans
{
    public class EsamiFemminili
    {
        /// <summary>
        /// The counts are plain ints, so an unset count reads as 0 and cannot be told apart from a
        /// recorded zero. The two age strings start null.
        /// </summary>
        private int numGravidanze;
        private int numInterruzioniVolontarieGravidanza;
        private int numAborti;
        private String etaMenarca;
        private String etaMenopausa;
        /// <summary>
        /// The flag and both dates are nullable and start null, so null marks a value that was
        /// never recorded.
        /// </summary>
        private System.Nullable<bool> isMenopausaChirurgica = null;
        private Nullable<DateTime> esameSeno = null;
        private Nullable<DateTime> dataEsamePap = null;

        public int NumeroGravidanze
        {
            get { return this.numGravidanze; }
            set { this.numGravidanze = value; }
        }

        public int NumeroInterruzioniVolontarieGravidanza
        {
            get { return this.numInterruzioniVolontarieGravidanza; }
            set { this.numInterruzioniVolontarieGravidanza = value; }
        }
        public int NumeroAborti
        {
            get { return this.numAborti; }
            set { this.numAborti = value; }
        }
        public string EtaMenarca
        {
            get { return this.etaMenarca; }
            set { this.etaMenarca = value; }
        }
        public string EtaMenopausa
        {
            get { return this.etaMenopausa; }
            set { this.etaMenopausa = value; }
        }

        private System.Nullable<bool> IsMenopausaChirurgica
        {
            get { return this.isMenopausaChirurgica; }
            set { this.isMenopausaChirurgica = value; }
        }
        private Nullable<DateTime> EsameSeno
        {
            get { return this.esameSeno; }
            set { this.esameSeno = value; }
        }
        private Nullable<DateTime> DataEsamePap
        {
            get { return this.dataEsamePap; }
            set { this.dataEsamePap = value; }
        }
    }
}
