namespace Beans
{
    /// <summary>
    /// Comprende tutti i possibili combinazioni standard di terapia.
    /// </summary>
    public enum TipoDurataTerapia
    {
        /// <summary>
        /// 10 giorni di durata continuativa
        /// </summary>
        Giorni_tutti,
        /// <summary>
        /// 10 giorni di durata continuativa
        /// </summary>
        Giorni_altro,
        /// <summary>
        /// 10 giorni di durata ogni 2 giorni
        /// </summary>
        Giorni_ogni_2,

        /// <summary>
        /// 10 giorni di durata ogni 30 giorni
        /// </summary>
        Giorni_ogni_30,

        /// <summary>
        /// 10 giorni di durata ogni 15 giorni
        /// </summary>
        Giorni_ogni_15,

        /// <summary>
        /// 10 giorni di durata ogni 7 giorni
        /// </summary>
        Giorni_ogni_7,

        /// <summary>
        /// durata continuativa
        /// </summary>
        Continuativa,

        /// <summary>
        /// durata continuativa ogni 2 giorni
        /// </summary>
        Continuativa_ogni_2,

        /// <summary>
        /// durata continuativa ogni 7 giorni
        /// </summary>
        Continuativa_ogni_7,

        /// <summary>
        /// durata continuativa ogni 15 giorni
        /// </summary>
        Continuativa_ogni_15,

        /// <summary>
        /// durata continuativa ogni 30 giorni
        /// </summary>
        Continuativa_ogni_30,

        /// <summary>
        /// durata continuativa per giorno
        /// </summary>
        Continuativa_altro,

        /// <summary>
        /// Per esaurimento confezioni
        /// </summary>
        Esaurimento_Confezioni,

        /// <summary>
        /// Per esaurimento confezioni ogni 2 giorni
        /// </summary>
        Esaurimento_Confezioni_ogni_2,

        /// <summary>
        /// Per esaurimento confezioni ogni 7 giorni
        /// </summary>
        Esaurimento_Confezioni_ogni_7,

        /// <summary>
        /// Per esaurimento confezioni ogni 15 giorni
        /// </summary>
        Esaurimento_Confezioni_ogni_15,

        /// <summary>
        /// Per esaurimento confezioni ogni 30 giorni
        /// </summary>
        Esaurimento_Confezioni_ogni_30,

        /// <summary>
        /// Per esaurimento confezioni per giorno
        /// </summary>
        Esaurimento_Confezioni_altro
    }
}
