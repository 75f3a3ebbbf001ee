<?xml version="1.0" encoding="UTF-8"?>
<!-- Prescrizione MW (Publ_Impegnativa) arricchita: la copia così com'è, senza gli elenchi di prescrizioni vuoti,
     così che una ricetta senza accertamenti né farmaci risulti a testo libero (DaoTools.GetCdaVeneto). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="xml" encoding="UTF-8"/>
  <xsl:template match="@*|node()">
    <xsl:copy>
      <xsl:apply-templates select="@*|node()"/>
    </xsl:copy>
  </xsl:template>
  <xsl:template match="/*/Elenco_prescrizioni_accertamenti[not(PRESCRIZIONE_ACCERTAMENTO)]|/*/Elenco_prescrizioni_farmaci[not(*)]"/>
</xsl:stylesheet>
