/*
 * Holds one visit or service record as a serializable bean of plain get/set properties, with no
 * logic and no checks on what is assigned. The DateTime fields are not nullable, so an unset date
 * reads as default(DateTime) rather than null, and Quantita reads 0 until set. Only _id,
 * _codiceEsterno and _idEsterno start as empty strings; the other strings and the IIdUser
 * references start null.
 */
using System;
using Beans.Interface;

namespace Beans
{
    [Serializable]
    public class Visita
    {
        #region campi

        private string _id = string.Empty;
        private string _codiceEsterno = string.Empty;
        private string _idEsterno = string.Empty;
        private IIdUser idpaziente;
        private string idprestazioneOvisita;
        /// <summary>
        /// Not nullable, unlike the dates in Vaccino, so callers cannot tell an unset date from
        /// default(DateTime).
        /// </summary>
        private DateTime dataeffettuazione;
        private DateTime dataAutorizzazione;
        private Tipologia tipologia;
        private TipoDiagnosi tipodiagnosi;
        private string tipocontatto;
        private string nota;
        private string nome;
        private int quantita;
        private DateTime dataAggiornamento;
        private IIdUser idMedico;

        #endregion campi

        #region proprietà

        /// <summary>
        /// Starts null; no IIdUser is created by default, so callers must check before using IdStr
        /// or other members.
        /// </summary>
        public IIdUser IdPaziente
        {
            get { return idpaziente; }
            set { idpaziente = value; }
        }

        public string IdPrestazioneOvisita
        {
            get { return idprestazioneOvisita; }
            set { idprestazioneOvisita = value; }
        }

        public DateTime DataEffettuazione
        {
            get { return dataeffettuazione; }
            set { dataeffettuazione = value; }
        }

        public DateTime DataAutorizzazione
        {
            get { return dataAutorizzazione; }
            set { dataAutorizzazione = value; }
        }

        public Tipologia Tipologia
        {
            get { return tipologia; }
            set { tipologia = value; }
        }

        public TipoDiagnosi TipoDiagnosi
        {
            get { return tipodiagnosi; }
            set { tipodiagnosi = value; }
        }

        public string TipoContatto
        {
            get { return tipocontatto; }
            set { tipocontatto = value; }
        }

        public string Nota
        {
            get { return nota; }
            set { nota = value; }
        }

        /// <summary>
        /// Backed by the field nome even though the property is NomePrestazione.
        /// </summary>
        public string NomePrestazione
        {
            get { return nome; }
            set { nome = value; }
        }

        /// <summary>
        /// Accepts any int, including zero or negative values, with no range check.
        /// </summary>
        public int Quantita
        {
            get { return quantita; }
            set { quantita = value; }
        }

        public DateTime DataAggiornamento
        {
            get { return dataAggiornamento; }
            set { dataAggiornamento = value; }
        }

        public IIdUser IdMedico
        {
            get { return idMedico; }
            set { idMedico = value; }
        }

        public string CodiceEsterno
        {
            get { return _codiceEsterno; }
            set { _codiceEsterno = value; }
        }

        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        public string IdEsterno
        {
            get { return _idEsterno; }
            set { _idEsterno = value; }
        }

        #endregion proprietà
    }
}
