/*
 * Decides which certificate and MEF features the current user may see and use. It combines the
 * license flags on Globals.User, an embedded-mode flag fixed at construction, licenses checked
 * through short-lived LoginManager instances, the user's project list and per-project attributes
 * read through the sylenor instance, and ini options. Most Available properties pick between two
 * rule sets by the number returned from the native millecab_get_item_string call: at or above the
 * threshold each project's own attribute decides, below it a fixed list of project names decides.
 * CanMake... read a per-user send counter that the Increment... methods raise and persist. Nothing
 * is cached, so every read queries again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elvetia.Sylenor.Contract;
using Beans;
using System.Runtime.InteropServices;
using DAO.ProjectsManager;
using Utility;
using Utils = Elvetia.Sylenor.Contract.Utils;

namespace DAO
{
    /// <summary>
    /// Holds no state besides the sylenor reference and the embedded flag, so each property read
    /// repeats its license, project and native calls and reflects any change made elsewhere.
    /// </summary>
    public class ProfileManager : IDisposable
    {
        /// <summary>
        /// Source of the project list, per-project attributes and ini options, and handed to each
        /// LoginManager created here; it is set by the constructors and not released by Dispose.
        /// </summary>
        private ISylenor sylenor;

        // PROGETTI CHE CONDIZIONANO LE FUNZIONI MEF DEL SYLENOR - Ticket 37538
        private const string INTEGRAZIONE_SOLE = "integrazione_sole"; 
        private const string INTEGRAZIONE_SISS = "integrazione_siss"; 
        /// <summary>
        /// Project names are matched exactly by Contains and ==, so the capitalisation of these
        /// strings must equal the names returned by GetListaProgetti.
        /// </summary>
        private const string INTEGRAZIONE_SIST = "Integrazione_Puglia"; 
        private const string INTEGRAZIONE_MEDIR = "integrazione_sardegna"; 
        private const string INTEGRAZIONE_TOSCANA = "integrazione_toscana"; 
        private const string INTEGRAZIONE_DOGE = "integrazione_doge"; 
        private const string INTEGRAZIONE_PADOVA15 = "integrazione_pd_ulss15"; 
        private const string INTEGRAZIONE_PADOVA16 = "integrazione_pd_ulss16";
        private const string INTEGRAZIONE_AMPERE = "Integrazione_apss"; 
        private const string INTEGRAZIONE_UMBRIA = "integrazione_webred2";
        /// <summary>
        /// These three names are skipped in the per-project attribute loops, so an attribute set on
        /// them never turns a MEF feature off.
        /// </summary>
        private const string INTEGRAZIONE_SOGEI = "integrazione_sogei";
        private const string INTEGRAZIONE_SOGEI_INPS = "integrazione_sogei_inps";
        private const string INTEGRAZIONE_SOGEI_MEF = "integrazione_sogei_mef";
        private const string INTEGRAZIONE_SAL = "integrazione_liguria";

        [DllImport("millecab.dll", CallingConvention = CallingConvention.StdCall)]
        private static extern unsafe sbyte* millecab_get_item_string(string parametro, int tipo, string valore);

        /// <summary>
        /// Asks the native library for the item sys_versione and copies the returned
        /// null-terminated bytes into a managed string; callers parse it with Convert.ToInt32, so a
        /// non-numeric value makes those properties throw FormatException.
        /// </summary>
        public static unsafe string GetMilleCabVersion()
        {
            var versione = new string(millecab_get_item_string("sys_versione", 1, "versione"));
            return versione;
        }

        public ProfileManager(ISylenor Sylenor)
        {
            this.sylenor = Sylenor;
        }

        /// <summary>
        /// When true the user counts as licensed in most checks below, and CanMake... return true
        /// without any counter or license lookup; the one-argument constructor leaves it false.
        /// </summary>
        bool _bIsEmbeddedInSylenor = false;
        public ProfileManager(ISylenor Sylenor, bool IsEmbeddedInSylenor)
        {
            this.sylenor = Sylenor;
            _bIsEmbeddedInSylenor = IsEmbeddedInSylenor;
        }

        /// <summary>
        /// Unlike IsCertMalEnabled, PuoEntrare alone is not enough here: a full license, an
        /// INPS-only license or embedded mode is required.
        /// </summary>
        public bool IsCertMalAvailable
        {
            get
            {
                return (Globals.User.HaLicenza || Globals.User.HaLicenza_solo_inps) || _bIsEmbeddedInSylenor;
            }
        }

        public bool IsCertInvaliditaAvailable
        {
            get
            {
                return Globals.User.HaLicenza || Globals.User.HaLicenza_solo_inps || _bIsEmbeddedInSylenor;
            }
        }

        public bool IsScanMefAvailable
        {
            get
            {
                // Gate order: license flags first, then a SOLE license on the user's own fiscal
                // code hides the feature, and only after that is the project list fetched.
                if (!Globals.User.HaLicenza && !Globals.User.HaLicenza_solo_mef && !_bIsEmbeddedInSylenor)
                    return false;

                using (LoginManager loginManager = new LoginManager(sylenor))
                {
                    if (loginManager.ControlloLicenza(Globals.User.CodiceFiscale, INTEGRAZIONE_SOLE))
                        return false;
                }
                List<string> projects = sylenor.GetListaProgetti(Globals.User.CodiceFiscale);

                // Worked example: a version string "700" gives 700 >= 693, so each project's
                // invio_al_mef_da_progetto attribute decides; "692" falls to the fixed name list
                // below.
                if (Convert.ToInt32(ProfileManager.GetMilleCabVersion()) >= 693) // VERSIONE MINIMA DEL MILLECAB DAL QUALE POSSO LEGGERE LE INFO SULL'ABILITAZIONE AL MEF DA PROGETTO - Ticket 38535
                {
                    // richiamo sub progetti per disabilitazione
                    foreach (string projectName in projects)
                    {
                        if (projectName == INTEGRAZIONE_SOGEI || projectName == INTEGRAZIONE_SOGEI_INPS || projectName == INTEGRAZIONE_SOGEI_MEF)
                            continue;
                        string info = sylenor.GetInfoProgettoWrap(projectName, "invio_al_mef_da_progetto");
                        // The value is lowercased before comparing, so "True" or "TRUE" also hide
                        // the feature; any other value lets the loop go on, and an empty project
                        // list ends at true.
                        if(info.ToLower() == "true")
                            return false;
                    }
                    return true;
                }
                else
                {
                    log.Debug("Versione del Millecab precedente alla 693, non consente abilitazione funzioni MEF su indicazione recuparata da progetto");
                    // chiamata sub competenze
                    if (projects.Contains(INTEGRAZIONE_SOLE)) //MODIFICA_SOLE
                        return false;
                    if (projects.Contains(INTEGRAZIONE_SISS)) // MODIFICA_SISS
                        return false;
                    if (projects.Contains(INTEGRAZIONE_SIST)) //MODIFICA_SIST
                        return false;
                    if (projects.Contains(INTEGRAZIONE_MEDIR)) // MODIFICA_MEDIR
                        return false;
                    if (projects.Contains(INTEGRAZIONE_TOSCANA)) // MODIFICA_TOSCANA
                        return false;
                    if (projects.Contains(INTEGRAZIONE_DOGE)) // MODIFICA_DOGE
                        return false; 
                    if (projects.Contains(INTEGRAZIONE_PADOVA15)) // MODIFICA_PADOVA15
                        return false;
                    if (projects.Contains(INTEGRAZIONE_PADOVA16)) // MODIFICA_PADOVA16
                        return false; 
                    if (projects.Contains(INTEGRAZIONE_AMPERE)) // MODIFICA_AMPERE
                        return false;
                    if (projects.Contains(INTEGRAZIONE_UMBRIA)) // MODIFICA_UMBRIA
                        return false; 

                    // Reached when none of the listed names is present; INTEGRAZIONE_SAL and the
                    // sogei names are not tested in this list, so they do not block the feature.
                    return true;
                }
            }
        }

        /// <summary>
        /// Repeats the checks of IsScanMefAvailable step for step; the three MEF Available
        /// properties each hold their own copy, so a rule change means editing each one.
        /// </summary>
        public bool IsSendToMefAvailable
        {
            get
            {
                if (!Globals.User.HaLicenza && !Globals.User.HaLicenza_solo_mef && !_bIsEmbeddedInSylenor)
                    return false;

                using (LoginManager loginManager = new LoginManager(sylenor))
                {
                    if (loginManager.ControlloLicenza(Globals.User.CodiceFiscale, INTEGRAZIONE_SOLE))
                        return false;
                }
                List<string> projects = sylenor.GetListaProgetti(Globals.User.CodiceFiscale);

                if (Convert.ToInt32(ProfileManager.GetMilleCabVersion()) >= 693) // VERSIONE MINIMA DEL MILLECAB DAL QUALE POSSO LEGGERE LE INFO SULL'ABILITAZIONE AL MEF DA PROGETTO - Ticket 38535
                {
                    // richiamo sub progetti per disabilitazione
                    foreach (string projectName in projects)
                    {
                        if (projectName == INTEGRAZIONE_SOGEI || projectName == INTEGRAZIONE_SOGEI_INPS || projectName == INTEGRAZIONE_SOGEI_MEF)
                            continue;
                        string info = sylenor.GetInfoProgettoWrap(projectName, "invio_al_mef_da_progetto");
                        if (info.ToLower() == "true")
                            return false;
                    }
                    return true;
                }
                else
                {
                    log.Debug("Versione del Millecab precedente alla 693, non consente abilitazione funzioni MEF su indicazione recuparata da progetto");
                    // chiamata sub competenze
                    if (projects.Contains(INTEGRAZIONE_SOLE)) //MODIFICA_SOLE
                        return false;
                    if (projects.Contains(INTEGRAZIONE_SISS)) // MODIFICA_SISS
                        return false;
                    if (projects.Contains(INTEGRAZIONE_SIST)) //MODIFICA_SIST
                        return false;
                    if (projects.Contains(INTEGRAZIONE_MEDIR)) // MODIFICA_MEDIR
                        return false;
                    if (projects.Contains(INTEGRAZIONE_TOSCANA)) // MODIFICA_TOSCANA
                        return false;
                    if (projects.Contains(INTEGRAZIONE_DOGE)) // MODIFICA_DOGE
                        return false;
                    if (projects.Contains(INTEGRAZIONE_PADOVA15)) // MODIFICA_PADOVA15
                        return false;
                    if (projects.Contains(INTEGRAZIONE_PADOVA16)) // MODIFICA_PADOVA16
                        return false;
                    if (projects.Contains(INTEGRAZIONE_AMPERE)) // MODIFICA_AMPERE
                        return false;
                    if (projects.Contains(INTEGRAZIONE_UMBRIA)) // MODIFICA_UMBRIA
                        return false;

                    return true;
                }
            }
        }

        public bool IsSendToMefRiepilogoAvailable
        {
            get
            {
                if (!Globals.User.HaLicenza && !Globals.User.HaLicenza_solo_mef && !_bIsEmbeddedInSylenor)
                    return false;

                using (LoginManager loginManager = new LoginManager(sylenor))
                {
                    if (loginManager.ControlloLicenza(Globals.User.CodiceFiscale, INTEGRAZIONE_SOLE))
                        return false;
                }
                // Extra rule for the summary send: a user whose CodiceRegione is "020" never gets
                // it, tested before the project list is fetched.
                if (("020".Equals(Globals.User.CodiceRegione)))
                    return false;

                List<string> projects = sylenor.GetListaProgetti(Globals.User.CodiceFiscale);

                if (Convert.ToInt32(ProfileManager.GetMilleCabVersion()) >= 693) // VERSIONE MINIMA DEL MILLECAB DAL QUALE POSSO LEGGERE LE INFO SULL'ABILITAZIONE AL MEF DA PROGETTO - Ticket 38535
                {
                    // richiamo sub progetti per disabilitazione
                    foreach (string projectName in projects)
                    {
                        if (projectName == INTEGRAZIONE_SOGEI || projectName == INTEGRAZIONE_SOGEI_INPS || projectName == INTEGRAZIONE_SOGEI_MEF)
                            continue;
                        string info = sylenor.GetInfoProgettoWrap(projectName, "invio_al_mef_da_progetto");
                        if (info.ToLower() == "true")
                            return false;
                    }
                    return true;
                }
                else
                {
                    log.Debug("Versione del Millecab precedente alla 693, non consente abilitazione funzioni MEF su indicazione recuparata da progetto");
                    // chiamata sub competenze
                    if (projects.Contains(INTEGRAZIONE_SOLE)) //MODIFICA_SOLE
                        return false;
                    if (projects.Contains(INTEGRAZIONE_SISS)) // MODIFICA_SISS
                        return false;
                    if (projects.Contains(INTEGRAZIONE_SIST)) //MODIFICA_SIST
                        return false;
                    if (projects.Contains(INTEGRAZIONE_MEDIR)) // MODIFICA_MEDIR
                        return false;
                    if (projects.Contains(INTEGRAZIONE_TOSCANA)) // MODIFICA_TOSCANA
                        return false;
                    if (projects.Contains(INTEGRAZIONE_DOGE)) // MODIFICA_DOGE
                        return false;
                    if (projects.Contains(INTEGRAZIONE_PADOVA15)) // MODIFICA_PADOVA15
                        return false;
                    if (projects.Contains(INTEGRAZIONE_PADOVA16)) // MODIFICA_PADOVA16
                        return false;
                    if (projects.Contains(INTEGRAZIONE_AMPERE)) // MODIFICA_AMPERE
                        return false;
                    if (projects.Contains(INTEGRAZIONE_UMBRIA)) // MODIFICA_UMBRIA
                        return false;

                    return true;
                }
            }
        }

        public bool IsEsentiRedditoAvailable
        {
            get
            {
                // Only logs which way the license gate will go; the decision is made by the
                // identical condition that follows.
                if (!Globals.User.HaLicenza && !Globals.User.HaLicenza_solo_mef && !_bIsEmbeddedInSylenor)
                    log.Debug("ESCO");
                else
                    log.Debug("CONTINUO");
                if (!Globals.User.HaLicenza && !Globals.User.HaLicenza_solo_mef && !_bIsEmbeddedInSylenor)
                    return false;

                using (LoginManager loginManager = new LoginManager(sylenor))
                {
                    if (loginManager.ControlloLicenza(Globals.User.CodiceFiscale, INTEGRAZIONE_SOLE))
                        return false;
                }

                List<string> projects = sylenor.GetListaProgetti(Globals.User.CodiceFiscale);

                // Logs the count and every project name before deciding, to trace which projects
                // took part.
                log.Debug("PROGETTI COUNT : " + projects.Count);
                foreach (string filename in projects)
                {
                    log.Debug("PROGETTO: " + filename);
                }

                if (Convert.ToInt32(ProfileManager.GetMilleCabVersion()) >= 693) // VERSIONE MINIMA DEL MILLECAB DAL QUALE POSSO LEGGERE LE INFO SULL'ABILITAZIONE AL MEF DA PROGETTO - Ticket 38535
                {
                    // richiamo sub progetti per disabilitazione
                    foreach (string projectName in projects)
                    {
                        if (projectName == INTEGRAZIONE_SOGEI || projectName == INTEGRAZIONE_SOGEI_INPS || projectName == INTEGRAZIONE_SOGEI_MEF)
                            continue;
                        log.Debug("CONTROLLO PER PROGETTO: " + projectName);

                        // A project blocks the feature only when abilita_recupero_esenzioni_da_acn
                        // is "false" and tipo_di_trasmissione is not "false": "False" then "1"
                        // returns false, "false" then "FALSE" skips the project, and "true" for
                        // the first attribute passes without reading the second.
                        string info = sylenor.GetInfoProgettoWrap(projectName, "abilita_recupero_esenzioni_da_acn");
                        if (info.ToLower() == "false")
                        {
                            string info_progetti = sylenor.GetInfoProgettoWrap(projectName, "tipo_di_trasmissione");
                            if (info_progetti.ToLower() == "false")
                            {
                                continue;
                            }
                            else
                            {
                                log.Debug("NON ABILITATA");
                                return false;
                            }
                        }
                    }
                    return true;
                }
                else
                {
                    log.Debug("Versione del Millecab precedente alla 693, non consente abilitazione funzioni MEF su indicazione recuparata da progetto");
                    // chiamata sub competenze
                    if (projects.Contains(INTEGRAZIONE_SOLE)) //MODIFICA_SOLE
                        return false;
                    if (projects.Contains(INTEGRAZIONE_SISS)) // MODIFICA_SISS
                        return false;
                    if (projects.Contains(INTEGRAZIONE_SIST)) //MODIFICA_SIST
                        return false;
                    if (projects.Contains(INTEGRAZIONE_MEDIR)) // MODIFICA_MEDIR
                        return false;
                    // This list is order-sensitive and mixes outcomes: projects MEDIR and TOSCANA
                    // give false because MEDIR is tested first, while TOSCANA and DOGE give true
                    // because TOSCANA is tested before DOGE.
                    if (projects.Contains(INTEGRAZIONE_TOSCANA)) // MODIFICA_TOSCANA
                        return true;
                    if (projects.Contains(INTEGRAZIONE_DOGE)) // MODIFICA_DOGE
                        return false;
                    if (projects.Contains(INTEGRAZIONE_PADOVA15)) // MODIFICA_PADOVA15
                        return false;
                    if (projects.Contains(INTEGRAZIONE_PADOVA16)) // MODIFICA_PADOVA16
                        return false;
                    if (projects.Contains(INTEGRAZIONE_AMPERE)) // MODIFICA_AMPERE
                        return false;
                    // Returning true here ends the checks early, but falling through would also
                    // reach true.
                    if (projects.Contains(INTEGRAZIONE_UMBRIA)) // MODIFICA_UMBRIA
                        return true;

                    return true;
                }
            }
        }

        public bool IsFlussi59BisAvailable
        {
            get
            {
                if (!Globals.User.HaLicenza && !Globals.User.HaLicenza_solo_mef && !_bIsEmbeddedInSylenor)
                    return false;

                // Only a CodiceRegione of exactly "050" can get this feature; the cast makes !=
                // compare string values rather than references.
                if ("050" != (string) Globals.User.CodiceRegione)
                    return false;

                using (LoginManager loginManager = new LoginManager(sylenor))
                {
                    if (loginManager.ControlloLicenza(Globals.User.CodiceFiscale, INTEGRAZIONE_SOLE))
                        return false;
                }

                // No version split here: the fixed list always decides, first match wins, TOSCANA
                // returns true before DOGE and later names are tested, and UMBRIA is not listed so
                // it ends at true.
                List<string> projects = sylenor.GetListaProgetti(Globals.User.CodiceFiscale);
                // chiamata sub competenze
                if (projects.Contains(INTEGRAZIONE_SOLE)) //MODIFICA_SOLE
                    return false;
                if (projects.Contains(INTEGRAZIONE_SISS)) // MODIFICA_SISS
                    return false;
                if (projects.Contains(INTEGRAZIONE_SIST)) //MODIFICA_SIST
                    return false;
                if (projects.Contains(INTEGRAZIONE_MEDIR)) // MODIFICA_MEDIR
                    return false;
                if (projects.Contains(INTEGRAZIONE_TOSCANA)) // MODIFICA_TOSCANA
                    return true;
                if (projects.Contains(INTEGRAZIONE_DOGE)) // MODIFICA_DOGE
                    return false;
                if (projects.Contains(INTEGRAZIONE_PADOVA15)) // MODIFICA_PADOVA15
                    return false;
                if (projects.Contains(INTEGRAZIONE_PADOVA16)) // MODIFICA_PADOVA16
                    return false;
                if (projects.Contains(INTEGRAZIONE_AMPERE)) // MODIFICA_AMPERE
                    return false;

                return true;
            }
        }

        /// <summary>
        /// Always false, so the feature stays hidden whatever the license or projects.
        /// </summary>
        public bool IsCertificatoInailAvailable
        {
            get
            {
                return false;
            }
        }

        public bool IsCertMalEnabled
        {
            get
            {
                // Adds PuoEntrare to the license flags, so a user without license may still open
                // the form; whether a send is allowed is decided per patient by
                // CanMakeIllnessCertificate.
                return (Globals.User.HaLicenza || Globals.User.HaLicenza_solo_inps || _bIsEmbeddedInSylenor) || Globals.User.PuoEntrare;
            }
        }

        public bool IsCertInvaliditaEnabled
        {
            get
            {
                return (Globals.User.HaLicenza || Globals.User.HaLicenza_solo_inps || _bIsEmbeddedInSylenor) || Globals.User.PuoEntrare;
            }
        }

        public bool IsSendToMefEnabled
        {
            get
            {
                // The ini option sogei_disabilita_inviomef turns sending off, but
                // GenericUtils.isDematAttiva turns it back on: licensed user, option yes and demat
                // active gives true; option yes and demat inactive gives false.
                bool bIniziaMeffDisabilitato = Utils.StrToYesNo(sylenor.GetOpzione(TipoOpzione.Ini, @"OPZIONI\sogei_disabilita_inviomef"), false);
                return (Globals.User.HaLicenza || Globals.User.HaLicenza_solo_mef || _bIsEmbeddedInSylenor) &&
                    (!bIniziaMeffDisabilitato || Utility.GenericUtils.isDematAttiva());
            }
        }

        public bool IsSendToMefRiepilogoEnabled
        {
            get
            {
                // Same rule as IsSendToMefEnabled, read from the same ini option.
                bool bIniziaMeffDisabilitato = Utils.StrToYesNo(sylenor.GetOpzione(TipoOpzione.Ini, @"OPZIONI\sogei_disabilita_inviomef"), false);
                return (Globals.User.HaLicenza || Globals.User.HaLicenza_solo_mef || _bIsEmbeddedInSylenor) && 
                    (!bIniziaMeffDisabilitato || Utility.GenericUtils.isDematAttiva()); 
            }
        }

        public bool IsEsentiRedditoEnabled
        {
            get
            {
                // Needs only a full or MEF-only license or embedded mode; no ini option is read.
                return (Globals.User.HaLicenza || Globals.User.HaLicenza_solo_mef) || _bIsEmbeddedInSylenor;
            }
        }

        public bool IsScanMefEnabled
        {
            get
            {
                if (!Globals.User.HaLicenza && !Globals.User.HaLicenza_solo_mef && !_bIsEmbeddedInSylenor)
                    return false;
                
                // Both options must agree: scanning needs sogei_stpbarcode set to yes and
                // sogei_disabilita_inviomef not set; unlike the send properties, isDematAttiva
                // does not override the disable option here.
                bool bIniziaStpConBarcode = Utils.StrToYesNo(sylenor.GetOpzione(TipoOpzione.Ini, @"OPZIONI\sogei_stpbarcode"), false);
                bool bIniziaMeffDisabilitato = Utils.StrToYesNo(sylenor.GetOpzione(TipoOpzione.Ini, @"OPZIONI\sogei_disabilita_inviomef"), false);

                if (!bIniziaStpConBarcode || bIniziaMeffDisabilitato)
                    return false;

                return true;
            }
        }

        public bool IsFlussi59BisEnabled
        {
            get
            {
                // Always true; whether this feature shows is decided only by
                // IsFlussi59BisAvailable.
                return true;
            }
        }

        #region IDisposable Membri di
        /// <summary>
        /// Nothing to release: the sylenor instance belongs to the caller and each LoginManager is
        /// disposed where it is created.
        /// </summary>
        public void Dispose()
        {
            
        }
        #endregion

        public bool CanOperateOnPazient( Paziente Patient, ref string Err)
        {
            // True when the patient has no IdMw or its IdEsa is non-empty; otherwise
            // Patient.ErrorMessage is copied into Err for the caller and false is returned. Err is
            // left untouched on success.
            if (Patient.IdMw == null || !string.IsNullOrEmpty(Patient.IdMw.IdEsa))
                return true;
            else
            {
                Err = Patient.ErrorMessage;
                return false;
            }
        }

        public bool CanMakeIllnessCertificate(IPaziente Patient)
        {
            // The counter allows three sends: values 0, 1 and 2 give true, 3 or more give false;
            // after IncrementIllnessCertificate raises it from 2 to 3, the next check fails unless
            // a license applies. Embedded mode returns true before the counter matters.
            bool puoFareCert = Globals.User.ProgressivoInvioCertMalattia < 3;
            if (_bIsEmbeddedInSylenor)
                return true;
            else
                return InternalPuoFareCert(Patient, puoFareCert);
        }

        public bool CanMakeInvaliditaCertificate(IPaziente Patient)
        {
            // Same three-send limit as for illness certificates, using the invalidity counter.
            bool puoFareCert = Globals.User.ProgressivoInvioCertInvalidita < 3;
            if (_bIsEmbeddedInSylenor)
                return true;
            else
                return InternalPuoFareCert(Patient, puoFareCert);
        }

        
        /// <summary>
        /// Resolves the right to send by user type: titolare uses the user's own flags first, then
        /// a license on the patient's CFTitolare; sostituto tries three licenses on CFTitolare in
        /// turn. Both end with the same trial fallback, and any other TipoUtente gets false.
        /// </summary>
        private bool InternalPuoFareCert(IPaziente Patient, bool puoFareCert)
        {
            bool res = false;
            switch (Globals.User.Tipo)
            {
                case TipoUtente.titolare:
                    log.Debug("titolare");
                    if (Globals.User.HaLicenza || Globals.User.HaLicenza_solo_inps || _bIsEmbeddedInSylenor)
                    {
                        res = true;
                    }
                    else
                    {
                        using (LoginManager loginManager = new LoginManager(sylenor))
                        {
                            // The license is looked up on the patient's CFTitolare, not on the
                            // logged-in user's fiscal code.
                            res = loginManager.ControlloLicenza(Patient.CFTitolare, LoginManager.LICENSE_NAME);

                            if (!res && Globals.User.PuoEntrare && !Globals.User.HaLicenza && !Globals.User.HaLicenza_solo_inps && puoFareCert)
                            {
                                res = true;
                            }
                        }
                    }
                    break;

                case TipoUtente.sostituto:
                    log.Debug("sostituto");
                    using (LoginManager loginManager = new LoginManager(sylenor))
                    {
                        log.Debug("sostituto");
                        log.Debug(Patient.CFTitolare);
                        // A substitute relies on the holder's rights: the full license, then a
                        // SOLE license, then the INPS-only license, stopping at the first hit.
                        res = loginManager.ControlloLicenza(Patient.CFTitolare, LoginManager.LICENSE_NAME);
                        if (!res)
                            res = loginManager.ControlloLicenza(Patient.CFTitolare, INTEGRAZIONE_SOLE);

                        if (!res)
                            res = loginManager.ControlloLicenza(Patient.CFTitolare, LoginManager.LICENSE_NAME_ONLY_INPS);

                        // Trial fallback: passes only when the user may enter, has neither license
                        // flag and puoFareCert is still true.
                        if (!res && Globals.User.PuoEntrare && !Globals.User.HaLicenza && !Globals.User.HaLicenza_solo_inps && puoFareCert)
                        {
                            res = true;
                        }
                    }
                    break;

                default:
                    res = false;
                    break;
            }

            return res;
        }

        public void IncrementIllnessCertificate()
        {
            // Fully licensed users are not counted; INPS-only and trial users are, so their count
            // grows with every send.
            if (Globals.User.HaLicenza)
                return;
            // The in-memory counter is raised first and its new value then persisted, so
            // Globals.User and the stored count match; CanMakeIllnessCertificate reads only the
            // in-memory value.
            Globals.User.ProgressivoInvioCertMalattia = Globals.User.ProgressivoInvioCertMalattia + 1;
            using (LoginManager loginManager = new LoginManager(sylenor))
            {
                loginManager.UpdateIllnessCertificateCount(Globals.User.ProgressivoInvioCertMalattia);
            }
        }

        public void IncrementInvaliditaCertificate()
        {
            if (Globals.User.HaLicenza)
                return;
            // Same order as IncrementIllnessCertificate: raise the in-memory invalidity counter,
            // then persist it.
            Globals.User.ProgressivoInvioCertInvalidita = Globals.User.ProgressivoInvioCertInvalidita + 1;
            using (LoginManager loginManager = new LoginManager(sylenor))
            {
                loginManager.UpdateInvaliditaCertificateCount(Globals.User.ProgressivoInvioCertInvalidita);
            }
        }

        public bool IsProgettoMedirActive
        {
            get
            {
                // Fetches the project list again on every access, with no caching.
                List<string> projects = sylenor.GetListaProgetti(Globals.User.CodiceFiscale);
                return projects.Contains(INTEGRAZIONE_MEDIR); // CREATO PER APRIRE MEDIR ANCHE NELLA VERSIONE 2.0082 - 33570
            }
        }

        /// <summary>
        /// Shared by all instances; the debug lines above trace license and project decisions.
        /// </summary>
        static log4net.ILog log = log4net.LogManager.GetLogger(typeof(ProfileManager));
    }

    /// <summary>
    /// Declares native exemption-code conversions and session lookups from rgregole.dll with ANSI
    /// strings; the sbyte* results point to null-terminated native strings that must be copied into
    /// managed strings before use.
    /// </summary>
    class RGRegole
    {
        [DllImport("rgregole.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern unsafe sbyte* codice_esenzione_libretto_to_mw(string cod_ese_libretto, string codice_regione);

        [DllImport("rgregole.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern unsafe sbyte* codice_esenzione_mw_to_libretto(string cod_ese_mw, string icd9_mw, string codice_regione);

        [DllImport("rgregole.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern unsafe sbyte* codice_esenzione_mw_to_reg(string cod_ese_mw, string codice_regione, string asl_medico);

        [DllImport("rgregole.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern unsafe sbyte* codice_esenzione_reg_to_mw(string cod_ese_reg, string codice_regione, string asl_medico, string error);

        /// <summary>
        /// These two take a native session pointer and return an int instead of a string.
        /// </summary>
        [DllImport("rgregole.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern int get_in_giovani_s(System.IntPtr sessione, string sCode_, string codice_fiscale_);

        [DllImport("rgregole.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern int get_in_bl_s(System.IntPtr sessione, string sCode_, string codice_fiscale_);
    }
}
