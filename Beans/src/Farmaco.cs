/*
 * Data classes describing a medicinal product. FarmacoBase holds the code, name, price, ATC class
 * and active ingredient, and Farmaco extends it with maker, form, packaging, prescription and
 * commerce details plus nested NotaSSN, Prescrivibilita, RegimeSSN and Monografia objects. Every
 * member is a property over a private field with no logic. String fields start as string.Empty and
 * nested objects are created with their owner, so a fresh Farmaco can be read one level down
 * without null checks until a caller assigns null. Date defaults differ: some are null, one is a
 * fixed date, and others are DateTime.MinValue.
 */
using System;
using Beans.Interface;

namespace Beans
{
    /// <summary>
    /// An ATC code and its description, both empty strings by default.
    /// </summary>
    public class ATCcode
    {
        private string _codice_atc = string.Empty;
        public string CodiceAtc { get { return _codice_atc; } set { _codice_atc = value; } }

        private string _descrizione = string.Empty;
        public string Descrizione { get { return _descrizione; } set { _descrizione = value; } }
    }

    /// <summary>
    /// A code and description pair for the active ingredient, both empty strings until set.
    /// </summary>
    public class PrincipioAttivo
    {
        private string _codice_pa = string.Empty;
        public string CodicePrincipioAttivo { get { return _codice_pa; } set { _codice_pa = value; } }

        private string _descrizione = string.Empty;
        public string Descrizione { get { return _descrizione; } set { _descrizione = value; } }
    }

    /// <summary>
    /// Monograph text with an id and an update time.
    /// </summary>
    public class Monografia
    {
        private string _id = string.Empty;
        public string Id { get { return _id; } set { _id = value; } }

        private string _testo = string.Empty;
        public string Testo { get { return _testo; } set { _testo = value; } }

        /// <summary>
        /// This is a non-nullable DateTime, so an unset update time reads as DateTime.MinValue
        /// rather than null, unlike Prescrivibilita and RegimeSSN, which use DateTime?.
        /// </summary>
        private DateTime _dataAggiornamento;
        public DateTime DataAggiornamento { get { return _dataAggiornamento; } set { _dataAggiornamento = value; } }

    }

    /// <summary>
    /// A record with id, note text, description, law reference and detail strings, three flags and
    /// an update time, used as the NotaSsn member of Farmaco.
    /// </summary>
    public class NotaSSN
    {

        private string _id = string.Empty;
        public string Id { get { return _id; } set { _id = value; } }

        private string _nota = string.Empty;
        public string Nota { get { return _nota; } set { _nota = value; } }

        /// <summary>
        /// Conferma, Attivo and OnRegistroUsl all default to false, so the instance created by
        /// Farmaco reads as not confirmed and not active until it is filled in.
        /// </summary>
        private bool _conferma = false;
        public bool Conferma { get { return _conferma; } set { _conferma = value; } }

        private bool _attivo = false;
        public bool Attivo { get { return _attivo; } set { _attivo = value; } }

        private string _descrizione = string.Empty;
        public string Descrizione { get { return _descrizione; } set { _descrizione = value; } }

        private string _legge = string.Empty;
        public string Legge { get { return _legge; } set { _legge = value; } }

        private bool _onRegistroUsl = false;
        public bool OnRegistroUsl { get { return _onRegistroUsl; } set { _onRegistroUsl = value; } }

        /// <summary>
        /// An unset update time reads as DateTime.MinValue, as in Monografia.
        /// </summary>
        private DateTime _dataAggiornamento;
        public DateTime DataAggiornamento { get { return _dataAggiornamento; } set { _dataAggiornamento = value; } }

        private string _dettaglio_conferma = string.Empty;
        public string DettaglioConferma { get { return _dettaglio_conferma; } set { _dettaglio_conferma = value; } }
    }

    /// <summary>
    /// Holds an id, description, active flag, Fotocopie text, piece limit, Multiprescrivibile flag,
    /// update time and detail for the Prescrivibile member of Farmaco.
    /// </summary>
    public class Prescrivibilita
    {
        private string _id = string.Empty;
        public string Id { get { return _id; } set { _id = value; } }

        private string _descrizione = string.Empty;
        public string Descrizione { get { return _descrizione; } set { _descrizione = value; } }

        private bool _attivo = false;
        public bool Attivo  { get { return _attivo; } set { _attivo = value; } }

        private string _fotocopie = string.Empty;
        public string Fotocopie  { get { return _fotocopie; } set { _fotocopie = value; } }
        
        /// <summary>
        /// MaxPezzi starts at 0, and nothing here distinguishes a limit that was never given from a
        /// limit of zero.
        /// </summary>
        private int _maxPezzi = 0;
        public int MaxPezzi  { get { return _maxPezzi; } set { _maxPezzi = value; } }
        
        private bool _multiprescrivibile = false;
        public bool Multiprescrivibile  { get { return _multiprescrivibile; } set { _multiprescrivibile = value; } }

        /// <summary>
        /// This is nullable, so an unset update time reads as null instead of DateTime.MinValue.
        /// </summary>
        private DateTime? _dataAggiornamento;
        public DateTime? DataAggiornamento { get { return _dataAggiornamento; } set { _dataAggiornamento = value; } }

        private string _dettaglio = string.Empty;
        public string Dettaglio { get { return _dettaglio; } set { _dettaglio = value; } }

    }

    /// <summary>
    /// Holds the id, description, flags, ticket percentage, SiglaRegime and update time for the
    /// RegimeSsn member of Farmaco.
    /// </summary>
    public class RegimeSSN
    {
        private string _id = string.Empty;
        public string Id { get { return _id; } set { _id = value; } }

        private string _descrizione = string.Empty;
        public string Descrizione { get { return _descrizione; } set { _descrizione = value; } }

        /// <summary>
        /// Attivo and Concedibile are bool? and start null, so each has three states: true, false
        /// or not yet known. Callers must handle null before testing them.
        /// </summary>
        private bool? _attivo = null;
        public bool? Attivo { get { return _attivo; } set { _attivo = value; } }

        private bool? _concedibile = null;
        public bool? Concedibile { get { return _concedibile; } set { _concedibile = value; } }

        /// <summary>
        /// The percentage is a whole number starting at 0. There is no range check, so values below
        /// 0 or above 100 are stored as given.
        /// </summary>
        private int _percentualeTicket = 0;
        public int PercentualeTicket { get { return _percentualeTicket; } set { _percentualeTicket = value; } }
        
        private string _siglaRegime = string.Empty;
        public string SiglaRegime { get { return _siglaRegime; } set { _siglaRegime = value; } }
        
        private DateTime? _dataAggiornamento;
        public DateTime? DataAggiornamento { get { return _dataAggiornamento; } set { _dataAggiornamento = value; } }

    }

    /// <summary>
    /// The minimal product record, inherited by Farmaco and exposed through IFarmacoBase.
    /// </summary>
    public class FarmacoBase : IFarmacoBase
    {
        private string _codice_minsan = string.Empty;
        /// <summary>
        /// Codice nazionale del medicinale
        /// </summary>
        public string CodiceMinsan { get { return _codice_minsan; } set { _codice_minsan = value; } }
        
        private string _nome = string.Empty;
        /// <summary>
        /// Nome del medicinale
        /// </summary>
        public string Nome { get { return _nome; } set { _nome = value; } }

        /// <summary>
        /// The public price is stored as text in _euro and returned by Prezzo unchanged. No
        /// currency parsing or rounding happens here, so "12,50" and "12.50" are each kept
        /// verbatim.
        /// </summary>
        private string _euro = string.Empty;
        /// <summary>
        /// prezzo al pubblico lordo
        /// </summary>
        public string Prezzo { get { return _euro; } set { _euro = value; } }
        
        /// <summary>
        /// ATC and Principio_Attivo start as new empty objects, so farmaco.ATC.CodiceAtc reads as
        /// an empty string on a fresh instance instead of throwing.
        /// </summary>
        private ATCcode _atc = new ATCcode();
        /// <summary>
        /// Classificazione ATC
        /// </summary>

        public ATCcode ATC { get { return _atc; } set { _atc = value; } }

        private PrincipioAttivo _codice_pa = new PrincipioAttivo();
        /// <summary>
        /// Principio attivo dal quale si ottiene il medicinale
        /// </summary>
        public PrincipioAttivo Principio_Attivo { get { return _codice_pa; } set { _codice_pa = value; } }

    }

    /// <summary>
    /// The full product record: everything in FarmacoBase plus commercial, pharmaceutical-form,
    /// storage, prescription and regime data.
    /// </summary>
    public class Farmaco : FarmacoBase
    {
        private string _descrizione_alternativa = string.Empty;
        /// <summary>
        /// Descrizione aggiuntiva del farmaco
        /// </summary>
        public string Descrizione_Alternativa { get { return _descrizione_alternativa; } set { _descrizione_alternativa = value; } }

        private string _codiceDitta = string.Empty;
        /// <summary>
        /// codice aic della ditta produttrice
        /// </summary>
        public string CodiceDitta { get { return _codiceDitta; } set { _codiceDitta = value; } }

        private string _ditta = string.Empty;
        /// <summary>
        /// Ditta produttrice del medicinale
        /// </summary>
        public string Ditta { get { return _ditta; } set { _ditta = value; } }

        private string _gruppo = string.Empty;
        public string Gruppo { get { return _gruppo; } set { _gruppo = value; } }

        private string _codice_tipo_prodotto = string.Empty;
        public string CodiceTipoProdotto { get { return _codice_tipo_prodotto; } set { _codice_tipo_prodotto = value; } }

        
        private string _tipo_prodotto = string.Empty;
        public string TipoProdotto { get { return _tipo_prodotto; } set { _tipo_prodotto = value; } }

        /// <summary>
        /// TestoMonografia, NotaSsn, Prescrivibile and RegimeSsn are created with the Farmaco, so a
        /// fresh instance has one of each with default values. Any setter can replace one, or
        /// assign null.
        /// </summary>
        private Monografia _monografia = new Monografia();
        public Monografia TestoMonografia { get { return _monografia; } set { _monografia = value; } }
        
        /// <summary>
        /// IVA is text, like Prezzo and EuroFarmacoGenerico, so any tax arithmetic needs a parse by
        /// the caller.
        /// </summary>
        private string _iva = string.Empty;
        /// <summary>
        /// IVA
        /// </summary>
        public string Iva { get { return _iva; } set { _iva = value; } }
        
        /// <summary>
        /// Each coded attribute from here on is kept as a code string next to its descriptive
        /// string, such as CodiceFormaFarmaceutica with FormaFarmaceutica. The two are set
        /// independently and nothing keeps them in step.
        /// </summary>
        private string _codice_forma_farmaceutica_ridotta = string.Empty;
        public string CodiceFormaFarmaceuticaRidotta { get { return _codice_forma_farmaceutica_ridotta; } set { _codice_forma_farmaceutica_ridotta = value; } }
        
        private string _forma_farmaceutica_ridotta = string.Empty;
        public string FormaFarmaceuticaRidotta { get { return _forma_farmaceutica_ridotta; } set { _forma_farmaceutica_ridotta = value; } }

        private string _codice_forma_farmaceutica = string.Empty;
        public string CodiceFormaFarmaceutica { get { return _codice_forma_farmaceutica; } set { _codice_forma_farmaceutica = value; } }

        private string _forma_farmaceutica = string.Empty;
        /// <summary>
        /// Forma farmaceutica
        /// </summary>
        public string FormaFarmaceutica { get { return _forma_farmaceutica; } set { _forma_farmaceutica = value; } }

        private string _unitaDiMisura = string.Empty;
        public string UnitaDiMisura { get { return _unitaDiMisura; } set { _unitaDiMisura = value; } }
        
        private string _contenitore = string.Empty;
        public string Contenitore { get { return _contenitore; } set { _contenitore = value; } }
        
        private string _temperatura = string.Empty;
        public string Temperatura { get { return _temperatura; } set { _temperatura = value; } }
        
        private string _composizione = string.Empty;
        public string Composizione { get { return _composizione; } set { _composizione = value; } }
        
        private string _caratteristica = string.Empty;
        public string Caratteristica { get { return _caratteristica; } set { _caratteristica = value; } }
        
        private string _codiceParticolarita = string.Empty;
        public string CodiceParticolarita { get { return _codiceParticolarita; } set { _codiceParticolarita = value; } }
        
        private string _particolarita = string.Empty;
        public string Particolarita { get { return _particolarita; } set { _particolarita = value; } }
        
        private string _dettaglio_particolarita = string.Empty;
        public string DettaglioParticolarita { get { return _dettaglio_particolarita; } set { _dettaglio_particolarita = value; } }
        
        private string _codiceTipoRicetta = string.Empty;
        public string CodiceTipoRicetta { get { return _codiceTipoRicetta; } set { _codiceTipoRicetta = value; } }
        
        private string _tipoRicetta = string.Empty;
        public string TipoRicetta { get { return _tipoRicetta; } set { _tipoRicetta = value; } }
        
        private string _codiceStupefacente = string.Empty;
        public string CodiceStupefacente { get { return _codiceStupefacente; } set { _codiceStupefacente = value; } }
        
        /// <summary>
        /// The start-of-commerce date defaults to 1 January 1950, not null, so a product whose
        /// start date was never set reports that date. The end-of-commerce and first-registration
        /// dates default to null instead.
        /// </summary>
        private DateTime? _dataInizioCommercio = new DateTime(1950, 1, 1);
        public DateTime? DataInizioCommercio { get { return _dataInizioCommercio; } set { _dataInizioCommercio = value; } }
        
        /// <summary>
        /// It stays null until assigned, so a null value covers both a product with no end date and
        /// an end date that was never loaded.
        /// </summary>
        private DateTime? _dataFineCommercio = null;
        public DateTime? DataFineCommercio { get { return _dataFineCommercio; } set { _dataFineCommercio = value; } }
        
        private DateTime? _dataPrimaRegistrazione = null;
        public DateTime? DataPrimaRegistrazione { get { return _dataPrimaRegistrazione; } set { _dataPrimaRegistrazione = value; } }
        
        /// <summary>
        /// The generic-drug price, kept as text like Prezzo.
        /// </summary>
        private string _euroFarmacoGenerico = string.Empty;
        public string EuroFarmacoGenerico { get { return _euroFarmacoGenerico; } set { _euroFarmacoGenerico = value; } }
        
        private NotaSSN _notaSsn = new NotaSSN();
        public NotaSSN NotaSsn { get { return _notaSsn; } set { _notaSsn= value; } }
        
        private string _classe = string.Empty;
        public string Classe { get { return _classe; } set { _classe= value; } }
        
        private Prescrivibilita _prescrivibile = new Prescrivibilita();
        public Prescrivibilita Prescrivibile { get { return _prescrivibile; } set { _prescrivibile= value; } } 

        private RegimeSSN _regimeSsn = new RegimeSSN();
        public RegimeSSN RegimeSsn { get { return _regimeSsn; } set { _regimeSsn= value; } }

        /// <summary>
        /// Commercio is a free string set independently of DataInizioCommercio and
        /// DataFineCommercio; nothing here derives one from the others.
        /// </summary>
        private string _commercio = string.Empty;
        public string Commercio { get { return _commercio; } set { _commercio= value; } }
    }
}
