// Stand-in for MilleBridge.dll: the adapter interfaces (only the members the program calls).
using System;
using System.Collections.Generic;
using Beans;
using Beans.Interface;

namespace MilleBridge.Adapter.Interface
{
    public interface IUserAdapter<T>
    {
        T GetUserFromCF(string codiceFiscale);
        T GetUserFromId(string idStr);
        IList<T> GetTitolariACuiSonoAssociato(IIdUser id);
        IList<T> GetList(TipoUtente tipo);
    }

    public interface IComuniAdapter<T>
    {
        IList<T> GetComuniFromDescrizione(string descrizione, bool esatta);
        T GetComuneFromCodiceIstat(string codiceIstat);
        T GetComuneFromCodiceCatastale(string codiceCatastale);
    }

    public interface IFarmacoAdapter<T>
    {
        T GetFarmacoByMinsan(string minsan);
    }

    public interface IAccertamentoPrescrAdapter<T>
    {
        List<T> GetAccertamenti(string idPaziente, DateTime? dal, DateTime? data, List<string> codici, bool escludiFigli, bool inAttesaDiStampa, bool soloEseguiti);
        DateTime? GetDataRichiesta(T accertamento);
        DateTime? GetDataEsecuzione(T accertamento);
        object GetOrigineSpesaIndotto(string origine);
    }

    public interface IAllergiaAdapter<T>
    {
        List<T> GetAllergieByPatient(string idPaziente, string idMedico, bool soloEvidenze, bool soloAttive);
    }

    public interface IIntolleranzaAdapter<T>
    {
        List<T> GetIntolleranzeByPatient(string idPaziente, string idMedico, bool soloEvidenze, bool soloAttive);
    }

    public interface IEsenzioniPrescrAdapter<T>
    {
        List<T> GetEsenzioniByPatient(string idPaziente, string idMedico, bool soloAttive, bool soloScadute);
    }

    public interface IPatientAdapter<T>
    {
        List<T> SearchPatient(string nome, string cognome, int max, bool escludiRevocati, bool escludiDeceduti, string titolare);
        T GetPatientFromCF(string idUser, string codiceFiscale);
        T GetPatientFromId(string idStr);
    }

    public interface IProblemaAdapter<T>
    {
        List<T> GetProblemByName(string nome, bool esatto, bool soloIcd9);
    }

    public interface IProblemaPrescrAdapter<T>
    {
        List<T> GetProblemiByPatient(bool tutti, string idPaziente, string idMedico, bool soloEvidenze, bool soloAttivi, bool conDettagli, bool escludiNonCodificati);
    }

    public interface IPressioneAdapter<T>
    {
        List<T> GetPressioneByPatient(string idPaziente, string idMedico, bool ordinaPerData);
    }

    public interface ITerapiaAdapter<T>
    {
        List<T> GetTerapieByPatient(string idPaziente, DateTime? dal, DateTime? al, bool soloContinuativi, bool ordinaPerData);
    }

    public interface IPpipPrescrAdapter<T>
    {
        T GetPpipByID(IIdUser idPaziente, string id);
        bool Insert(List<T> ppip, bool updateLastModificationInfo);
        List<T> GetPpip(string idPaziente, string idTitolare, string idEsecutore, DateTime dal, DateTime al, List<string> codici, string tipo);
    }

    public interface IVaccinoAdapter<T>
    {
        List<T> GetVaccinoByPatient(string idPaziente, string idMedico, TipoEstrazioneVaccino tipo);
        string GetAtc(T vaccino);
    }

    public interface IDescrizioniAdapter<T>
    {
        List<T> GetDescrizioniByPatient(string idPaziente, string idMedico, string codiceProblema);
    }

    public interface IVisitaAdapter<T>
    {
        List<T> GetVisiteByPatient(string userIdStr, string idPaziente, string tipo, DateTime dal, DateTime al);
    }

    public interface IImpegnativaAdapter<T>
    {
        T GetImpegnativaByID(string rowid, string patientIdStr);
        bool Store(List<T> impegnative, bool updateLastModificationInfo);
    }
}
