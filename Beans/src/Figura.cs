/*
 * Links a user id and a physician id (both IdMwUser) to the PrnRed, PrnWhite and PrnProm strings,
 * a TipoUtente and two optional timestamps. Every property passes its field through unchanged.
 */
using System;
using Beans.Interface;

namespace Beans
{
    public class Figura
    {
        /// <summary>
        /// No field has an initializer, so each stays at its type's default until set, unlike the
        /// empty-string defaults in Farmaco.
        /// </summary>
        private IdMwUser  _codiceUtente;
        public IdMwUser  CodiceUtente { get { return _codiceUtente; } set { _codiceUtente = value; } }

        private IdMwUser _codiceMedico;
        public IdMwUser CodiceMedico { get { return _codiceMedico; } set { _codiceMedico = value; } }

        private string _prnRed;
        public string PrnRed { get { return _prnRed; } set { _prnRed = value; } }
        
        private string _prnWhite;
        public string PrnWhite { get { return _prnWhite; } set { _prnWhite = value; } }

        private string _prnProm;
        public string PrnProm { get { return _prnProm; } set { _prnProm = value; } }

        private TipoUtente _tipoUtente;
        public TipoUtente TipoUtente { get { return _tipoUtente; } set { _tipoUtente = value; } }

        /// <summary>
        /// DataUpd and TimeLast are nullable and start null, so a missing time is distinct from any
        /// real date.
        /// </summary>
        private DateTime? _dataUpd;
        public DateTime? DataUpd { get { return _dataUpd; } set { _dataUpd = value; } }

        private DateTime? _timeLast;
        public DateTime?  TimeLast { get { return _timeLast; } set { _timeLast = value; } }
    }
}
