namespace Beans.x1v1_rpc_server
{
    public interface IX1V1Service
    {
        /**
         * 
         *  Inizializza l'ambiente Virtuale Java
         *  Ritorna true se OK
         *       false se Errore
         */
        bool Init_JavaVM_File(string fileconf);

        /**
         *  Libera l'ambiente Virtuale Java
         *  Ritorna true se OK
         *       false se Errore
         */
        bool Free_JavaVM();

        /**
         *  Crea la classe java in esecuzione
         *  Ritorna l'handle della classe se OK
         *          l'errore se Errore
         */
        uint Call_SJava_V_O_W(string classe, string funzione);

        /**
         *  Chiama una classe Java per ottenere un risultato booleano.
         */
        bool Call_Java_V_B_W(uint handle, string funzione);
        
        /**
         *  Chiama una classe Java passando due parametri stringa e ottiene un risultato booleano.
         */
        bool Call_Java_SS_B_W(uint handle, string funzione, string param1, string param2);

        /**
         *  Chiama una classe Java passando due parametri stringa e ottiene un risultato stringa.
         */
        string Call_Java_SS_S_W(uint handle, string funzione, string param1, string param2);

        /**
         *  Chiama una classe Java passando due parametri stringa e ottiene un risultato intero.
         */
        int Call_Java_SS_I_W(uint handle, string funzione, string param1, string param2);

        /**
         *  Chiama una classe Java passando tre parametri stringa e ottiene un risultato una stringa.
         */
        string Call_Java_SSS_S_W(uint handle, string funzione, string param1, string param2, string param3);

        /**
         *  Chiama una classe Java NON passando parametri e ottiene un risultato intero.
         */
        int Call_Java__I_W(uint handle, string funzione);

        /**
         *  Chiama una classe Java NON passando parametri e ottiene un risultato stringa.
         */
        string Call_Java__S_W(uint handle, string funzione);

        /**
         *  Chiama una classe Java passando un parametro stringa e ottiene un risultato booleano.
         */
        bool Call_Java_S_B_W(uint handle, string funzione, string param1);
    }
}
