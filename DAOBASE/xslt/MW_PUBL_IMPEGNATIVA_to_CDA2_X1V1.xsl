<?xml version="1.0" encoding="UTF-8"?>
<!-- Prescrizione MW (Publ_Impegnativa arricchita da DaoTools.GetMwPrescriptionPost) → documento HL7 CDA R2
     della prescrizione: id = id_aggiuntivo (CF firmatario + NRE), codice LOINC del tipo di prescrizione,
     paziente, medico firmatario, ASL e una voce per ogni accertamento. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform" xmlns="urn:hl7-org:v3">
  <xsl:output method="xml" encoding="UTF-8"/>
  <xsl:template match="/*">
    <xsl:variable name="imp" select="Elenco_impegnative/IMPEGNATIVA[1]"/>
    <xsl:variable name="paz" select="Elenco_pazienti/PAZIENTE[1]"/>
    <xsl:variable name="mmg" select="Intestazione/MEDICO_INVIANTE/MMG"/>
    <xsl:variable name="oidCf" select="'2.16.840.1.113883.2.9.4.3.2'"/>
    <xsl:variable name="regione" select="$mmg/ASL_DI_CONVENZIONE/ASL/codice_regione"/>
    <ClinicalDocument>
      <typeId root="2.16.840.1.113883.1.3" extension="POCD_HD000040"/>
      <id root="2.16.840.1.113883.2.9.2.{$regione}.4.4" extension="{$imp/@id_aggiuntivo}"/>
      <xsl:choose>
        <xsl:when test="Elenco_prescrizioni_farmaci">
          <code code="57833-6" codeSystem="2.16.840.1.113883.6.1" codeSystemName="LOINC" displayName="Prescrizione farmaceutica"/>
        </xsl:when>
        <xsl:otherwise>
          <code code="57832-8" codeSystem="2.16.840.1.113883.6.1" codeSystemName="LOINC" displayName="Prescrizione specialistica"/>
        </xsl:otherwise>
      </xsl:choose>
      <effectiveTime value="{$imp/data_impegnativa}"/>
      <confidentialityCode code="N" codeSystem="2.16.840.1.113883.5.25"/>
      <languageCode code="it-IT"/>
      <recordTarget>
        <patientRole>
          <id root="{$oidCf}" extension="{$paz/codice_fiscale}"/>
          <patient>
            <name><family><xsl:value-of select="$paz/cognome"/></family><given><xsl:value-of select="$paz/nome"/></given></name>
            <administrativeGenderCode code="{$paz/sesso}" codeSystem="2.16.840.1.113883.5.1"/>
            <birthTime value="{$paz/data_nascita}"/>
          </patient>
        </patientRole>
      </recordTarget>
      <author>
        <time value="{$imp/data_impegnativa}"/>
        <assignedAuthor>
          <id root="{$oidCf}" extension="{$mmg/PERSONA/codice_fiscale}"/>
          <id root="2.16.840.1.113883.2.9.2.{$regione}.4.2" extension="{$mmg/codice_regionale_mmg}"/>
          <assignedPerson>
            <name><family><xsl:value-of select="$mmg/PERSONA/cognome"/></family><given><xsl:value-of select="$mmg/PERSONA/nome_persona"/></given></name>
          </assignedPerson>
        </assignedAuthor>
      </author>
      <custodian>
        <assignedCustodian>
          <representedCustodianOrganization>
            <id root="2.16.840.1.113883.2.9.4.1.1" extension="{$regione}{$mmg/ASL_DI_CONVENZIONE/ASL/codice_asl}"/>
          </representedCustodianOrganization>
        </assignedCustodian>
      </custodian>
      <component>
        <structuredBody>
          <component>
            <section>
              <title>Prescrizione</title>
              <text>
                <paragraph>Quesito diagnostico: <xsl:value-of select="$imp/quesito_diagnostico"/></paragraph>
                <paragraph>Esenzione: <xsl:value-of select="$imp/codice_esenzione"/></paragraph>
                <paragraph>Priorità: <xsl:value-of select="$imp/priorita"/></paragraph>
              </text>
              <xsl:for-each select="Elenco_prescrizioni_accertamenti/PRESCRIZIONE_ACCERTAMENTO">
                <entry>
                  <observation classCode="OBS" moodCode="RQO">
                    <code code="{codice_accertamento}" displayName="{descrizione}"/>
                    <priorityCode code="{$imp/priorita}"/>
                    <repeatNumber value="{quantita}"/>
                  </observation>
                </entry>
              </xsl:for-each>
            </section>
          </component>
        </structuredBody>
      </component>
    </ClinicalDocument>
  </xsl:template>
</xsl:stylesheet>
