using System;
using Beans.Interface;

namespace Beans
{
    /// <summary>
    /// Allegato.
    /// </summary>
    public class Allegato
    {
        private string _id = "";
        private DateTime? _data = null;
        private DateTime? _data_inserimento = null;
        private string _titolo = "";
        private string _annotazione = "";
        private string _file_name = "";
        private string _dir_name = "";
        private string _testo = "";
        private string _idEsterno = "";
        private string _fullPathName = "";
        private IIdUser _idMedico = null;
        private IIdUser _idPazienteMw;
        private DateTime? _data_aggiornamento = null;
        private TipoAllegato? _tipo = null;
        private int _pagina;
        private string _riferimento = string.Empty;

        /// <summary>
        /// Inizializza una nuova istanza della classe <see cref="Allegato"/>.
        /// </summary>
        public Allegato()
        {
        }

        /// <summary>
        /// Ottiene o imposta l'Annotazione.
        /// </summary>
        public string Annotazione
        {
            set
            {
                _annotazione = value;
            }
            get
            {
                return _annotazione;
            }
        }
        /// <summary>
        /// Ottiene o imposta la Data.
        /// </summary>
        public System.Nullable<DateTime> Data
        {
            set
            {
                _data = value;
            }
            get
            {
                return _data;
            }
        }
        /// <summary>
        /// Ottiene o imposta la Data inserimento.
        /// </summary>
        public System.Nullable<DateTime> DataInserimento
        {
            set
            {
                _data_inserimento = value;
            }
            get
            {
                return _data_inserimento;
            }
        }
        /// <summary>
        /// Ottiene o imposta l'Id.
        /// </summary>
        public string Id
        {
            set
            {
                _id = value;
            }
            get
            {
                return _id;
            }
        }
        /// <summary>
        /// Ottiene o imposta l'Id paziente.
        /// </summary>
        /// <remarks>
        /// Usare IdPazienteMw
        /// </remarks>
        [Obsolete("Usare IdPazienteMw")]
        public string IdPaziente
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                    _idPazienteMw = null;
                else
                    _idPazienteMw = new IdMwPatient(value);
            }
            get
            {
                if (_idPazienteMw == null)
                    return string.Empty;

                return _idPazienteMw.IdStr;
            }
        }
        /// <summary>
        /// Ottiene o imposta l'Id paziente
        /// </summary>
        public IIdUser IdPazienteMw
        {
            set
            {
                _idPazienteMw = value;
            }
            get
            {
                return _idPazienteMw;
            }
        }

        /// <summary>
        /// Ottiene o imposta il Nome file.
        /// </summary>
        public string NomeFile
        {
            set
            {
                _file_name = value;
            }
            get
            {
                return _file_name;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Nome directory.
        /// </summary>
        public string NomeDirectory
        {
            set
            {
                _dir_name = value;
            }
            get
            {
                return _dir_name;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Full path name.
        /// </summary>
        public string FullPathName
        {
            set
            {
                _fullPathName = value;
            }
            get
            {
                return _fullPathName;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Titolo.
        /// </summary>
        public string Titolo
        {
            set
            {
                _titolo = value;
            }
            get
            {
                return _titolo;
            }
        }
        /// <summary>
        /// Ottiene o imposta l'Id esterno.
        /// </summary>
        public string IdEsterno
        {
            set
            {
                _idEsterno = value;
            }
            get
            {
                return _idEsterno;
            }
        }
        /// <summary>
        /// Ottiene o imposta l'Id utente.
        /// </summary>
        public IIdUser IdMedico
        {
            set
            {
                _idMedico = value;
            }
            get
            {
                return _idMedico;
            }
        }
        /// <summary>
        /// Ottiene o imposta la Data aggiornamento.
        /// </summary>
        public System.Nullable<DateTime> DataAggiornamento
        {
            set
            {
                _data_aggiornamento = value;
            }
            get
            {
                return _data_aggiornamento;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Tipo.
        /// </summary>
        public System.Nullable<TipoAllegato> Tipo
        {
            set
            {
                _tipo = value;
            }
            get
            {
                return _tipo;
            }
        }
        /// <summary>
        /// Ottiene o imposta il Testo.
        /// </summary>
        public string Testo
        {
            set
            {
                _testo = value;
            }
            get
            {
                return _testo;
            }
        }
        /// <summary>
        /// Ottiene o imposta la Pagina.
        /// </summary>
        public int Pagina
        {
            set
            {
                _pagina = value;
            }
            get
            {
                return _pagina;
            }
        }

        /// <summary>
        /// Ottiene o imposta a cosa è riferito. ora è il codice della visita riferita
        /// </summary>
        public string Riferimento
        {
            set
            {
                _riferimento = value;
            }
            get
            {
                return _riferimento;
            }
        }
    }
}
