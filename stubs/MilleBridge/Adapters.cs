// Stand-in for MilleBridge.dll: the adapters that read the host program's database (skeleton).
using System;
using System.Collections.Generic;
using Beans;
using Beans.Interface;
using MilleBridge.Adapter.Interface;
using Utility;

namespace MilleBridge.Adapter
{
    public abstract class HostAdapter
    {
        protected readonly DBConnectionParams backEnd;

        protected HostAdapter(DBConnectionParams backEnd)
        {
            this.backEnd = backEnd;
        }
    }

    public class UserAdapter : HostAdapter, IUserAdapter<IUser>
    {
        public UserAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public object GetUserFromUsername(string username) { throw new NotImplementedException(); }

        public IUser GetUserFromCF(string codiceFiscale) { throw new NotImplementedException(); }
        public IUser GetUserFromId(string idStr) { throw new NotImplementedException(); }
        public IList<IUser> GetTitolariACuiSonoAssociato(IIdUser id) { throw new NotImplementedException(); }
        public IList<IUser> GetList(TipoUtente tipo) { throw new NotImplementedException(); }
    }

    public class ComuniAdapter : HostAdapter, IComuniAdapter<IComune>
    {
        public ComuniAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public IList<IComune> GetComuniFromDescrizione(string descrizione, bool esatta) { throw new NotImplementedException(); }
        public IComune GetComuneFromCodiceIstat(string codiceIstat) { throw new NotImplementedException(); }
        public IComune GetComuneFromCodiceCatastale(string codiceCatastale) { throw new NotImplementedException(); }
    }

    public class FarmacoAdapter : HostAdapter, IFarmacoAdapter<Farmaco>
    {
        public FarmacoAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public Farmaco GetFarmacoByMinsan(string minsan) { throw new NotImplementedException(); }
    }

    public class AccertamentoPrescrAdapter : HostAdapter, IAccertamentoPrescrAdapter<Accertamento>
    {
        public AccertamentoPrescrAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<Accertamento> GetAccertamenti(string idPaziente, DateTime? dal, DateTime? data, List<string> codici, bool escludiFigli, bool inAttesaDiStampa, bool soloEseguiti) { throw new NotImplementedException(); }
        public DateTime? GetDataRichiesta(Accertamento accertamento) { throw new NotImplementedException(); }
        public DateTime? GetDataEsecuzione(Accertamento accertamento) { throw new NotImplementedException(); }
        public object GetOrigineSpesaIndotto(string origine) { throw new NotImplementedException(); }
    }

    public class AllergiaAdapter : HostAdapter, IAllergiaAdapter<Allergia>
    {
        public AllergiaAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<Allergia> GetAllergieByPatient(string idPaziente, string idMedico, bool soloEvidenze, bool soloAttive) { throw new NotImplementedException(); }
    }

    public class IntolleranzeAdapter : HostAdapter, IIntolleranzaAdapter<Intolleranza>
    {
        public IntolleranzeAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<Intolleranza> GetIntolleranzeByPatient(string idPaziente, string idMedico, bool soloEvidenze, bool soloAttive) { throw new NotImplementedException(); }
    }

    public class EsenzioniPrescrAdapter : HostAdapter, IEsenzioniPrescrAdapter<Esenzione>
    {
        public EsenzioniPrescrAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<Esenzione> GetEsenzioniByPatient(string idPaziente, string idMedico, bool soloAttive, bool soloScadute) { throw new NotImplementedException(); }
    }

    public class PazienteAdapter : HostAdapter, IPatientAdapter<IPaziente>
    {
        public PazienteAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<IPaziente> SearchPatient(string nome, string cognome, int max, bool escludiRevocati, bool escludiDeceduti, string titolare) { throw new NotImplementedException(); }
        public IPaziente GetPatientFromCF(string idUser, string codiceFiscale) { throw new NotImplementedException(); }
        public IPaziente GetPatientFromId(string idStr) { throw new NotImplementedException(); }
    }

    public class ProblemaBaseAdapter : HostAdapter, IProblemaAdapter<ProblemaBase>
    {
        public ProblemaBaseAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<ProblemaBase> GetProblemByName(string nome, bool esatto, bool soloIcd9) { throw new NotImplementedException(); }
    }

    public class ProblemaPrescrAdapter : HostAdapter, IProblemaPrescrAdapter<Problema>
    {
        public ProblemaPrescrAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<Problema> GetProblemiByPatient(bool tutti, string idPaziente, string idMedico, bool soloEvidenze, bool soloAttivi, bool conDettagli, bool escludiNonCodificati) { throw new NotImplementedException(); }
    }

    public class PressioneAdapter : HostAdapter, IPressioneAdapter<MisurePressione>
    {
        public PressioneAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<MisurePressione> GetPressioneByPatient(string idPaziente, string idMedico, bool ordinaPerData) { throw new NotImplementedException(); }
    }

    public class TerapiaAdapter : HostAdapter, ITerapiaAdapter<Terapia>
    {
        public TerapiaAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<Terapia> GetTerapieByPatient(string idPaziente, DateTime? dal, DateTime? al, bool soloContinuativi, bool ordinaPerData) { throw new NotImplementedException(); }
    }

    public class PpipPrescrAdapter : HostAdapter, IPpipPrescrAdapter<PPIP>
    {
        public PpipPrescrAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public PPIP GetPpipByID(IIdUser idPaziente, string id) { throw new NotImplementedException(); }
        public bool Insert(List<PPIP> ppip, bool updateLastModificationInfo) { throw new NotImplementedException(); }
        public List<PPIP> GetPpip(string idPaziente, string idTitolare, string idEsecutore, DateTime dal, DateTime al, List<string> codici, string tipo) { throw new NotImplementedException(); }
    }

    public class VaccinoAdapter : HostAdapter, IVaccinoAdapter<Vaccino>
    {
        public VaccinoAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<Vaccino> GetVaccinoByPatient(string idPaziente, string idMedico, TipoEstrazioneVaccino tipo) { throw new NotImplementedException(); }
        public string GetAtc(Vaccino vaccino) { throw new NotImplementedException(); }
    }

    public class DescrizioniAdpater : HostAdapter, IDescrizioniAdapter<SOVP>
    {
        public DescrizioniAdpater(DBConnectionParams backEnd) : base(backEnd) { }

        public List<SOVP> GetDescrizioniByPatient(string idPaziente, string idMedico, string codiceProblema) { throw new NotImplementedException(); }
    }

    public class VisitaAdapter : HostAdapter, IVisitaAdapter<Visita>
    {
        public VisitaAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<Visita> GetVisiteByPatient(string userIdStr, string idPaziente, string tipo, DateTime dal, DateTime al) { throw new NotImplementedException(); }
    }

    public class ImpegnativaAdapter : HostAdapter, IImpegnativaAdapter<Impegnativa>
    {
        public ImpegnativaAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public Impegnativa GetImpegnativaByID(string rowid, string patientIdStr) { throw new NotImplementedException(); }
        public bool Store(List<Impegnativa> impegnative, bool updateLastModificationInfo) { throw new NotImplementedException(); }
    }
    public class MisureAdapter : HostAdapter
    {
        public MisureAdapter(DBConnectionParams backEnd) : base(backEnd) { }

        public List<Altezza> GetAltezzeByPatient(string idPaziente, string idMedico, bool ordinaPerData) { throw new NotImplementedException(); }
        public List<BMI> GetBmiByPatient(string idPaziente, string idMedico, bool ordinaPerData) { throw new NotImplementedException(); }
        public List<Glicemia> GetGlicemieByPatient(string idPaziente, string idMedico, bool ordinaPerData) { throw new NotImplementedException(); }
        public List<Peso> GetMisurePesoByPatient(string idPaziente, string idMedico, bool ordinaPerData) { throw new NotImplementedException(); }
    }
}
