-- Tables the native stand-ins (millecab, rgregole) read from the host stand-in database; merge into stubs/HostDb.
-- Host version: 700, a host new enough (>= 693) for ProfileManager to read MEF enablement from project attributes.
CREATE TABLE versione_host (versione TEXT);
CREATE TABLE tabella_conversione_esenzioni (codice_mw TEXT, codice_libretto TEXT, codice_reg TEXT, codice_regione TEXT);

INSERT INTO versione_host (versione) VALUES ('700');
INSERT INTO tabella_conversione_esenzioni (codice_mw, codice_libretto, codice_reg, codice_regione) VALUES
  ('0031', '031.401', '031.401.9', '030'),
  ('0013', '013.250', '013.250.00', '030'),
  ('E01', 'E01', 'E01', '030');
