<?xml version="1.0" encoding="UTF-8"?>
<!-- Anagrafica (MW_PUBL_PAZIENTE_to_ANAGRAFICA + SOFTWARE_INVIANTE) → richiesta ebXML lcm/rim 3.0 con i metadati
     XDS di un documento: submission set, documento, associazione. Gli id, gli uniqueId e i codici li scrive
     DaoTools.GetMetadatiIHE nei nodi preparati qui. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform"
    xmlns:lcm="urn:oasis:names:tc:ebxml-regrep:xsd:lcm:3.0" xmlns:rim="urn:oasis:names:tc:ebxml-regrep:xsd:rim:3.0">
  <xsl:output method="xml" encoding="UTF-8"/>
  <xsl:template match="/*">
    <xsl:variable name="paz" select="PAZIENTE"/>
    <xsl:variable name="pid" select="concat($paz/codice_fiscale, '^^^&amp;2.16.840.1.113883.2.9.4.3.2&amp;ISO')"/>
    <lcm:SubmitObjectsRequest>
      <rim:RegistryObjectList>
        <rim:RegistryPackage id="" objectType="urn:oasis:names:tc:ebxml-regrep:ObjectType:RegistryObject:RegistryPackage">
          <rim:Slot name="softwareInviante">
            <rim:ValueList><rim:Value><xsl:value-of select="concat(Intestazione/SOFTWARE_INVIANTE/nome_prodotto, ' ', Intestazione/SOFTWARE_INVIANTE/versione_prodotto)"/></rim:Value></rim:ValueList>
          </rim:Slot>
          <xsl:call-template name="classificazione"><xsl:with-param name="schema" select="'urn:uuid:aa543740-bdda-424e-8c96-df4873be8500'"/></xsl:call-template>
          <xsl:call-template name="identificativo"><xsl:with-param name="schema" select="'urn:uuid:96fdda7c-d067-4183-912e-bf5ee74998a8'"/><xsl:with-param name="nome" select="'XDSSubmissionSet.uniqueId'"/></xsl:call-template>
          <xsl:call-template name="identificativo"><xsl:with-param name="schema" select="'urn:uuid:6b5aea1a-874d-4603-a4bc-96a0a7b38446'"/><xsl:with-param name="nome" select="'XDSSubmissionSet.patientId'"/><xsl:with-param name="valore" select="$pid"/></xsl:call-template>
        </rim:RegistryPackage>
        <rim:Classification id="cl_submissionset" classifiedObject="" classificationNode="urn:uuid:a54d6aa5-d40d-43f9-88c5-b4633d873bdd"/>
        <rim:ExtrinsicObject id="" mimeType="text/xml" objectType="urn:uuid:7edca82f-054d-47f2-a032-9b2a5b5186c1">
          <rim:Slot name="sourcePatientId"><rim:ValueList><rim:Value><xsl:value-of select="$pid"/></rim:Value></rim:ValueList></rim:Slot>
          <rim:Slot name="sourcePatientInfo">
            <rim:ValueList>
              <rim:Value>PID-5|<xsl:value-of select="concat($paz/cognome, '^', $paz/nome)"/></rim:Value>
              <rim:Value>PID-7|<xsl:value-of select="$paz/data_nascita"/></rim:Value>
              <rim:Value>PID-8|<xsl:value-of select="$paz/sesso"/></rim:Value>
            </rim:ValueList>
          </rim:Slot>
          <xsl:call-template name="classificazione"><xsl:with-param name="schema" select="'urn:uuid:41a5887f-8865-4c09-adf7-e362475b143a'"/></xsl:call-template>
          <xsl:call-template name="classificazione"><xsl:with-param name="schema" select="'urn:uuid:f0306f51-975f-434e-a61c-c59651d33983'"/></xsl:call-template>
          <xsl:call-template name="classificazione">
            <xsl:with-param name="schema" select="'urn:uuid:f4f85eac-e6cb-4883-b524-f2705394840f'"/>
            <xsl:with-param name="codice" select="'N'"/><xsl:with-param name="nome" select="'Normal'"/><xsl:with-param name="sistema" select="'2.16.840.1.113883.5.25'"/>
          </xsl:call-template>
          <xsl:call-template name="classificazione">
            <xsl:with-param name="schema" select="'urn:uuid:a09d5840-386c-46f2-b5ad-9c3699a4309d'"/>
            <xsl:with-param name="codice" select="'CDAR2/IHE 1.0'"/><xsl:with-param name="nome" select="'CDAR2'"/>
          </xsl:call-template>
          <xsl:if test="Intestazione/SOFTWARE_INVIANTE/id_progetto = 'UMBRIA'">
            <xsl:call-template name="classificazione"><xsl:with-param name="schema" select="'urn:uuid:8caa0d47-e7b0-41c2-b49a-1e273d48966f'"/></xsl:call-template>
          </xsl:if>
          <xsl:call-template name="identificativo"><xsl:with-param name="schema" select="'urn:uuid:58a6f841-87b3-4a3e-92fd-a8ffeff98427'"/><xsl:with-param name="nome" select="'XDSDocumentEntry.patientId'"/><xsl:with-param name="valore" select="$pid"/></xsl:call-template>
          <xsl:call-template name="identificativo"><xsl:with-param name="schema" select="'urn:uuid:2e82c1f6-a085-4c72-9da3-8640a32e42ab'"/><xsl:with-param name="nome" select="'XDSDocumentEntry.uniqueId'"/></xsl:call-template>
        </rim:ExtrinsicObject>
        <rim:Association id="as_hasmember" associationType="urn:oasis:names:tc:ebxml-regrep:AssociationType:HasMember" sourceObject="" targetObject="">
          <rim:Slot name="SubmissionSetStatus"><rim:ValueList><rim:Value>Original</rim:Value></rim:ValueList></rim:Slot>
        </rim:Association>
      </rim:RegistryObjectList>
    </lcm:SubmitObjectsRequest>
  </xsl:template>

  <xsl:template name="classificazione">
    <xsl:param name="schema"/><xsl:param name="codice"/><xsl:param name="nome"/><xsl:param name="sistema"/>
    <rim:Classification id="cl_{substring-after($schema, 'urn:uuid:')}" classificationScheme="{$schema}" classifiedObject="" nodeRepresentation="{$codice}">
      <rim:Slot name="codingScheme"><rim:ValueList><rim:Value><xsl:value-of select="$sistema"/></rim:Value></rim:ValueList></rim:Slot>
      <rim:Name><rim:LocalizedString value="{$nome}"/></rim:Name>
    </rim:Classification>
  </xsl:template>

  <xsl:template name="identificativo">
    <xsl:param name="schema"/><xsl:param name="nome"/><xsl:param name="valore"/>
    <rim:ExternalIdentifier id="ei_{substring-after($schema, 'urn:uuid:')}" identificationScheme="{$schema}" registryObject="" value="{$valore}">
      <rim:Name><rim:LocalizedString value="{$nome}"/></rim:Name>
    </rim:ExternalIdentifier>
  </xsl:template>
</xsl:stylesheet>
