/*
 * Gives the application one entry point to the SQLite store. Each data method opens a CregDao on
 * the connection string built from Nome and Path, makes one or a few DAO calls and disposes it.
 * Any failure becomes a logged CregDaoException with code CREG_ERR_SQL. SetCregRequest is the
 * import path: it saves the request header on the caller's thread, then hands the request and
 * catalog to a BackgroundWorker. The worker's handler saves each patient and the catalog-listed
 * services while reporting percent progress. Apart from Nome, Path and the last worker passed in,
 * no state survives between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.ComponentModel;
using log4net;


namespace CregManagerApp
{
    public class CregManager : IDisposable
    {

        /// <summary>
        /// The worker supplied by the latest SetCregRequest call; the DoWork handler reports
        /// progress through this field rather than through its sender argument.
        /// </summary>
        private BackgroundWorker _worker = null;

        private static readonly ILog Logger = LogManager.GetLogger(typeof(CregManager));

        /// <summary>
        /// Codes for CregDaoException; every catch in this class uses CREG_ERR_SQL.
        /// </summary>
        private const int CREG_ERR_SQL = -1;
        private const int CREG_ERR_DATI_KO = -2;
        private const int CREG_ERR_INIT_DB_FAIL = -5;

        /// <summary>
        /// The provider invariant name, passed with the connection string to each new CregDao.
        /// </summary>
        private const string PROVIDER_NAME = "System.Data.SQLite";


        /// <summary>
        /// Builds the SQLite connection string from Nome and Path. With Nome empty and Path "data"
        /// it yields "Data Source=data\creg.db3;Version=3;" on Windows. With both empty it yields
        /// "Data Source=creg.db3;Version=3;", a file resolved against the working directory.
        /// </summary>
        private string GetConnection()
        {
            string connection = String.IsNullOrEmpty(Nome) ? "creg.db3" : Nome;
            // Fully qualified because the Path property hides System.IO.Path inside this class.
            connection = String.IsNullOrEmpty(Path) ? connection : System.IO.Path.Combine(Path, connection);
            return "Data Source=" + connection + ";Version=3;";
        }


        public string Nome
        {
            get; set;
        }

        public string Path
        {
            get; set;
        }
         

        /// <summary>
        /// Nome is the database file name and Path is its folder; either may be null or empty, and
        /// GetConnection then falls back to its defaults.
        /// </summary>
        public CregManager(string nome, string path)
        {
            Nome = nome;
            Path = path;
        }

        /// <summary>
        /// Leaves Nome and Path null, so GetConnection targets creg.db3 in the working directory.
        /// </summary>
        public CregManager()
        {
        }

        #region impl IDisposable

        /// <summary>
        /// Nothing to release here: each data method disposes its own CregDao before returning.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion



        /// <summary>
        /// Pattern shared by all the data methods below. Each call gets a new CregDao, and the
        /// using block disposes it even when the call throws. Any exception is logged by message,
        /// then rethrown as CregDaoException(CREG_ERR_SQL) with the same message.
        /// </summary>
        public void SetAnagraficaAssistito(AnagraficaAssistito anagrafica_assistito)
        {
            try
            {

                using (CregDao dao = new CregDao(PROVIDER_NAME,GetConnection()))
                {
                    dao.InsertAnagraficaAssistito(anagrafica_assistito);                    
                }                
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                throw new CregDaoException(CREG_ERR_SQL, e.Message);
                
            }

        }

        /// <summary>
        /// Deletes one request in three steps on one DAO instance: services first, then patient
        /// records, then the header. Rows tied to the request are removed before its header row. An
        /// exception at any step skips the remaining steps.
        /// </summary>
        public void DeleteCregRequest(string ID_RICHIESTA)
        {
            try
            {

                using (CregDao dao = new CregDao(PROVIDER_NAME, GetConnection()))
                {
                    dao.DeletePrestazioni(ID_RICHIESTA);
                    dao.DeleteAnagraficaAssistito(ID_RICHIESTA);
                    dao.DeleteHeaderRequest(ID_RICHIESTA);
                }
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                throw new CregDaoException(CREG_ERR_SQL, e.Message);

            }
        }





        /// <summary>
        /// Stores one service through InsertPrestazioneByCodicePai; worker_DoWork calls this only
        /// for services whose code is in the catalog.
        /// </summary>
        public void SetPrestazione(Prestazione prestazione)
        {
            try
            {

                using (CregDao dao = new CregDao(PROVIDER_NAME, GetConnection()))
                {
                    dao.InsertPrestazioneByCodicePai(prestazione);
                }                

            }
            catch (Exception e)
            {
                
                Logger.Error(e.Message);
                throw new CregDaoException(CREG_ERR_SQL, e.Message);
            }
        }

        /// <summary>
        /// Passes the service to the DAO's exported-to-CM update, with the usual open, log and wrap
        /// handling.
        /// </summary>
        public void UpdatePrestazioneSetExportedToCM(Prestazione prestazione)
        {
            try
            {
                using (CregDao dao = new CregDao(PROVIDER_NAME, GetConnection()))
                {
                    dao.UpdatePrestazioneSetExportedToCM(prestazione);
                }                  

            }
            catch (Exception e)
            {
                
                Logger.Error(e.Message);
                throw new CregDaoException(CREG_ERR_SQL, e.Message);

            }
        }


        

        /// <summary>
        /// Passes the service to the DAO update, with the middleware row id as a separate argument
        /// beside the object.
        /// </summary>
        public void UpdatePrestazioneSetImportedToMw(Prestazione prestazione, string mw_rowid)
        {
            try
            {

                using (CregDao dao = new CregDao(PROVIDER_NAME, GetConnection()))
                {
                    dao.UpdatePrestazioneSetImportedToMw(prestazione, mw_rowid);
                }
                

            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                throw new CregDaoException(CREG_ERR_SQL, e.Message);

            }
        }


        /// <summary>
        /// Same wrapper for recording a problem code, which is also passed separately from the
        /// service object.
        /// </summary>
        public void UpdatePrestazioneSetCodiceProblema(Prestazione prestazione, string mw_codice_problema)
        {
            try
            {

                using (CregDao dao = new CregDao(PROVIDER_NAME, GetConnection()))
                {
                    dao.UpdatePrestazioneSetCodiceProblema(prestazione, mw_codice_problema);
                }


            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                throw new CregDaoException(CREG_ERR_SQL, e.Message);

            }
        }

        /// <summary>
        /// Inserts the header row; SetCregRequest calls this synchronously before the background
        /// work starts.
        /// </summary>
        public void SetHeaderRequest(HeaderRequest header_request)
        {
            try
            {

                using (CregDao dao = new CregDao(PROVIDER_NAME, GetConnection()))
                {
                    dao.InsertHeaderRequest(header_request);
                }                

            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                throw new CregDaoException(CREG_ERR_SQL, e.Message);
                
            }
        }



        /// <summary>
        /// Import entry point. The header is written on the calling thread, so a failure there
        /// throws here and no background work starts. The worker must have WorkerReportsProgress
        /// set, because the handler calls ReportProgress. It must also not be busy, or
        /// RunWorkerAsync throws. Each call subscribes worker_DoWork again, so a worker reused for
        /// a second call runs the handler once per subscription. Results arrive through the
        /// worker's RunWorkerCompleted event.
        /// </summary>
        public void SetCregRequest(CregRequest creg_request, List<CatalogoItem> catalogoPrestazioni, BackgroundWorker worker)
        {
            _worker = worker;
            _worker.DoWork += new DoWorkEventHandler(worker_DoWork);

            SetHeaderRequest(creg_request.HEADER_RICHIESTA);            

            // The catalog and the request travel together as the single argument that
            // RunWorkerAsync allows.
            CregToProcess cregToProcess = new CregToProcess();
            cregToProcess.Catalogo = catalogoPrestazioni;
            cregToProcess.Request = creg_request;                                    

            _worker.RunWorkerAsync(cregToProcess);
           

        }
        /// <summary>
        /// Runs on the worker thread and handles each patient in document order. It saves the
        /// patient, then saves only the services whose COD_PREST_REG appears in the catalog. It
        /// then records the patient's fiscal code and reports progress. An exception stops the
        /// loop, leaving earlier patients already stored, and BackgroundWorker delivers it as the
        /// completed event's Error instead of a Result.
        /// </summary>
        void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            // Fiscal codes of every patient processed, returned as e.Result in processing order;
            // duplicates are kept.
            List<string> assistitèToJump = new List<string>();

            CregToProcess cregToProcess = (CregToProcess)e.Argument;
            int anagraficheCount = cregToProcess.Request.ANAGRAFICA_ASSISTITI.Count;
            int count = 0;

            foreach (AnagraficaAssistito item in cregToProcess.Request.ANAGRAFICA_ASSISTITI)
            {
                count++;

                // Percent after this patient, truncated: with three patients it reports 33, 66 and
                // 100. With no patients the loop body never runs, so the division by zero cannot
                // happen.
                double per_done = (double)count / (double)anagraficheCount;
                int per_done_int = (int)(per_done * 100);
                if (per_done_int > 100) per_done_int = 100;

                SetAnagraficaAssistito(item);

                foreach (Prestazione prestazione in item.PRESTAZIONI)
                {
                    // Services with no catalog entry are skipped without any log; this includes
                    // services whose entry was excluded by its end date at load time.
                    if (  CatalogoItem.FindItem(cregToProcess.Catalogo,prestazione.COD_PREST_REG) != null)
                    {
                        SetPrestazione(prestazione);
                    }
                }
                // Added only after the patient and its services are saved without throwing.
                assistitèToJump.Add(item.CODICE_FISCALE);

                _worker.ReportProgress(per_done_int);
            }
            e.Result = assistitèToJump;
        }


        #region Get Informations
        /// <summary>
        /// Elenco delle richieste presenti su database filtrate per codicie regionale mmg
        /// </summary>
        /// <param name="codice_regionale_mmg"></param>
        /// <returns></returns>
        public List<HeaderRequest> GetHeaderRequestList(string codice_regionale_mmg)
        {
            List<HeaderRequest> headerRequestList = new List<HeaderRequest>();
            try
            {
                using (CregDao dao = new CregDao(PROVIDER_NAME, GetConnection()))
                {
                    // Filters by the doctor's regional code; the list is returned as the DAO gives
                    // it.
                    headerRequestList = dao.GetHeaderRequestList(codice_regionale_mmg);
                }
               
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                throw new CregDaoException(CREG_ERR_SQL, e.Message);
                
            }

            return headerRequestList;
        }


        /// <summary>
        /// Elenco delle richieste presenti su database 
        /// </summary>
        /// <returns></returns>
        public List<HeaderRequest> GetHeaderRequestList()
        {
            List<HeaderRequest> headerRequestList = new List<HeaderRequest>();
            try
            {
                using (CregDao dao = new CregDao(PROVIDER_NAME, GetConnection()))
                {
                    headerRequestList = dao.GetHeaderRequestList();
                }                
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                throw new CregDaoException(CREG_ERR_SQL, e.Message);
                
            }

            return headerRequestList;
        }


        /// <summary>
        /// Elenco dei pazienti per individuata richiesta presenti su database 
        /// </summary>
        /// <returns></returns>
        public List<AnagraficaAssistito> GetAnagraficaAssistitoList(string ID_RICHIESTA)
        {
            List<AnagraficaAssistito> anagraficaAssistitoList = new List<AnagraficaAssistito>();
            try
            {


                using (CregDao dao = new CregDao(PROVIDER_NAME, GetConnection()))
                {

                    anagraficaAssistitoList = dao.GetAnagraficaAssistitoList(ID_RICHIESTA);

                }
                
            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                throw new CregDaoException(CREG_ERR_SQL, e.Message);
                
            }

            return anagraficaAssistitoList;
        }


        /// <summary>
        /// Elenco dei pazienti presenti su database 
        /// </summary>
        /// <returns></returns>
        public List<AnagraficaAssistito> GetAnagraficaAssistitoList()
        {
            List<AnagraficaAssistito> anagraficaAssistitoList = new List<AnagraficaAssistito>();
            try
            {


                using (CregDao dao = new CregDao(PROVIDER_NAME, GetConnection()))
                {

                    anagraficaAssistitoList = dao.GetAnagraficaAssistitoList();

                }

            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                throw new CregDaoException(CREG_ERR_SQL, e.Message);

            }

            return anagraficaAssistitoList;
        }

        /// <summary>
        /// Elenco dei pazienti per codice fiscale presenti su database 
        /// </summary>
        /// <returns></returns>
        public List<AnagraficaAssistito> GetAnagraficaAssistitoListFromCf(string CODICE_FISCALE)
        {
            List<AnagraficaAssistito> anagraficaAssistitoList = new List<AnagraficaAssistito>();
            try
            {


                using (CregDao dao = new CregDao(PROVIDER_NAME, GetConnection()))
                {

                    anagraficaAssistitoList = dao.GetAnagraficaAssistitoListFromCf(CODICE_FISCALE);

                }

            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                throw new CregDaoException(CREG_ERR_SQL, e.Message);

            }

            return anagraficaAssistitoList;
        }


        /// <summary>
        /// Intestazione della richiesta individuata presente su database 
        /// </summary>
        /// <returns></returns>
        public HeaderRequest GetHeaderRequest(string ID_RICHIESTA)
        {

            HeaderRequest headerRequst = null;
            try
            {

                using (CregDao dao = new CregDao(PROVIDER_NAME, GetConnection()))
                {
                    headerRequst = dao.GetHeaderRequest(ID_RICHIESTA);
                }                

            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                throw new CregDaoException(CREG_ERR_SQL, e.Message);
                
            }

            return headerRequst;
        }


        /// <summary>
        /// Elenco completo delle prestazioni arrivate da creg manager
        /// </summary>
        /// <param name="ID_RICHIESTA"></param>
        /// <returns></returns>
        public List<Prestazione> GetPrestazioniList(string ID_RICHIESTA)
        {
            List<Prestazione> prestazioniList = new List<Prestazione>();
            try
            {


                using (CregDao dao = new CregDao(PROVIDER_NAME, GetConnection()))
                {
                    prestazioniList = dao.GetPrestazioniList(ID_RICHIESTA);
                }              

            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                throw new CregDaoException(CREG_ERR_SQL, e.Message);
                
            }

            return prestazioniList;
        }


        /// <summary>
        /// Same wrapper around the DAO query for the printed services of one request.
        /// </summary>
        public List<Prestazione> GetPrestazioniStampateList(string ID_RICHIESTA)
        {
            List<Prestazione> prestazioniList = new List<Prestazione>();
            try
            {

                using (CregDao dao = new CregDao(PROVIDER_NAME, GetConnection()))
                {
                    prestazioniList = dao.GetPrestazioniStampateList(ID_RICHIESTA);
                }

            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                throw new CregDaoException(CREG_ERR_SQL, e.Message);
                
            }

            return prestazioniList;
        }

        /// <summary>
        /// Looks up one service by request id and RIF_CM_PRESTAZIONE through
        /// GetPrestazioneByCodiceCreg, and returns the result as the DAO gives it.
        /// </summary>
        public Prestazione GetPrestazione(string ID_RICHIESTA, string RIF_CM_PRESTAZIONE)
        {
            Prestazione prestazione = null;
            try
            {

                using (CregDao dao = new CregDao(PROVIDER_NAME, GetConnection()))
                {
                    prestazione = dao.GetPrestazioneByCodiceCreg(ID_RICHIESTA, RIF_CM_PRESTAZIONE);
                }
                

            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                throw new CregDaoException(CREG_ERR_SQL, e.Message);
                
            }

            return prestazione;
        }


        /// <summary>
        /// Overload that narrows the services of one request to a single patient, by fiscal code.
        /// </summary>
        public List<Prestazione> GetPrestazioniList(string ID_RICHIESTA, string CODICE_FISCALE)
        {
            List<Prestazione> prestazioniList = new List<Prestazione>();
            try
            {


                using (CregDao dao = new CregDao(PROVIDER_NAME, GetConnection()))
                {
                    prestazioniList = dao.GetPrestazioniList(ID_RICHIESTA,CODICE_FISCALE);
                }
                

            }
            catch (Exception e)
            {
                Logger.Error(e.Message);
                throw new CregDaoException(CREG_ERR_SQL, e.Message);
                
            }

            return prestazioniList;
        }
        #endregion

    }
}
