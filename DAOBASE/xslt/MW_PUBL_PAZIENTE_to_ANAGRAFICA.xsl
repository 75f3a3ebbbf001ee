<?xml version="1.0" encoding="UTF-8"?>
<!-- Anagrafica MW (Publ_Paziente) → anagrafica del paziente per i metadati IHE (DaoTools.GetMetadatiIHE):
     i dati del primo paziente; l'intestazione (SOFTWARE_INVIANTE, id_progetto) la aggiunge il programma. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" encoding="UTF-8"/>
  <xsl:template match="/">
    <ANAGRAFICA>
      <Intestazione/>
      <xsl:copy-of select="(//PAZIENTE)[1]"/>
    </ANAGRAFICA>
  </xsl:template>
</xsl:stylesheet>
