<?xml version="1.0" encoding="utf-8"?>
<!-- Dalla Publ_Impegnativa del Sylenor alla busta SOAP di registraPrescrizioniPrescrittoreDC
     (solo i campi letti da CregManagerApp: data emissione, priorità, quesito diagnostico, esenzione) -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:soap-env="http://schemas.xmlsoap.org/soap/envelope/"
    xmlns:m="http://www.crs.lombardia.it/schemas/DCSanita/GSSC/2015-01/registraPrescrizioniPrescrittoreDC/">
  <xsl:output method="xml" encoding="utf-8" indent="yes"/>
  <xsl:template match="/">
    <xsl:variable name="impegnativa" select="(//Publ_Impegnativa/Elenco_impegnative/IMPEGNATIVA)[1]"/>
    <soap-env:Envelope>
      <soap-env:Body>
        <m:GSSC.registraPrescrizioniPrescrittoreDC>
          <param>
            <prescrizionePrescrittore>
              <datiAmministrativiPrescrizione>
                <dataEmissione><xsl:value-of select="$impegnativa/data_impegnativa"/></dataEmissione>
                <classePriorita><xsl:value-of select="$impegnativa/priorita"/></classePriorita>
              </datiAmministrativiPrescrizione>
              <datiSensibiliPrescrizione>
                <testoQuesitoDiagnostico><xsl:value-of select="$impegnativa/quesito_diagnostico"/></testoQuesitoDiagnostico>
                <codiceEsenzione><xsl:value-of select="$impegnativa/codice_esenzione"/></codiceEsenzione>
              </datiSensibiliPrescrizione>
            </prescrizionePrescrittore>
          </param>
        </m:GSSC.registraPrescrizioniPrescrittoreDC>
      </soap-env:Body>
    </soap-env:Envelope>
  </xsl:template>
</xsl:stylesheet>
