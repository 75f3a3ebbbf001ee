/*
 * Extends Paziente with one list per kind of clinical record, such as Accertamenti, Terapie and
 * Vaccini, plus an EsamiFemminili object, the Medico user, a Famiglia, an OrganiMancanti string
 * and an external id. Field initializers create every list and the EsamiFemminili object at
 * construction, so their getters return empty containers rather than null until a setter replaces
 * them. Each setter swaps the whole reference with no copy or check. Medico, OrganiMancanti,
 * FamigliaPaziente and IdEsterno start null.
 */
using System.Collections.Generic;

namespace Beans
{
    /// <summary>
    /// No constructor or methods. Each property passes straight through to one field, so filling
    /// one collection has no effect on any other.
    /// </summary>
    public class PazienteMW : Paziente
    {
        /// <summary>
        /// These initializers run for every instance, so no two patients share a list. Once a
        /// setter stores null, later getter calls return null.
        /// </summary>
        private List<Accertamento> _accertamenti = new List<Accertamento>();
        private List<Certificato> _certificati = new List<Certificato>();
        private List<Esenzione> _esenzioni = new List<Esenzione>();
        private List<Allergia> _allergie = new List<Allergia>();
        private List<Intolleranza> _intolleranze = new List<Intolleranza>();
        private List<Visita> visite = new List<Visita>();
        /// <summary>
        /// Set explicitly to null, and unlike the collections no default User is created.
        /// </summary>
        private User _medico = null;
        private List<PPIP> _ppip = new List<PPIP>();
        private List<MisurePressione> _pressioni = new List<MisurePressione>();
        private List<Problema> _problemi = new List<Problema>();
        private List<Terapia> _terapie = new List<Terapia>();
        private List<Vaccino> _vaccini = new List<Vaccino>();
        private List<BMI> _bmi = new List<BMI>();
        private List<Peso> _pesi = new List<Peso>();
        private List<Altezza> _altezze = new List<Altezza>();
        private List<Glicemia> _glicemie = new List<Glicemia>();
        /// <summary>
        /// Created eagerly like the lists, so EsamiDonna is non-null for every instance. Nothing
        /// here checks which patients it applies to.
        /// </summary>
        private EsamiFemminili _esamiDonna = new EsamiFemminili();
        private List<SOVP> _descrizioni = new List<SOVP>();
        private List<Impegnativa> _impegnative = new List<Impegnativa>();
        private List<Allegato> _allegati = new List<Allegato>();
        private List<Consiglio> _consigli = new List<Consiglio>();
        private List<Richiesta> _richieste = new List<Richiesta>();
        private List<PianoTerapeutico> _piano = new List<PianoTerapeutico>();
        private List<Concessione> _concessioni = new List<Concessione>();
        private List<Registro> _registri = new List<Registro>();
        /// <summary>
        /// OrganiMancanti is a single string rather than a list, and it starts null like the two
        /// fields after it.
        /// </summary>
        private string _organiMancanti;
        private Famiglia _famigliaPaziente;
        private string idEsterno;

        #region Proprietà
        public List<Accertamento> Accertamenti
        {
            get { return _accertamenti; }
            set { _accertamenti = value; }
        }
        public List<Certificato> Certificati
        {
            get { return _certificati; }
            set { _certificati = value; }
        }
        public List<Esenzione> Esenzioni
        {
            get { return _esenzioni; }
            set { _esenzioni = value; }
        }
        public List<Allergia> Allergie
        {
            get { return _allergie; }
            set { _allergie = value; }
        }
        public List<Intolleranza> Intolleranze
        {
            get { return _intolleranze; }
            set { _intolleranze = value; }
        }
        public User Medico
        {
            get { return _medico; }
            set { _medico = value; }
        }
        public List<MisurePressione> Pressioni
        {
            get { return _pressioni; }
            set { _pressioni = value; }
        }
        /// <summary>
        /// Backed by _ppip. Other properties whose names differ from their fields include
        /// RilevazioniBMI (_bmi), RilevazioniPeso (_pesi), Descrizioni (_descrizioni) and
        /// PianiTerapeutici (_piano).
        /// </summary>
        public List<PPIP> PrestazioniIncentivanti
        {
            get { return _ppip; }
            set { _ppip = value; }
        }
        public List<Problema> Problemi
        {
            get { return _problemi; }
            set { _problemi = value; }
        }
        public List<Terapia> Terapie
        {
            get { return _terapie; }
            set { _terapie = value; }
        }
        public List<Vaccino> Vaccini
        {
            get { return _vaccini; }
            set { _vaccini = value; }
        }
        public List<BMI> RilevazioniBMI
        {
            get { return _bmi; }
            set { _bmi = value; }
        }
        public List<Peso> RilevazioniPeso
        {
            get { return _pesi; }
            set { _pesi = value; }
        }

        public List<Altezza> RilevazioniAltezza
        {
            get { return _altezze; }
            set { _altezze = value; }
        }

        public List<Glicemia> RilevazioniGlicemia
        {
            get { return _glicemie; }
            set { _glicemie = value; }
        }

        public EsamiFemminili EsamiDonna
        {
            get { return _esamiDonna; }
            set { _esamiDonna = value; }
        }

        public string OrganiMancanti
        {
            get { return _organiMancanti; }
            set { _organiMancanti = value; }
        }

        public Famiglia FamigliaPaziente
        {
            get { return _famigliaPaziente; }
            set { _famigliaPaziente = value; }
        }

        public string IdEsterno
        {
            get { return idEsterno; }
            set { idEsterno = value; }
        }

        /// <summary>
        /// Backed by visite, the one list field without a leading underscore.
        /// </summary>
        public List<Visita> Visite
        {
            get { return visite; }
            set { visite = value; }
        }
        public List<SOVP> Descrizioni
        {
            get { return _descrizioni; }
            set { _descrizioni = value; }
        }
        public List<Impegnativa> Impegnative
        {
            get { return _impegnative; }
            set { _impegnative = value; }
        }
        public List<Allegato> Allegati
        {
            get { return _allegati; }
            set { _allegati = value; }
        }
        public List<Consiglio> Consigli
        {
            get { return _consigli; }
            set { _consigli = value; }
        }
        public List<Richiesta> Richieste
        {
            get { return _richieste; }
            set { _richieste = value; }
        }
        public List<PianoTerapeutico> PianiTerapeutici
        {
            get { return _piano; }
            set { _piano = value; }
        }
        public List<Concessione> Concessioni
        {
            get { return _concessioni; }
            set { _concessioni = value; }
        }

        /// <summary>
        /// Like every list here, starts empty, and the setter replaces the list rather than merging
        /// into it.
        /// </summary>
        public List<Registro> Registri
        {
            get { return _registri; }
            set { _registri = value; }
        }

        #endregion
    }
}
