-- Stand-in for the database of the medical-records host program (the "Sylenor.Server" COM host and its
-- direct back end). Table and column names are those the project's code names: the host SQL in
-- DAO (Sylenor.cs, MillepatPorting.cs), the host datasets and their attributes. Dates are TEXT (yyyy-MM-dd).
-- Ids: users 7 chars, patients (codice) 22 chars; record ids are the rowid.

-- Users (doctors and staff) and their links (figure: ut_code works for titolare fi_medi)
CREATE TABLE users (userid TEXT PRIMARY KEY, nomeuser TEXT, cognomeuser TEXT, nomepass TEXT, parola TEXT,
  tipo_utente TEXT, sono_ospite TEXT, codice_fiscale TEXT, codice_regionale_mmg TEXT, codice_partita_iva TEXT,
  email TEXT, codice_asl TEXT, codice_regione TEXT, distretto_asl TEXT, tipo_mille TEXT, contratto TEXT,
  cod_struttura_sanitaria TEXT);
CREATE TABLE figure (ut_code TEXT, fi_medi TEXT, fi_funz TEXT, data_upd TEXT, time_last TEXT);
CREATE TABLE ut_story (nomeuser TEXT, userid TEXT, data_upd TEXT, time_last TEXT);
-- Options: userid is the user id, or the object (MACCHINA, DATABASE, SISTEMA) for the other levels
CREATE TABLE user_opzioni (userid TEXT, opzione TEXT, valore TEXT, data_upd TEXT, time_last TEXT);
CREATE TABLE elenco_tabelle (tabella TEXT, chiave1 TEXT, data_upd TEXT, time_last TEXT);
CREATE VIEW tables AS SELECT * FROM elenco_tabelle;
CREATE TABLE versione_host (versione TEXT);

-- Lookup tables
CREATE TABLE tabella_comuni (istat TEXT, denominazione TEXT, codice_catastale TEXT, cap TEXT, provincia TEXT);
CREATE TABLE tabella_icd9 (icd9 TEXT, denominazione TEXT);
CREATE TABLE tabella_conversione_esenzioni (codice_mw TEXT, codice_libretto TEXT, codice_reg TEXT, codice_regione TEXT);
CREATE TABLE farmaci (codice_minsan TEXT PRIMARY KEY, nome TEXT, codice_atc TEXT, codice_principio_attivo TEXT,
  principio_attivo TEXT, classe TEXT, codice_forma TEXT, tipo_ricetta TEXT, nota_ssn TEXT, prescrivibilita TEXT,
  registro_usl TEXT, codice_tipo_prodotto TEXT, confronto_terapeutico TEXT);

-- Patients: registry (pazienti) and doctor's list (nos_002, pa_medi = titolare)
CREATE TABLE pazienti (codice TEXT PRIMARY KEY, cognome TEXT, nome TEXT, sesso TEXT, data_nascita TEXT,
  codice_fiscale TEXT, comune_di_nascita TEXT, provincia_nascita TEXT, codice_istat_nascita TEXT, decesso TEXT,
  pa_convenzione TEXT, numero_tessera TEXT, privacy_autorizzazione TEXT, codice_lingua TEXT, email TEXT,
  telefono_cellulare TEXT, identificativo_privato TEXT);
CREATE TABLE nos_002 (codice TEXT PRIMARY KEY, pa_medi TEXT, pa_ind TEXT, domi_civico TEXT, pa_pro TEXT,
  pa_cit TEXT, pa_cap TEXT, domi_istat TEXT, resid_indi TEXT, resid_civico TEXT, resid_pro TEXT, comu_resid TEXT,
  resid_cap TEXT, resid_istat TEXT, pa_tel TEXT, pa_drevoca TEXT, pa_dscelta TEXT, asl_appartenenza TEXT,
  asl_assistenza TEXT, data_upd TEXT, time_last TEXT);
-- Registers (e.g. REG0036), notices and diary entries of a patient
CREATE TABLE registri (codice TEXT, registro TEXT, userid TEXT, data_upd TEXT);
CREATE TABLE avvisi (codice TEXT, testo TEXT, userid TEXT, data_upd TEXT);
CREATE TABLE diario (codice TEXT, tipo TEXT, testo TEXT, userid TEXT, data_upd TEXT);

-- Clinical record (cart_*: host SQL names; others: dataset names)
CREATE TABLE cart_visite (rowid INTEGER PRIMARY KEY, codice TEXT, data_open TEXT, tipo TEXT, userid TEXT);
CREATE TABLE problema (rowid INTEGER PRIMARY KEY, codice TEXT, userid TEXT, codice_icd9_cm TEXT,
  codice_mw_estensione_icd9 TEXT, nome_problema TEXT, data_inizio TEXT, data_registrazione TEXT, stato TEXT,
  certezza TEXT, modalita TEXT, attivo TEXT, profondita TEXT, classe_patologia TEXT);
CREATE TABLE annotazione_problema (rowid INTEGER PRIMARY KEY, codice TEXT, userid TEXT, id_problema_mw TEXT,
  testo_annotazione TEXT, data_registrazione TEXT, tipo_annotazione TEXT);
CREATE TABLE intolleranza_da_farmaco (rowid INTEGER PRIMARY KEY, codice TEXT, userid TEXT, codice_minsan TEXT,
  nome_intolleranza TEXT, data_registrazione TEXT, breve_nota_intolleranza TEXT, profondita TEXT);
-- Exams (prescrizione_accertamento); ac_code = exam code, ac_mem = report text
CREATE TABLE cart_accert (rowid INTEGER PRIMARY KEY, codice TEXT, userid TEXT, ac_code TEXT, ac_mem TEXT,
  nome_prescrizione TEXT, codice_nomenclatore_tariffario TEXT, codice_mw_tipo_prescrizione TEXT,
  data_richiesta TEXT, data_esecuzione TEXT, id_problema_mw TEXT, stampabile TEXT, stampato TEXT,
  codice_mw_indotto TEXT, origine_spesa_indotto TEXT, codice_mw_esenzione TEXT, numero_esenzione TEXT,
  codice_mw_tipo_esenzione TEXT, prezzo_unitario_euro TEXT, urgenza_accertamento TEXT,
  codice_giustificazione_prescrizione TEXT, risultato_valore_breve TEXT, risultato_valori_normali TEXT,
  evidenza TEXT, data_upd TEXT, time_last TEXT);
-- Prescriptions (impegnativa): id_imp = NRE-based barcode, id_aggiuntivo = IUP; rows link exams/drugs (rowid_tar)
CREATE TABLE cart_impegnative (rowid INTEGER PRIMARY KEY, codice TEXT, userid TEXT, firmatario TEXT,
  id_imp TEXT, id_aggiuntivo TEXT, data_open TEXT, commento TEXT, motivo TEXT, codice_esenzione TEXT,
  priorita TEXT, concesso_ssn TEXT, data_upd TEXT, time_last TEXT);
CREATE TABLE cart_righe_impegnative (rowid INTEGER PRIMARY KEY, codice TEXT, rowid_imp INTEGER, rowid_tar INTEGER,
  quantita TEXT);
CREATE TABLE extended_impegnativa (rowid_imp INTEGER, tipo_ext TEXT, valore TEXT);
CREATE TABLE cart_immagini (rowid INTEGER PRIMARY KEY, codice TEXT, userid TEXT, tabella TEXT, indirizzo TEXT,
  numero TEXT, note TEXT, tipo TEXT, dati TEXT, ora TEXT, data_upd TEXT, time_last TEXT);
-- Exemptions (Elenco_esenzioni, esenzione); sigla_si 'a' active, 'b' disabled
CREATE TABLE cart_paz_ese (rowid INTEGER PRIMARY KEY, codice TEXT, dese TEXT, dscdese TEXT, cod_ese TEXT,
  numese TEXT, motese TEXT, sigla_si TEXT, cp_code TEXT, cod_reg TEXT, data_upd TEXT, time_last TEXT);
-- Drug prescriptions (prescrizione_farmaco); co_codifa = minsan, te_c_flag 'C' = continuous
CREATE TABLE cart_terap (rowid INTEGER PRIMARY KEY, codice TEXT, userid TEXT, co_codifa TEXT, data_open TEXT,
  te_c_flag TEXT, stampato TEXT, nome_prescrizione TEXT, codice_atc TEXT, codice_principio_attivo TEXT,
  codice_mw_classe_farmaco TEXT, posologia TEXT, quantita TEXT, farmaco_fascia TEXT, prezzo_unitario_euro TEXT,
  id_problema_mw TEXT, data_fine TEXT, evidenza TEXT, data_upd TEXT, time_last TEXT);
CREATE TABLE pressione (rowid INTEGER PRIMARY KEY, codice TEXT, userid TEXT, data_esecuzione TEXT,
  pressione_minima TEXT, pressione_massima TEXT, frequenza_cardiaca TEXT, breve_nota_pressione TEXT);
CREATE TABLE vaccino (rowid INTEGER PRIMARY KEY, codice TEXT, userid TEXT, data_esecuzione TEXT, data_scadenza TEXT,
  nome_vaccino TEXT, codice_atc TEXT, lotto TEXT, codice_regionale_categoria_rischio_vaccino TEXT,
  nome_categoria_rischio_vaccino TEXT, breve_nota_vaccino TEXT);
CREATE TABLE prestazione_incentivante (rowid INTEGER PRIMARY KEY, codice TEXT, userid TEXT, data_esecuzione TEXT,
  codice_mw_tipo_pip TEXT, codice_mw_pip TEXT, nome_prestazione TEXT, pip_addenda_asl TEXT, id_esecutore_pipp TEXT,
  breve_nota_prestazione TEXT, data_autorizzazione_pip TEXT);
CREATE TABLE registri_e_autorizzazioni (rowid INTEGER PRIMARY KEY, codice TEXT, codice_mw_autorizzazione_registro TEXT,
  data_inizio TEXT, data_fine_autorizzazione_pip TEXT, numero_autorizzazione_pip TEXT, note_autorizzazione_pip TEXT);
CREATE TABLE certificato (rowid INTEGER PRIMARY KEY, codice TEXT, userid TEXT, titolo TEXT, codice_certificato TEXT,
  testo TEXT, allegati TEXT, data_registrazione TEXT, inizio_malattia TEXT, giorni_prognosi TEXT, id_problema_mw TEXT);
