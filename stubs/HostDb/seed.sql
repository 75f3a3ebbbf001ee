-- Seed of the host stand-in database: one doctor (medico/medico), three patients, one problem (ICD9 401.9),
-- lookup rows, options and the host version read by the native stand-ins (>= 693: MEF rules from project attributes).
INSERT INTO users (userid, nomeuser, cognomeuser, nomepass, parola, tipo_utente, sono_ospite, codice_fiscale,
  codice_regionale_mmg, codice_partita_iva, email, codice_asl, codice_regione, distretto_asl, tipo_mille, contratto,
  cod_struttura_sanitaria)
  VALUES ('0000001', 'MARIO', 'ROSSI', 'medico', 'medico', 'T', 'N', 'RSSMRA70A01H501U', '123456', '01234567890',
  'mario.rossi@example.it', '301', '030', '01', 'T', 'MMG', '');
INSERT INTO figure (ut_code, fi_medi, fi_funz, data_upd, time_last) VALUES ('0000001', '0000001', 'T', '2024-01-01', '2024-01-01');
INSERT INTO user_opzioni (userid, opzione, valore, data_upd) VALUES
  ('0000001', 'timbro_riga1', 'DOTT. MARIO ROSSI', '2024-01-01'),
  ('0000001', 'ho_miei_nre', 'true', '2024-01-01');
INSERT INTO versione_host (versione) VALUES ('700');

INSERT INTO tabella_comuni (istat, denominazione, codice_catastale, cap, provincia) VALUES
  ('058091', 'ROMA', 'H501', '00100', 'RM'),
  ('015146', 'MILANO', 'F205', '20100', 'MI'),
  ('017029', 'BRESCIA', 'B157', '25100', 'BS');
INSERT INTO tabella_icd9 (icd9, denominazione) VALUES
  ('401.9', 'IPERTENSIONE ESSENZIALE NON SPECIFICATA'),
  ('250.00', 'DIABETE MELLITO SENZA COMPLICAZIONI');
INSERT INTO tabella_conversione_esenzioni (codice_mw, codice_libretto, codice_reg, codice_regione) VALUES
  ('0031', '031.401', '031.401.9', '030'),
  ('0013', '013.250', '013.250.00', '030'),
  ('E01', 'E01', 'E01', '030');
INSERT INTO farmaci (codice_minsan, nome, codice_atc, codice_principio_attivo, principio_attivo, classe, codice_forma,
  tipo_ricetta, nota_ssn, prescrivibilita, registro_usl, codice_tipo_prodotto, confronto_terapeutico)
  VALUES ('012745093', 'AMLODIPINA 10CPR 5MG', 'C08CA01', '0101', 'AMLODIPINA', 'A', 'CPR', 'R', '', 'S', 'N', '1', '');

INSERT INTO pazienti (codice, cognome, nome, sesso, data_nascita, codice_fiscale, comune_di_nascita, provincia_nascita,
  codice_istat_nascita, pa_convenzione, numero_tessera, privacy_autorizzazione, codice_lingua) VALUES
  ('0000000000000000000001', 'BIANCHI', 'LUCA', 'M', '1960-05-10', 'BNCLCU60E10H501X', 'ROMA', 'RM', '058091', 'S', '80380000000000000001', '1', 'IT'),
  ('0000000000000000000002', 'VERDI', 'ANNA', 'F', '1975-02-20', 'VRDNNA75B60F205Z', 'MILANO', 'MI', '015146', 'S', '80380000000000000002', '1', 'IT'),
  ('0000000000000000000003', 'NERI', 'GIOVANNI', 'M', '1950-11-03', 'NREGNN50S03B157Y', 'BRESCIA', 'BS', '017029', 'S', '80380000000000000003', '1', 'IT');
INSERT INTO nos_002 (codice, pa_medi, pa_ind, domi_civico, pa_pro, pa_cit, pa_cap, domi_istat, resid_indi, resid_civico,
  resid_pro, comu_resid, resid_cap, resid_istat, pa_tel, pa_dscelta, asl_appartenenza, asl_assistenza) VALUES
  ('0000000000000000000001', '0000001', 'VIA ROMA', '1', 'MI', 'MILANO', '20100', '015146', 'VIA ROMA', '1', 'MI', 'MILANO', '20100', '015146', '021234567', '2010-01-01', '301', '301'),
  ('0000000000000000000002', '0000001', 'VIA DANTE', '2', 'MI', 'MILANO', '20100', '015146', 'VIA DANTE', '2', 'MI', 'MILANO', '20100', '015146', '027654321', '2012-03-01', '301', '301'),
  ('0000000000000000000003', '0000001', 'CORSO ITALIA', '3', 'BS', 'BRESCIA', '25100', '017029', 'CORSO ITALIA', '3', 'BS', 'BRESCIA', '25100', '017029', '030111222', '2015-06-01', '301', '301');
INSERT INTO problema (codice, userid, codice_icd9_cm, nome_problema, data_inizio, data_registrazione, stato, certezza,
  modalita, attivo, profondita) VALUES
  ('0000000000000000000001', '0000001', '401.9', 'IPERTENSIONE ESSENZIALE NON SPECIFICATA', '2020-03-15', '2020-03-15', 'A', 'C', 'N', 'true', 'I');
