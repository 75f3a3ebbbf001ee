/*
 * Stores a family's id, the id of its head member, free info text, an external id and an update
 * date. IsCapoFamiglia compares a patient id with the head's id.
 */
using System;

namespace Beans
{
    public class Famiglia
    {
        private String _id;
        private String _idCapoFamiglia;
        private String _info;
        private String _idEsterno;
        private Nullable<DateTime> _dataAggiornamento = null;

        public String Id
        {
            get { return this._id; }
            set { this._id = value; }
        }
        public String IdCapoFamiglia
        {
            get { return this._idCapoFamiglia; }
            set { this._idCapoFamiglia = value; }
        }

        public String Info
        {
            get { return this._info; }
            set { this._info = value; }
        }
        
        public String IdEsterno
        {
            get { return this._idEsterno; }
            set { this._idEsterno = value; }
        }
        
        public Nullable<DateTime> DataAggiornamento
        {
            get { return this._dataAggiornamento; }
            set { this._dataAggiornamento = value; }
        }
        
        /// <summary>
        /// Returns true only when id_paziente is non-empty and equal, case-sensitively, to
        /// _idCapoFamiglia. A null or empty argument gives false even when no head is set. For
        /// example, "P1" against "p1" gives false.
        /// </summary>
        public bool IsCapoFamiglia(String id_paziente)
        {
            if (!String.IsNullOrEmpty(id_paziente) && id_paziente.Equals(this._idCapoFamiglia))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }
}
