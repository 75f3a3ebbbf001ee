/*
 * Carries one identifier in two forms, IdEsa and IdStr, which setIdMwPatient keeps in step:
 * setting either property recomputes both from the given text.
 */
using System;
using Beans.Interface;

namespace Beans
{
    public class IdMwPatient:IIdUser
    {
        private String idEsa;
        private String idStr;

        /// <summary>
        /// Two instances are equal only when both forms match. GetHashCode uses IdStr alone, which
        /// equal instances always share.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            IdMwPatient pat = obj as IdMwPatient;
            if (pat == null)
                return false;
            else
                return idEsa == pat.idEsa && idStr == pat.IdStr;
        }

        public override int GetHashCode()
        {
            return idStr == null ? 0 : idStr.GetHashCode();
        }

        public String IdEsa
        {
            get { return this.idEsa; }
            set { this.setIdMwPatient(value); }
        }

        public String IdStr
        {
            get { return this.idStr; }
            set { this.setIdMwPatient(value); }
        }

        public IdMwPatient() { }
        public IdMwPatient(String idMw)
        {
            this.setIdMwPatient(idMw);
        }

        /// <summary>
        /// Chooses the direction by length. A 22-character input is kept as IdStr and passed
        /// through Utils.ConvertToHex to get IdEsa; any other length is kept as IdEsa and passed
        /// through Utils.ConvertHexToString to get IdStr. A null input throws
        /// NullReferenceException on Length.
        /// </summary>
        private void setIdMwPatient(String idMw)
        {
            this.idEsa = (idMw.Length == 22) ? Utils.ConvertToHex(idMw) : idMw;
            this.idStr = (idMw.Length != 22) ? Utils.ConvertHexToString(idMw) : idMw;
        }

        /// <summary>
        /// Returns null for an empty string or one containing "ERRORE", and a new instance
        /// otherwise. A null argument throws.
        /// </summary>
        public static IdMwPatient GetIdMw(String idMw)
        {

            IdMwPatient id_patient = null;

            if (idMw.Length > 0 && !idMw.Contains("ERRORE"))
            {
                id_patient = new IdMwPatient(idMw);
            }

            return id_patient;
        }

    }
}
