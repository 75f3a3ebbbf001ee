/*
 * CregDao reads and writes rows of three tables, HeaderRequest, AnagraficaAssistito and
 * Prestazione, through the provider-neutral ADO.NET factory chosen in the constructor. Each method
 * that touches the database opens its own connection through CreateConnection, runs a single
 * parameterised command and disposes the connection, so between calls the object keeps only the
 * factory and the connection string. The public Insert* methods first call a Get* lookup and then
 * route to a private InternalInsert* or InternalUpdate* method, which gives upsert behaviour keyed
 * on different column pairs. Reads go through the Decode* methods, which map each column by name
 * through Reader_getValue_s or Reader_getValue_i and turn NULL into an empty string or zero.
 * Insert and update failures are rethrown wrapped, with the SQL text as the message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Contexts;

using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

using Beans;

namespace CregManagerApp
{
    /// <summary>
    /// 
    /// </summary>
    public class CregDao : IDisposable
    {

        /// <summary>
        /// Resolved once in the constructor from the provider name. CreateConnection builds every
        /// connection from it, and commands and parameters then come from those connections, so the
        /// same code works with whichever registered ADO.NET provider is named.
        /// </summary>
        private DbProviderFactory providerFactory;
        /// <summary>
        /// Stored as given and copied onto every new connection. It is not checked until the first
        /// CreateConnection call actually opens a connection.
        /// </summary>
        private string connectionString;
         
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        private DbConnection CreateConnection()
        {
            // A fresh connection is built on every call and nothing is cached. The caller owns it
            // and disposes it with a using block, so the lookup and the write inside an Insert*
            // upsert run as separate commands on two separate connections.
            DbConnection cn = providerFactory.CreateConnection();
            cn.ConnectionString = connectionString;
            // Opening happens here, so every caller receives a connection that is ready to use. A
            // bad connection string or an unreachable server throws from this line, before any
            // command is built.
            cn.Open();
            return cn;
        }

        /// <summary>
        /// Crea il parametro di un comando sql
        /// </summary>
        /// <param name="command"></param>
        /// <param name="name"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private DbParameter CreateParameter(DbCommand command, string name, DbType type)
        {
            // The command creates the parameter, so its concrete type matches the provider. It is
            // not added to cm.Parameters here: callers add it themselves and then set Value by
            // looking it up by name.
            DbParameter param = command.CreateParameter();
            param.DbType = type;
            param.ParameterName = name;
            return param;
        }

        #region Constructor
        
        /// <summary>
        /// Costruttore
        /// </summary>
        /// <param name="providerName"></param>
        /// <param name="connectionString"></param>
        public CregDao(string providerName, string connectionString)
        {
            // GetFactory throws when providerName is not a registered provider invariant name. A
            // wrong name therefore fails at construction and not at the first query.
            providerFactory = DbProviderFactories.GetFactory(providerName);
            this.connectionString = connectionString;
        }
        #endregion Costruttori

        #region ricette

        /// <summary>
        /// Inserisce la richiesta.
        /// </summary>
        /// <param name="header_request"></param>
        /// <returns></returns>
        public HeaderRequest InsertHeaderRequest(HeaderRequest header_request)
        {
            // This upsert is keyed on ID_RICHIESTA alone. A null result from the lookup selects
            // INSERT, and any found row selects UPDATE. The lookup and the write are separate
            // commands on separate connections.
            HeaderRequest retValue = GetHeaderRequest(
                header_request.ID_RICHIESTA
            );
            if (retValue == null)
            {
                // Both internal methods return the argument itself and do not read the row back,
                // so the caller gets the same instance it passed in.
                retValue = InternalInsertHeaderRequest(header_request);
            }
            else
            {
                retValue = InternalUpdateHeaderRequest(header_request);
            }
            return retValue;
        }

        /// <summary>
        /// Inserisce l'anagrafica dell'assistito
        /// </summary>
        /// <param name="anagrafica_assistito"></param>
        /// <returns></returns>
        public AnagraficaAssistito InsertAnagraficaAssistito(AnagraficaAssistito anagrafica_assistito)
        {
            // The key is the pair (ID_RICHIESTA, CODICE_FISCALE), the same pair the UPDATE's WHERE
            // clause uses. One request can therefore hold several AnagraficaAssistito rows that
            // differ only by CODICE_FISCALE.
            AnagraficaAssistito retValue = GetAnagraficaAssistito(
                anagrafica_assistito.ID_RICHIESTA, anagrafica_assistito.CODICE_FISCALE
            );
            if (retValue == null)
            {
                retValue = InternalInsertAnagraficaAssistito(anagrafica_assistito);
            }
            else
            {
                retValue = InternalUpdateAnagraficaAssistito(anagrafica_assistito);
            }
            return retValue;
        }

        /// <summary>
        /// Inserisce La prestazione. Codice cm e codice pai.
        /// </summary>
        /// <param name="prestazione"></param>
        /// <returns></returns>
        public Prestazione InsertPrestazioneByCodicePai(Prestazione prestazione)
        {
            // The lookup uses RIF_PAI and RIF_CM_PRESTAZIONE and ignores ID_RICHIESTA.
            // InternalUpdatePrestazione then locates the row by the found row's ID_RICHIESTA and
            // RIF_CM_PRESTAZIONE. Example: a stored row with RIF_PAI "P1" and ID_RICHIESTA "R1" is
            // matched by an incoming record carrying ID_RICHIESTA "R2", and the UPDATE rewrites
            // that row with ID_RICHIESTA "R2".
            Prestazione retValue = GetPrestazioneByCodicePai(
                prestazione.RIF_PAI, prestazione.RIF_CM_PRESTAZIONE
            );
            if (retValue == null)
            {
                retValue = InternalInsertPrestazione(prestazione);
            }
            else
            {
                // retValue supplies the old key for the WHERE clause, so the key columns on
                // prestazione may differ from the stored ones and get overwritten.
                retValue = InternalUpdatePrestazione(prestazione, retValue);
            }
            return retValue;
        }

        /// <summary>
        /// Inserisce la presTazione con codice CM
        /// </summary>
        /// <param name="prestazione"></param>
        /// <returns></returns>
        public Prestazione InsertPrestazioneByCodiceCreg(Prestazione prestazione)
        {
            // Here the lookup key and the UPDATE key are the same pair, (ID_RICHIESTA,
            // RIF_CM_PRESTAZIONE). An existing row keeps its identity and only its other columns
            // change.
            Prestazione retValue = GetPrestazioneByCodiceCreg(
                prestazione.ID_RICHIESTA,
                prestazione.RIF_CM_PRESTAZIONE
            );
            if (retValue == null)
            {
                retValue = InternalInsertPrestazione(prestazione);
            }
            else
            {
                retValue = InternalUpdatePrestazione(prestazione, retValue);
            }
            return retValue;
        }

        /// <summary>
        /// Inserisce la presTazione con codice regionale
        /// </summary>
        /// <param name="prestazione"></param>
        /// <returns></returns>
        public Prestazione InsertPrestazioneByCodiceRegionale(Prestazione prestazione)
        {
            // The lookup uses (ID_RICHIESTA, COD_PREST_REG), and the UPDATE then targets the found
            // row's RIF_CM_PRESTAZIONE. Example: the stored row is R1 / COD_PREST_REG "A" /
            // RIF_CM_PRESTAZIONE "10", and the incoming row is R1 / "A" / "11". The row is found
            // through "A", and its RIF_CM_PRESTAZIONE becomes "11".
            Prestazione retValue = GetPrestazioneByCodiceRegionale(
                prestazione.ID_RICHIESTA, prestazione.COD_PREST_REG
            );
            if (retValue == null)
            {
                retValue = InternalInsertPrestazione(prestazione);
            }
            else
            {
                retValue = InternalUpdatePrestazione(prestazione, retValue);
            }
            return retValue;
        }

        /// <summary>
        /// Aggiorna la riga HeaderRequest nel database
        /// </summary>
        /// <param name="item">Record da aggirnare nel database</param>
        /// <returns></returns>
        private HeaderRequest InternalUpdateHeaderRequest(HeaderRequest header_request)
        {
            using (DbConnection cn = CreateConnection())
            {
                // ID_RICHIESTA is both set and used in the WHERE clause through the same
                // parameter, so the key never changes. Only ID_CLIENT, DATA_RICHIESTA, CODICE_MMM
                // and CODICE_FISCALE_MMG are effectively rewritten.
                string query = "UPDATE HeaderRequest " +
                                    "set ID_CLIENT = @ID_CLIENT, " +
                                        "DATA_RICHIESTA = @DATA_RICHIESTA , " +
                                        "ID_RICHIESTA = @ID_RICHIESTA, " +
                                        "CODICE_MMM = @CODICE_MMM, " +
                                        "CODICE_FISCALE_MMG = @CODICE_FISCALE_MMG " +
                                    "WHERE ID_RICHIESTA = @ID_RICHIESTA";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    // Every column is bound as DbType.String, DATA_RICHIESTA included, so the date
                    // reaches the database as the text the bean holds.
                    cm.Parameters.Add(CreateParameter(cm, "@ID_CLIENT", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@DATA_RICHIESTA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@CODICE_MMM", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@CODICE_FISCALE_MMG", DbType.String));
                    cm.Parameters["@ID_CLIENT"].Value = header_request.ID_CLIENT;
                    cm.Parameters["@DATA_RICHIESTA"].Value = header_request.DATA_RICHIESTA;
                    cm.Parameters["@ID_RICHIESTA"].Value = header_request.ID_RICHIESTA;
                    cm.Parameters["@CODICE_MMM"].Value = header_request.CODICE_MMM;
                    cm.Parameters["@CODICE_FISCALE_MMG"].Value = header_request.CODICE_FISCALE_MMG; ;
                    try
                    {
                        // The affected-row count is not read. When no row matches ID_RICHIESTA,
                        // the method still returns header_request as though it had been updated.
                        cm.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        // Any provider error is wrapped in a plain Exception whose message is the
                        // SQL text and whose InnerException is the original error, so logs show
                        // which statement failed. Callers that need the provider-specific
                        // exception type must look at InnerException.
                        throw new Exception(cm.CommandText, ex);
                    }
                    // Close runs only on the success path. On the exception path the using block's
                    // Dispose releases the connection instead.
                    cn.Close();
                    return header_request;
                }
            }
        }

        /// <summary>
        /// Aggiorna la riga AnagraficaAssistito nel database
        /// </summary>
        /// <param name="item">Record da aggirnare nel database</param>
        /// <returns></returns>
        private AnagraficaAssistito InternalUpdateAnagraficaAssistito(AnagraficaAssistito anagrafica_assistito)
        {
            using (DbConnection cn = CreateConnection())
            {
                // Both key columns are set from the same parameters the WHERE clause matches on.
                // Only NOME, COGNOME, SESSO, DATA_NASCITA and COMUNE_NASCITA can actually change.
                string query = "UPDATE AnagraficaAssistito " +
                                    "set ID_RICHIESTA = @ID_RICHIESTA, " +
                                        "NOME = @NOME , " +
                                        "COGNOME = @COGNOME, " +
                                        "SESSO = @SESSO, " +
                                        "CODICE_FISCALE = @CODICE_FISCALE, " +
                                        "DATA_NASCITA = @DATA_NASCITA, " +
                                        "COMUNE_NASCITA = @COMUNE_NASCITA " +
                                    "WHERE ID_RICHIESTA = @ID_RICHIESTA " +
                                        "AND CODICE_FISCALE = @CODICE_FISCALE";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    // Every field is passed as text, DATA_NASCITA included, with the same bindings
                    // as InternalInsertAnagraficaAssistito.
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@NOME", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@COGNOME", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@SESSO", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@CODICE_FISCALE", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@DATA_NASCITA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@COMUNE_NASCITA", DbType.String));
                    cm.Parameters["@ID_RICHIESTA"].Value = anagrafica_assistito.ID_RICHIESTA;
                    cm.Parameters["@NOME"].Value = anagrafica_assistito.NOME;
                    cm.Parameters["@COGNOME"].Value = anagrafica_assistito.COGNOME;
                    cm.Parameters["@SESSO"].Value = anagrafica_assistito.SESSO;
                    cm.Parameters["@CODICE_FISCALE"].Value = anagrafica_assistito.CODICE_FISCALE;
                    cm.Parameters["@DATA_NASCITA"].Value = anagrafica_assistito.DATA_NASCITA;
                    cm.Parameters["@COMUNE_NASCITA"].Value = anagrafica_assistito.COMUNE_NASCITA; ;
                    try
                    {
                        // As in the header update, the affected-row count is ignored, and the
                        // argument is returned even when no row matched.
                        cm.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(cm.CommandText, ex);
                    }
                    cn.Close();
                    return anagrafica_assistito;
                }
            }
        }

        /// <summary>
        /// Aggiorna la prestazione nel data base
        /// </summary>
        /// <param name="prestazione"></param>
        /// <param name="trovata">Riga trovata dalla ricerca: l'aggiornamento la cerca per la sua chiave</param>
        /// <returns></returns>
        private Prestazione InternalUpdatePrestazione(Prestazione prestazione, Prestazione trovata)
        {
            using (DbConnection cn = CreateConnection())
            {
                // The SET list writes every column from prestazione, key columns included, while
                // the WHERE clause uses the separate _TROVATA parameters, so a row can move to a
                // new key. RIF_MW is overwritten from the bean, which replaces any value stored by
                // UpdatePrestazioneSetImportedToMw unless the bean carries it. IN and COD_PROBLEMA
                // are not listed, so their stored values survive.
                string query = "UPDATE Prestazione " +
                                    "set ID_RICHIESTA = @ID_RICHIESTA, " +
                                        "RIF_CM_PRESTAZIONE = @RIF_CM_PRESTAZIONE, " +
                                        "RIF_MW = @RIF_MW, " +
                                        "RIF_PAI = @RIF_PAI, " +
                                        "COD_PREST_REG = @COD_PREST_REG, " +
                                        "DATA_PREVISTA = @DATA_PREVISTA, " +
                                        "CODICE_FISCALE = @CODICE_FISCALE, " +
                                        "DATA_RICETTA = @DATA_RICETTA, " +
                                        "IUP = @IUP, " +
                                        "RUR = @RUR, " +
                                        "QUESITO_DIAGNOSTICO = @QUESITO_DIAGNOSTICO, " +
                                        "PRIORITA = @PRIORITA, " +
                                        "CODICE_ESENZIONE = @CODICE_ESENZIONE, " +
                                        "OUT = @OUT " +
                                    "WHERE ID_RICHIESTA = @ID_RICHIESTA_TROVATA AND RIF_CM_PRESTAZIONE = @RIF_CM_PRESTAZIONE_TROVATA";

                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@RIF_CM_PRESTAZIONE", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@RIF_PAI", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@COD_PREST_REG", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@DATA_PREVISTA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@CODICE_FISCALE", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@DATA_RICETTA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@IUP", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@RUR", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@QUESITO_DIAGNOSTICO", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@PRIORITA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@CODICE_ESENZIONE", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@RIF_MW", DbType.String));
                    // OUT is the only parameter that is not a string. It is bound as Int32 from
                    // prestazione.OUT, the same int that Reader_getValue_i produces when a row is
                    // decoded.
                    cm.Parameters.Add(CreateParameter(cm, "@OUT", DbType.Int32));
                    // The two _TROVATA parameters carry the key of the row found by the caller's
                    // lookup. They are kept apart from the new key values bound to @ID_RICHIESTA
                    // and @RIF_CM_PRESTAZIONE.
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA_TROVATA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@RIF_CM_PRESTAZIONE_TROVATA", DbType.String));
                    cm.Parameters["@RIF_CM_PRESTAZIONE"].Value = prestazione.RIF_CM_PRESTAZIONE;
                    cm.Parameters["@RIF_PAI"].Value = prestazione.RIF_PAI;
                    cm.Parameters["@ID_RICHIESTA"].Value = prestazione.ID_RICHIESTA;
                    cm.Parameters["@COD_PREST_REG"].Value = prestazione.COD_PREST_REG;
                    cm.Parameters["@DATA_PREVISTA"].Value = prestazione.DATA_PREVISTA;
                    cm.Parameters["@CODICE_FISCALE"].Value = prestazione.CODICE_FISCALE;
                    cm.Parameters["@DATA_RICETTA"].Value = prestazione.DATA_RICETTA;
                    cm.Parameters["@IUP"].Value = prestazione.IUP;
                    cm.Parameters["@RUR"].Value = prestazione.RUR;
                    cm.Parameters["@QUESITO_DIAGNOSTICO"].Value = prestazione.QUESITO_DIAGNOSTICO;
                    cm.Parameters["@PRIORITA"].Value = prestazione.PRIORITA;
                    cm.Parameters["@CODICE_ESENZIONE"].Value = prestazione.CODICE_ESENZIONE;
                    cm.Parameters["@RIF_MW"].Value = prestazione.RIF_MW;
                    cm.Parameters["@OUT"].Value = prestazione.OUT;
                    // trovata must be non-null. The Insert* methods reach this path only after
                    // their Get* call has returned a row.
                    cm.Parameters["@ID_RICHIESTA_TROVATA"].Value = trovata.ID_RICHIESTA;
                    cm.Parameters["@RIF_CM_PRESTAZIONE_TROVATA"].Value = trovata.RIF_CM_PRESTAZIONE;
                    try
                    {
                        // The row count is not checked here either. If the found row was deleted
                        // between the lookup and this command, nothing is updated and prestazione
                        // is still returned.
                        cm.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(cm.CommandText, ex);
                    }
                    cn.Close();
                    return prestazione;
                }
            }
        }

        /// <summary>
        /// Aggiorna la prestazione nel data base
        /// </summary>
        /// <param name="prestazione"></param>
        /// <returns></returns>
        public Prestazione UpdatePrestazioneSetImportedToMw(Prestazione prestazione, string mw_rowid)
        {
            using (DbConnection cn = CreateConnection())
            {
                // IN is double-quoted because it is an SQL keyword. The statement sets that flag
                // to the literal True and stores mw_rowid in RIF_MW for the row identified by
                // (ID_RICHIESTA, RIF_CM_PRESTAZIONE).
                string query =
                    "UPDATE Prestazione " +
                    "set " +
                        "\"IN\" = True, " +
                        "RIF_MW = @RIF_MW " +
                    "WHERE ID_RICHIESTA = @ID_RICHIESTA " +
                        "AND RIF_CM_PRESTAZIONE = @RIF_CM_PRESTAZIONE";

                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@RIF_MW", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@RIF_CM_PRESTAZIONE", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    // mw_rowid goes only to the database. prestazione.RIF_MW is not changed, so
                    // the returned instance still holds its old value, and a later
                    // InternalUpdatePrestazione with that instance writes the old value back.
                    cm.Parameters["@RIF_MW"].Value = mw_rowid;
                    cm.Parameters["@RIF_CM_PRESTAZIONE"].Value = prestazione.RIF_CM_PRESTAZIONE;
                    cm.Parameters["@ID_RICHIESTA"].Value = prestazione.ID_RICHIESTA;
                    try
                    {
                        // Failures are wrapped with the SQL text in the same way as in the other
                        // write methods.
                        cm.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(cm.CommandText, ex);
                    }
                    cn.Close();
                    return prestazione;
                }
            }
        }
        
        /// <summary>
        /// Aggiorna il codice del problema
        /// </summary>
        /// <param name="prestazione"></param>
        /// <returns></returns>
        public Prestazione UpdatePrestazioneSetCodiceProblema(Prestazione prestazione, string mw_codice_problema)
        {
            using (DbConnection cn = CreateConnection())
            {
                // Only COD_PROBLEMA changes. This is the only statement in the class that writes
                // COD_PROBLEMA: inserts and full updates leave it untouched, and DecodePrestazione
                // reads it back.
                string query =
                    "UPDATE Prestazione " +
                    "set " +
                        "COD_PROBLEMA = @COD_PROBLEMA " +
                    "WHERE ID_RICHIESTA = @ID_RICHIESTA " +
                        "AND RIF_CM_PRESTAZIONE = @RIF_CM_PRESTAZIONE";

                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@COD_PROBLEMA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@RIF_CM_PRESTAZIONE", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    // The new code is sent to the database only. prestazione.COD_PROBLEMA keeps
                    // its previous value in the returned instance.
                    cm.Parameters["@COD_PROBLEMA"].Value = mw_codice_problema;
                    cm.Parameters["@RIF_CM_PRESTAZIONE"].Value = prestazione.RIF_CM_PRESTAZIONE;
                    cm.Parameters["@ID_RICHIESTA"].Value = prestazione.ID_RICHIESTA;
                    try
                    {
                        cm.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(cm.CommandText, ex);
                    }
                    cn.Close();
                    return prestazione;
                }
            }
        }
        
        /// <summary>
        /// Segna la prestazione come esportata
        /// </summary>
        /// <param name="prestazione"></param>
        /// <returns></returns>
        public Prestazione UpdatePrestazioneSetExportedToCM(Prestazione prestazione)
        {
            using (DbConnection cn = CreateConnection())
            {
                // The OUT column is set to True for one row. GetPrestazioniStampateList selects
                // rows by this column, and InternalUpdatePrestazione overwrites it from
                // prestazione.OUT.
                string query =
                    "UPDATE Prestazione " +
                    "set " +
                        "OUT = True " +
                    "WHERE ID_RICHIESTA = @ID_RICHIESTA " +
                        "AND RIF_CM_PRESTAZIONE = @RIF_CM_PRESTAZIONE";

                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@RIF_CM_PRESTAZIONE", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters["@RIF_CM_PRESTAZIONE"].Value = prestazione.RIF_CM_PRESTAZIONE;
                    cm.Parameters["@ID_RICHIESTA"].Value = prestazione.ID_RICHIESTA;
                    try
                    {
                        // If no row matches the key, nothing changes and no error is raised. The
                        // argument is returned as passed.
                        cm.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(cm.CommandText, ex);
                    }
                    cn.Close();
                    return prestazione;
                }
            }
        }

        /// <summary>
        /// Inserisce il record
        /// </summary>
        /// <param name="item">Record da inserire</param>
        /// <returns></returns>
        private HeaderRequest InternalInsertHeaderRequest(HeaderRequest header_request)
        {
            using (DbConnection cn = CreateConnection())
            {
                // This is a plain INSERT with no existence check. InsertHeaderRequest performs
                // that check first, so a direct call with an existing ID_RICHIESTA relies on the
                // table's own constraints.
                string query = "INSERT INTO HeaderRequest "+
                    "(ID_CLIENT, DATA_RICHIESTA, ID_RICHIESTA, CODICE_MMM, CODICE_FISCALE_MMG) " +
                        "VALUES (@ID_CLIENT, @DATA_RICHIESTA, @ID_RICHIESTA, @CODICE_MMM, @CODICE_FISCALE_MMG)";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@ID_CLIENT", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@DATA_RICHIESTA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@CODICE_MMM", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@CODICE_FISCALE_MMG", DbType.String));
                    // The five values come straight from the bean. The database layer generates no
                    // key here, so ID_RICHIESTA must already be set.
                    cm.Parameters["@ID_CLIENT"].Value = header_request.ID_CLIENT;
                    cm.Parameters["@DATA_RICHIESTA"].Value = header_request.DATA_RICHIESTA;
                    cm.Parameters["@ID_RICHIESTA"].Value = header_request.ID_RICHIESTA;
                    cm.Parameters["@CODICE_MMM"].Value = header_request.CODICE_MMM;
                    cm.Parameters["@CODICE_FISCALE_MMG"].Value = header_request.CODICE_FISCALE_MMG;
                    try
                    {
                        cm.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(cm.CommandText, ex);
                    }
                    cn.Close();
                    return header_request;
                }
            }
        }

        /// <summary>
        /// Inserisce il record
        /// </summary>
        /// <param name="item">Record da inserire</param>
        /// <returns></returns>
        private AnagraficaAssistito InternalInsertAnagraficaAssistito(AnagraficaAssistito anagrafica_assistito)
        {
            using (DbConnection cn = CreateConnection())
            {
                // All seven columns come from the bean. ID_RICHIESTA and CODICE_FISCALE must
                // already be set, because they form the key that GetAnagraficaAssistito and the
                // UPDATE use later.
                string query = "INSERT INTO AnagraficaAssistito " +
                    "(NOME, COGNOME, ID_RICHIESTA, SESSO, CODICE_FISCALE, DATA_NASCITA, COMUNE_NASCITA) " +
                        "VALUES (@NOME, @COGNOME, @ID_RICHIESTA, @SESSO, @CODICE_FISCALE, @DATA_NASCITA, @COMUNE_NASCITA)";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@NOME", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@COGNOME", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@SESSO", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@CODICE_FISCALE", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@DATA_NASCITA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@COMUNE_NASCITA", DbType.String));
                    cm.Parameters["@ID_RICHIESTA"].Value = anagrafica_assistito.ID_RICHIESTA;
                    cm.Parameters["@NOME"].Value = anagrafica_assistito.NOME;
                    cm.Parameters["@COGNOME"].Value = anagrafica_assistito.COGNOME;
                    cm.Parameters["@SESSO"].Value = anagrafica_assistito.SESSO;
                    cm.Parameters["@CODICE_FISCALE"].Value = anagrafica_assistito.CODICE_FISCALE;
                    cm.Parameters["@DATA_NASCITA"].Value = anagrafica_assistito.DATA_NASCITA;
                    cm.Parameters["@COMUNE_NASCITA"].Value = anagrafica_assistito.COMUNE_NASCITA; 
                    try
                    {
                        cm.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(cm.CommandText, ex);
                    }
                    cn.Close();
                    return anagrafica_assistito;
                }
            }
        }
        
        /// <summary>
        /// Inserisce nel data base la prestazione
        /// </summary>
        /// <param name="prestazione"></param>
        /// <returns></returns>
        private Prestazione InternalInsertPrestazione(Prestazione prestazione)
        {
            using (DbConnection cn = CreateConnection())
            {
                // Fourteen columns are inserted. COD_PROBLEMA and IN are not part of the list, so
                // a new row starts with the table's defaults for them until the dedicated Set
                // methods run.
                string query = "INSERT INTO Prestazione " +
                    "(RIF_CM_PRESTAZIONE,RIF_MW, RIF_PAI, ID_RICHIESTA, COD_PREST_REG, DATA_PREVISTA, CODICE_FISCALE, DATA_RICETTA, IUP, RUR, QUESITO_DIAGNOSTICO, PRIORITA, CODICE_ESENZIONE, OUT) " + 
                        "VALUES (@RIF_CM_PRESTAZIONE, @RIF_MW, @RIF_PAI, @ID_RICHIESTA, @COD_PREST_REG, @DATA_PREVISTA, @CODICE_FISCALE, @DATA_RICETTA, @IUP, @RUR, @QUESITO_DIAGNOSTICO, @PRIORITA, @CODICE_ESENZIONE, @OUT)";

                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@RIF_CM_PRESTAZIONE", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@RIF_PAI", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@COD_PREST_REG", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@DATA_PREVISTA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@CODICE_FISCALE", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@DATA_RICETTA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@IUP", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@RUR", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@QUESITO_DIAGNOSTICO", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@PRIORITA", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@CODICE_ESENZIONE", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@RIF_MW", DbType.String));
                    cm.Parameters.Add(CreateParameter(cm, "@OUT", DbType.Int32));
                    cm.Parameters["@RIF_CM_PRESTAZIONE"].Value = prestazione.RIF_CM_PRESTAZIONE;
                    cm.Parameters["@RIF_PAI"].Value = prestazione.RIF_PAI;
                    cm.Parameters["@ID_RICHIESTA"].Value = prestazione.ID_RICHIESTA;
                    cm.Parameters["@COD_PREST_REG"].Value = prestazione.COD_PREST_REG;
                    cm.Parameters["@DATA_PREVISTA"].Value = prestazione.DATA_PREVISTA;
                    cm.Parameters["@CODICE_FISCALE"].Value = prestazione.CODICE_FISCALE;
                    cm.Parameters["@DATA_RICETTA"].Value = prestazione.DATA_RICETTA;
                    cm.Parameters["@IUP"].Value = prestazione.IUP;
                    cm.Parameters["@RUR"].Value = prestazione.RUR;
                    cm.Parameters["@QUESITO_DIAGNOSTICO"].Value = prestazione.QUESITO_DIAGNOSTICO;
                    cm.Parameters["@PRIORITA"].Value = prestazione.PRIORITA;
                    cm.Parameters["@CODICE_ESENZIONE"].Value = prestazione.CODICE_ESENZIONE;
                    cm.Parameters["@RIF_MW"].Value = prestazione.RIF_MW;
                    // A bean whose OUT was never set inserts 0, and the OUT = 1 filter of
                    // GetPrestazioniStampateList excludes such rows.
                    cm.Parameters["@OUT"].Value = prestazione.OUT;
                    try
                    {
                        cm.ExecuteNonQuery();
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(cm.CommandText, ex);
                    }
                    cn.Close();
                    return prestazione;
                }
            }
        }
        #endregion ricette

        #region interfaccia IDisposable
        /// <summary>
        /// Interfaccia ad IDisposable
        /// </summary>
        public void Dispose()
        {
        }
        #endregion Minimalista

        #region GET

        /// <summary>
        /// Cerca la riga nel data base
        /// </summary>
        /// <param name="id">Record da cercare</param>
        /// <returns></returns>
        public HeaderRequest GetHeaderRequest(string ID_RICHIESTA)
        {
            // null is the not-found result, and InsertHeaderRequest relies on it to choose INSERT.
            HeaderRequest header_request = null;
            using (DbConnection cn = CreateConnection())
            {
                string query = "SELECT * FROM HeaderRequest WHERE ID_RICHIESTA = @ID_RICHIESTA";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters["@ID_RICHIESTA"].Value = ID_RICHIESTA;
                    // The nested using blocks dispose the reader before the connection is closed,
                    // so the reader is released while its connection is still open.
                    using (DbDataReader reader = cm.ExecuteReader())
                    {
                        // Only the first row is decoded. If several rows share the ID_RICHIESTA,
                        // the one returned depends on the database's row order.
                        if (reader.Read())
                            header_request = DecodeHeaderRequest(reader);
                    }
                }
                cn.Close();
            }
            return header_request;
        }

        /// <summary>
        /// Cerca le righe nel data base
        /// </summary>
        /// <returns></returns>
        public List<HeaderRequest> GetHeaderRequestList()
        {
            // The list starts empty, so a table with no rows produces an empty list and never
            // null.
            List<HeaderRequest> header_request_list = new List<HeaderRequest>();
            using (DbConnection cn = CreateConnection())
            {
                string query = "SELECT * FROM HeaderRequest";
                using (DbCommand cm = cn.CreateCommand())
                {
                        cm.CommandText = query;
                    using (DbDataReader reader = cm.ExecuteReader())
                    {
                        // HasRows is checked here and again inside the private overload. With no
                        // rows, the empty list created above is returned unchanged.
                        if (reader.HasRows)
                            header_request_list = GetHeaderRequestList(reader);
                    }
                }
                cn.Close();
            }
            return header_request_list;
        }

        /// <summary>
        /// Cerca le righe nel data base
        /// </summary>
        /// <returns></returns>
        public List<HeaderRequest> GetHeaderRequestList(string CODICE_MMM)
        {
            List<HeaderRequest> header_request_list = new List<HeaderRequest>();
            using (DbConnection cn = CreateConnection())
            {
                // This is an exact equality filter on CODICE_MMM. A null argument binds a null
                // value, and the result then depends on how the provider treats it.
                string query = "SELECT * FROM HeaderRequest where CODICE_MMM = @CODICE_MMM";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@CODICE_MMM", DbType.String));
                    cm.Parameters["@CODICE_MMM"].Value = CODICE_MMM;
                    using (DbDataReader reader = cm.ExecuteReader())
                    {
                        if (reader.HasRows)
                            header_request_list = GetHeaderRequestList(reader);
                    }
                }
                cn.Close();
            }
            return header_request_list;
        }

        /// <summary>
        /// Cerca le righe nel data base
        /// </summary>
        /// <returns></returns>
        private List<HeaderRequest> GetHeaderRequestList(DbDataReader reader)
        {
            try
            {
                // A single pass over the reader. It must be positioned before the first row, as it
                // is straight after ExecuteReader, or the first row would be skipped.
                List<HeaderRequest> header_request_list = new List<HeaderRequest>();
                if (reader.HasRows)
                {
                    // Read advances one row per iteration, and each row becomes a new
                    // HeaderRequest through DecodeHeaderRequest until Read returns false.
                    while (reader.Read())
                    {
                        HeaderRequest header_request = DecodeHeaderRequest(reader);
                        header_request_list.Add(header_request);
                    }
                }
                return header_request_list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Cerca le righe nel data base
        /// </summary>
        /// <returns></returns>
        private List<AnagraficaAssistito> GetAnagraficaAssistitoList(DbDataReader reader)
        {
            try
            {
                // The same read loop as GetHeaderRequestList(DbDataReader), shared by the three
                // public AnagraficaAssistito list queries.
                List<AnagraficaAssistito> anagrafica_assistito_list = new List<AnagraficaAssistito>();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        AnagraficaAssistito anagrafica_assistito = DecodeAnagraficaAssistito(reader);
                        anagrafica_assistito_list.Add(anagrafica_assistito);
                    }
                }
                return anagrafica_assistito_list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Cerca le righe nel data base
        /// </summary>
        /// <returns></returns>
        private List<Prestazione> GetPrestazioniList(DbDataReader reader)
        {
            try
            {
                // Shared by the public GetPrestazioniList overloads and
                // GetPrestazioniStampateList. Each row is decoded by DecodePrestazione in reader
                // order.
                List<Prestazione> prestazione_list = new List<Prestazione>();
                if (reader.HasRows)
                {
                    while (reader.Read())
                    {
                        Prestazione prestazione = DecodePrestazione(reader);
                        prestazione_list.Add(prestazione);
                    }
                }
                return prestazione_list;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Cerca la riga nel data base
        /// </summary>
        /// <param name="id">Record da cercare</param>
        /// <returns></returns>
        public AnagraficaAssistito GetAnagraficaAssistito(string ID_RICHIESTA, string CODICE_FISCALE)
        {
            // null means there is no row for this (ID_RICHIESTA, CODICE_FISCALE) pair, and
            // InsertAnagraficaAssistito uses that to pick INSERT.
            AnagraficaAssistito anagrafica_assistito = null;
            using (DbConnection cn = CreateConnection())
            {
                string query = "SELECT * FROM AnagraficaAssistito WHERE ID_RICHIESTA = @ID_RICHIESTA AND CODICE_FISCALE = @CODICE_FISCALE";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters["@ID_RICHIESTA"].Value = ID_RICHIESTA;
                    cm.Parameters.Add(CreateParameter(cm, "@CODICE_FISCALE", DbType.String));
                    cm.Parameters["@CODICE_FISCALE"].Value = CODICE_FISCALE;
                    using (DbDataReader reader = cm.ExecuteReader())
                    {
                        // Only the first matching row is decoded. Under the upsert key there is at
                        // most one per pair unless rows were inserted directly.
                        if (reader.Read())
                            anagrafica_assistito = DecodeAnagraficaAssistito(reader);
                    }
                }
                cn.Close();
            }
            return anagrafica_assistito;
        }

        /// <summary>
        /// Cerca la riga nel data base
        /// </summary>
        /// <param name="id">Record da cercare</param>
        /// <returns></returns>
        public List<AnagraficaAssistito> GetAnagraficaAssistitoList(string ID_RICHIESTA)
        {
            List<AnagraficaAssistito> anagrafica_assistito_list = new List<AnagraficaAssistito>();
            using (DbConnection cn = CreateConnection())
            {
                // Returns every AnagraficaAssistito row of one request. When rows come only
                // through InsertAnagraficaAssistito, there is one per CODICE_FISCALE.
                string query = "SELECT * FROM AnagraficaAssistito WHERE ID_RICHIESTA = @ID_RICHIESTA";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters["@ID_RICHIESTA"].Value = ID_RICHIESTA;
                    using (DbDataReader reader = cm.ExecuteReader())
                    {
                        if (reader.HasRows)
                            anagrafica_assistito_list = GetAnagraficaAssistitoList (reader);
                    }
                }
                cn.Close();
            }
            return anagrafica_assistito_list;
        }

        /// <summary>
        /// Cerca le righe nel data base
        /// </summary>
        /// <returns></returns>
        public List<AnagraficaAssistito> GetAnagraficaAssistitoList()
        {
            List<AnagraficaAssistito> anagrafica_assistito_list = new List<AnagraficaAssistito>();
            using (DbConnection cn = CreateConnection())
            {
                // An unfiltered read of the whole table, decoded row by row into memory.
                string query = "SELECT * FROM AnagraficaAssistito";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    using (DbDataReader reader = cm.ExecuteReader())
                    {
                        if (reader.HasRows)
                            anagrafica_assistito_list = GetAnagraficaAssistitoList(reader);
                    }
                }
                cn.Close();
            }
            return anagrafica_assistito_list;
        }

        /// <summary>
        /// Cerca le righe nel data base
        /// </summary>
        /// <returns></returns>
        public List<AnagraficaAssistito> GetAnagraficaAssistitoListFromCf(string CODICE_FISCALE)
        {
            List<AnagraficaAssistito> anagrafica_assistito_list = new List<AnagraficaAssistito>();
            using (DbConnection cn = CreateConnection())
            {
                // The search spans all requests, so the same CODICE_FISCALE can come back once for
                // each ID_RICHIESTA it was stored under.
                string query = "SELECT * FROM AnagraficaAssistito WHERE CODICE_FISCALE = @CODICE_FISCALE";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@CODICE_FISCALE", DbType.String));
                    cm.Parameters["@CODICE_FISCALE"].Value = CODICE_FISCALE;
                    using (DbDataReader reader = cm.ExecuteReader())
                    {
                        if (reader.HasRows)
                            anagrafica_assistito_list = GetAnagraficaAssistitoList(reader);
                    }
                }
                cn.Close();
            }
            return anagrafica_assistito_list;
        }

        /// <summary>
        /// Cerca la prestazione per codice regionale nel data base
        /// </summary>
        /// <param name="id">Record da cercare</param>
        /// <returns></returns>
        public Prestazione GetPrestazioneByCodiceRegionale(string ID_RICHIESTA, string COD_PREST_REG)
        {
            Prestazione prestazione = null;
            using (DbConnection cn = CreateConnection())
            {
                // The filter is (ID_RICHIESTA, COD_PREST_REG), the key used by
                // InsertPrestazioneByCodiceRegionale. The result is null when no row matches.
                string query = "SELECT * FROM Prestazione WHERE ID_RICHIESTA = @ID_RICHIESTA " +
                                "AND COD_PREST_REG = @COD_PREST_REG";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters["@ID_RICHIESTA"].Value = ID_RICHIESTA;
                    cm.Parameters.Add(CreateParameter(cm, "@COD_PREST_REG", DbType.String));
                    cm.Parameters["@COD_PREST_REG"].Value = COD_PREST_REG;
                    using (DbDataReader reader = cm.ExecuteReader())
                    {
                        // Only the first match is returned. Several rows of one request sharing a
                        // COD_PREST_REG would be reduced to whichever the database returns first.
                        if (reader.Read())
                            prestazione = DecodePrestazione(reader);
                    }
                }
                cn.Close();
            }
            return prestazione;
        }

        /// <summary>
        /// Cerca la prestazione per codice pai nel data base
        /// </summary>
        /// <param name="id">Record da cercare</param>
        /// <returns></returns>
        public Prestazione GetPrestazioneByCodicePai(string ID_PAI, string RIF_CM_PRESTAZIONE)
        {
            Prestazione prestazione = null;
            using (DbConnection cn = CreateConnection())
            {
                // The parameter ID_PAI binds to the RIF_PAI column. ID_RICHIESTA is not part of
                // the filter, so the match can belong to any request.
                string query = "SELECT * FROM Prestazione WHERE RIF_PAI = @RIF_PAI " +
                                "AND RIF_CM_PRESTAZIONE = @RIF_CM_PRESTAZIONE";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@RIF_PAI", DbType.String));
                    cm.Parameters["@RIF_PAI"].Value = ID_PAI;
                    cm.Parameters.Add(CreateParameter(cm, "@RIF_CM_PRESTAZIONE", DbType.String));
                    cm.Parameters["@RIF_CM_PRESTAZIONE"].Value = RIF_CM_PRESTAZIONE;
                    using (DbDataReader reader = cm.ExecuteReader())
                    {
                        if (reader.Read())
                            prestazione = DecodePrestazione(reader);
                    }
                }
                cn.Close();
            }
            return prestazione;
        }

        /// <summary>
        /// Cerca la prestazione per codice creg nel data base
        /// </summary>
        /// <param name="id">Record da cercare</param>
        /// <returns></returns>
        public Prestazione GetPrestazioneByCodiceCreg(string ID_RICHIESTA, string RIF_CM_PRESTAZIONE)
        {
            Prestazione prestazione = null;
            using (DbConnection cn = CreateConnection())
            {
                // The filter is the pair (ID_RICHIESTA, RIF_CM_PRESTAZIONE), the same pair the
                // flag-setting UPDATE statements use as their key.
                string query = "SELECT * FROM Prestazione WHERE ID_RICHIESTA = @ID_RICHIESTA " +
                                "AND RIF_CM_PRESTAZIONE = @RIF_CM_PRESTAZIONE";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters["@ID_RICHIESTA"].Value = ID_RICHIESTA;
                    cm.Parameters.Add(CreateParameter(cm, "@RIF_CM_PRESTAZIONE", DbType.String));
                    cm.Parameters["@RIF_CM_PRESTAZIONE"].Value = RIF_CM_PRESTAZIONE;
                    using (DbDataReader reader = cm.ExecuteReader())
                    {
                        if (reader.Read())
                            prestazione = DecodePrestazione(reader);
                    }
                }
                cn.Close();
            }
            return prestazione;
        }


        /// <summary>
        /// Cerca le prestazioni della richiesta e dell'assistito nel data base
        /// </summary>
        /// <param name="id">Record da cercare</param>
        /// <returns></returns>
        public List<Prestazione> GetPrestazioniList(string ID_RICHIESTA, string CODICE_FISCALE)
        {
            List<Prestazione> prestazione_list = new List<Prestazione>();
            using (DbConnection cn = CreateConnection())
            {
                // Returns the Prestazione rows of one request that belong to one CODICE_FISCALE.
                // The result is an empty list when none match.
                string query = "SELECT * FROM Prestazione WHERE ID_RICHIESTA = @ID_RICHIESTA AND CODICE_FISCALE = @CODICE_FISCALE";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters["@ID_RICHIESTA"].Value = ID_RICHIESTA;
                    cm.Parameters.Add(CreateParameter(cm, "@CODICE_FISCALE", DbType.String));
                    cm.Parameters["@CODICE_FISCALE"].Value = CODICE_FISCALE;
                    using (DbDataReader reader = cm.ExecuteReader())
                    {
                        if (reader.HasRows)
                            prestazione_list = GetPrestazioniList(reader);
                    }
                }
                cn.Close();
            }
            return prestazione_list;
        }

        /// <summary>
        /// Cerca le date previste degli esami nel data base
        /// </summary>
        /// <param name="id">Record da cercare</param>
        /// <returns></returns>
        public List<string> GetDatePrevisteEsamiList(string ID_RICHIESTA, string CODICE_FISCALE)
        {
            List<string> data_prevista_list = new List<string>();
            using (DbConnection cn = CreateConnection())
            {
                // DISTINCT collapses repeated dates, and NULL dates come back as empty strings
                // through Reader_getValue_s. Example: rows with DATA_PREVISTA "D1", "D1" and NULL
                // give the list ["D1", ""] in whatever order the database returns, since there is
                // no ORDER BY.
                string query = "SELECT DISTINCT DATA_PREVISTA FROM Prestazione WHERE ID_RICHIESTA = @ID_RICHIESTA AND CODICE_FISCALE = @CODICE_FISCALE";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters["@ID_RICHIESTA"].Value = ID_RICHIESTA;
                    cm.Parameters.Add(CreateParameter(cm, "@CODICE_FISCALE", DbType.String));
                    cm.Parameters["@CODICE_FISCALE"].Value = CODICE_FISCALE;
                    using (DbDataReader reader = cm.ExecuteReader())
                    {
                        if (reader.HasRows)
                        {
                            while (reader.Read())
                            {
                                data_prevista_list.Add(Reader_getValue_s(reader, "DATA_PREVISTA"));
                            }
                        }
                    }
                }
                cn.Close();
            }
            return data_prevista_list;
        }

        /// <summary>
        /// Elimina le righe nel data base
        /// </summary>
        /// <param name="id">Record da eliminare</param>
        /// <returns></returns>
        public int DeletePrestazioni(string ID_RICHIESTA)
        {
            // -1 is only the starting value. ExecuteNonQuery's affected-row count replaces it, and
            // the count is 0 when no row has this ID_RICHIESTA.
            int numero_record_cancellati = -1;
            using (DbConnection cn = CreateConnection())
            {
                string query = "DELETE FROM Prestazione WHERE ID_RICHIESTA = @ID_RICHIESTA";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters["@ID_RICHIESTA"].Value = ID_RICHIESTA;
                    // Unlike the insert and update methods, this call is not wrapped, so the
                    // provider's own exception reaches the caller without the SQL text.
                    numero_record_cancellati = cm.ExecuteNonQuery();
                }
                cn.Close();
            }
            return numero_record_cancellati;
        }

        /// <summary>
        /// Elimina le righe nel data base
        /// </summary>
        /// <param name="id">Record da eliminare</param>
        /// <returns></returns>
        public int DeleteAnagraficaAssistito(string ID_RICHIESTA)
        {
            int numero_record_cancellati = -1;
            using (DbConnection cn = CreateConnection())
            {
                // Removes every AnagraficaAssistito row of the request, whatever its
                // CODICE_FISCALE.
                string query = "DELETE FROM AnagraficaAssistito WHERE ID_RICHIESTA = @ID_RICHIESTA";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters["@ID_RICHIESTA"].Value = ID_RICHIESTA;
                    numero_record_cancellati = cm.ExecuteNonQuery();
                }
                cn.Close();
            }
            return numero_record_cancellati;
        }

        /// <summary>
        /// Elimina le righe nel data base
        /// </summary>
        /// <param name="id">Record da eliminare</param>
        /// <returns></returns>
        public int DeleteHeaderRequest(string ID_RICHIESTA)
        {
            int numero_record_cancellati = -1;
            using (DbConnection cn = CreateConnection())
            {
                // Touches only the HeaderRequest table. Rows of the same ID_RICHIESTA in
                // Prestazione and AnagraficaAssistito are removed by DeletePrestazioni and
                // DeleteAnagraficaAssistito.
                string query = "DELETE FROM HeaderRequest WHERE ID_RICHIESTA = @ID_RICHIESTA";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters["@ID_RICHIESTA"].Value = ID_RICHIESTA;
                    numero_record_cancellati = cm.ExecuteNonQuery();
                }
                cn.Close();
            }
            return numero_record_cancellati;
        }

        /// <summary>
        /// Elimina una riga in una tabella
        /// </summary>
        /// <param name="table_name"></param>
        /// <param name="field_name"></param>
        /// <param name="field_value"></param>
        /// <returns></returns>
        public int Delete(string table_name, string field_name, string field_value)
        {
            // Table and column names cannot be passed as command parameters, so they are
            // concatenated into the SQL text below. This check limits them to letters, digits and
            // underscores first. Example: "Prestazione" passes, while "Prestazione x" fails on the
            // space and throws ArgumentException before any connection is opened.
            if (!IsIdentifier(table_name) || !IsIdentifier(field_name))
                throw new ArgumentException("Nome di tabella o di campo non valido");
            int numero_record_cancellati = -1;
            using (DbConnection cn = CreateConnection())
            {
                // Only the value is a parameter, and it is always bound as a string whatever the
                // column's type.
                string query = "DELETE FROM " + table_name + " "+
                    "WHERE " + field_name + " = @FIELD_VALUE";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@FIELD_VALUE", DbType.String));
                    cm.Parameters["@FIELD_VALUE"].Value = field_value;
                    numero_record_cancellati = cm.ExecuteNonQuery();
                }
                cn.Close();
            }
            return numero_record_cancellati;
        }

        /// <summary>
        /// Verifica che il nome sia un identificatore semplice
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static bool IsIdentifier(string name)
        {
            // A null or empty name is rejected at once, so the loop below always sees at least one
            // character.
            if (string.IsNullOrEmpty(name))
                return false;
            foreach (char c in name)
            {
                // char.IsLetterOrDigit accepts Unicode letters and digits as well as ASCII ones. A
                // name containing an accented letter therefore passes.
                if (!char.IsLetterOrDigit(c) && c != '_')
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Racchiude il valore tra apici
        /// </summary>
        protected string Quote(string Value)
        {
            // Each single quote is doubled and the result is wrapped in single quotes, so l'esame
            // becomes 'l''esame'. A null Value throws NullReferenceException from Replace.
            return "'" + Value.Replace("'", "''") + "'";
        }

        #endregion GET


        /// <summary>
        /// Returns every Prestazione row of one request, whatever its CODICE_FISCALE. The result is
        /// an empty list when none exist.
        /// </summary>
        public List<Prestazione> GetPrestazioniList(string ID_RICHIESTA)
        {
            List<Prestazione> prestazioni_list = new List<Prestazione>();
            using (DbConnection cn = CreateConnection())
            {
                string query = "SELECT * FROM Prestazione WHERE ID_RICHIESTA = @ID_RICHIESTA";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters["@ID_RICHIESTA"].Value = ID_RICHIESTA;
                    using (DbDataReader reader = cm.ExecuteReader())
                    {
                        if (reader.HasRows)
                            prestazioni_list = GetPrestazioniList(reader);
                    }
                }
                cn.Close();
            }
            return prestazioni_list;
        }

        /// <summary>
        /// Same as GetPrestazioniList(string) but keeps only rows whose OUT column equals 1. Rows
        /// inserted with the int default 0 are excluded.
        /// </summary>
        public List<Prestazione> GetPrestazioniStampateList(string ID_RICHIESTA)
        {
            List<Prestazione> prestazioni_list = new List<Prestazione>();
            using (DbConnection cn = CreateConnection())
            {
                string query = "SELECT * FROM Prestazione WHERE ID_RICHIESTA = @ID_RICHIESTA AND OUT = 1";
                using (DbCommand cm = cn.CreateCommand())
                {
                    cm.CommandText = query;
                    cm.Parameters.Add(CreateParameter(cm, "@ID_RICHIESTA", DbType.String));
                    cm.Parameters["@ID_RICHIESTA"].Value = ID_RICHIESTA;
                    using (DbDataReader reader = cm.ExecuteReader())
                    {
                        if (reader.HasRows)
                            prestazioni_list = GetPrestazioniList(reader);
                    }
                }
                cn.Close();
            }
            return prestazioni_list;
        }

        #region Metodi privati

        /// <summary>
        /// Trasforma la riga del db in HeaderRequest
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private HeaderRequest DecodeHeaderRequest(DbDataReader reader)
        {
            // A fresh bean is built for each row. Every column is read by name, so the query must
            // return all five of them, which SELECT * does.
            HeaderRequest header_request = new HeaderRequest();
            header_request.CODICE_FISCALE_MMG = Reader_getValue_s(reader, "CODICE_FISCALE_MMG");
            header_request.CODICE_MMM = Reader_getValue_s(reader, "CODICE_MMM");
            header_request.DATA_RICHIESTA = Reader_getValue_s(reader, "DATA_RICHIESTA");
            header_request.ID_CLIENT = Reader_getValue_s(reader, "ID_CLIENT");
            header_request.ID_RICHIESTA = Reader_getValue_s(reader, "ID_RICHIESTA");
            return header_request;
        }

        /// <summary>
        /// Trasforma la riga del db in AnagraficaAssistito
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private AnagraficaAssistito DecodeAnagraficaAssistito(DbDataReader reader)
        {
            // Each string field passes through Reader_getValue_s, so NULL columns become empty
            // strings on the bean.
            AnagraficaAssistito anagrafica_assistito = new AnagraficaAssistito();
            anagrafica_assistito.ID_RICHIESTA = Reader_getValue_s(reader, "ID_RICHIESTA");
            anagrafica_assistito.CODICE_FISCALE = Reader_getValue_s(reader, "CODICE_FISCALE");
            anagrafica_assistito.COGNOME = Reader_getValue_s(reader, "COGNOME");
            anagrafica_assistito.COMUNE_NASCITA = Reader_getValue_s(reader, "COMUNE_NASCITA");
            anagrafica_assistito.DATA_NASCITA = Reader_getValue_s(reader, "DATA_NASCITA");
            anagrafica_assistito.NOME = Reader_getValue_s(reader, "NOME");
            anagrafica_assistito.SESSO = Reader_getValue_s(reader, "SESSO");
            return anagrafica_assistito;
        }

        /// <summary>
        /// Trasforma la riga del db in Prestazione
        /// </summary>
        /// <param name="reader"></param>
        /// <returns></returns>
        private Prestazione DecodePrestazione(DbDataReader reader)
        {
            // COD_PROBLEMA is read here even though only UpdatePrestazioneSetCodiceProblema writes
            // it. The IN column is not read at all, so beans never reflect that flag.
            Prestazione prestazione = new Prestazione();
            prestazione.ID_RICHIESTA = Reader_getValue_s(reader, "ID_RICHIESTA");
            prestazione.COD_PREST_REG = Reader_getValue_s(reader, "COD_PREST_REG");
            prestazione.COD_PROBLEMA = Reader_getValue_s(reader, "COD_PROBLEMA");
            prestazione.DATA_PREVISTA = Reader_getValue_s(reader, "DATA_PREVISTA");
            prestazione.RIF_CM_PRESTAZIONE = Reader_getValue_s(reader, "RIF_CM_PRESTAZIONE");
            prestazione.RIF_MW = Reader_getValue_s(reader, "RIF_MW");
            prestazione.DATA_RICETTA = Reader_getValue_s(reader, "DATA_RICETTA");
            prestazione.IUP = Reader_getValue_s(reader, "IUP");
            prestazione.RUR = Reader_getValue_s(reader, "RUR");
            prestazione.QUESITO_DIAGNOSTICO = Reader_getValue_s(reader, "QUESITO_DIAGNOSTICO");
            prestazione.PRIORITA = Reader_getValue_s(reader, "PRIORITA");
            prestazione.CODICE_ESENZIONE = Reader_getValue_s(reader, "CODICE_ESENZIONE");
            prestazione.CODICE_FISCALE = Reader_getValue_s(reader, "CODICE_FISCALE");
            prestazione.RIF_PAI = Reader_getValue_s(reader, "RIF_PAI");
            // OUT is the only integer field. It is read through Reader_getValue_i, so a NULL OUT
            // decodes as 0.
            prestazione.OUT = Reader_getValue_i(reader, "OUT");
            return prestazione;
        }

        /// <summary>
        /// Legge valore stringa dal database
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private string Reader_getValue_s(DbDataReader reader, string fieldName)
        {
            string return_value = string.Empty;
            // DBNull becomes string.Empty, so a NULL column and an empty column read the same. A
            // decoded bean that is written back stores "" where NULL used to be.
            if (reader[fieldName] != DBNull.Value)
                return_value = Convert.ToString(reader[fieldName]);
            return return_value;
        }

        /// <summary>
        /// Legge valore intero dal database
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        private int Reader_getValue_i(DbDataReader reader, string fieldName)
        {
            int return_value = 0;
            // NULL yields 0. Convert.ToInt32 also accepts a boolean column (true becomes 1) and
            // numeric text, and throws OverflowException for values outside the Int32 range.
            if (reader[fieldName] != DBNull.Value)
                return_value = Convert.ToInt32(reader[fieldName]);
            return return_value;
        }
        
        #endregion Metodi privati


        /// <summary>
        /// Ricava il percorso del file della connnection string
        /// </summary>
        /// <param name="connectionString"></param>
        /// <returns></returns>
        private string getFilePathFromConnectionString(string connectionString)
        {
            string return_value = string.Empty;

            // Attributes are split on ';' and not trimmed. In "Version=3; Data Source=app.db", the
            // second attribute keeps its leading space and does not match below.
            string[] attributes = connectionString.Split(';');
            if (attributes.Length > 0)
            {
                foreach (string attribute in attributes)
                {
                    // The comparison is on the lower-cased attribute, so "DATA SOURCE" and "Data
                    // Source" both match, but "DataSource" without the space does not.
                    if (attribute.ToLower().StartsWith("data source"))
                    {
                        int attr_value_separator = attribute.IndexOf("=");
                        if (attr_value_separator > 0)
                        {
                            // Everything after the first '=' is taken as is. "Data Source=app.db"
                            // yields "app.db", while "Data Source = app.db" yields " app.db" with
                            // a leading space.
                            return_value = attribute.Substring(attr_value_separator + 1);
                        }
                        // The loop stops at the first matching attribute even when it has no '=',
                        // in which case the result stays empty.
                        break;
                    }
                }
            }
            // An empty string is the not-found result, returned when no attribute matches or the
            // match has no value.
            return return_value;
        }
    }
}
