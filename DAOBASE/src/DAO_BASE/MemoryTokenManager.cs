using System;
using System.Collections.Generic;

namespace DAO_BASE
{
    /// <summary>
    /// Fornisce la lettura e la scrittura di token memorizzati in un dizionario
    /// </summary>
    public class MemoryTokenManager : Elvetia.Sylenor.Contract.ITokenManager
    {
        /// <summary>
        /// Restituisce un token dal suo nome il codice fiscale dell'assistito del cui oggetto viene archiviato il token, finché non è scaduto
        /// </summary>
        /// <typeparam name="T">Tipo del token</typeparam>
        /// <param name="tokenName">nome del token</param>
        /// <param name="cf">codice fiscale del cui token voglio accedere</param>
        /// <returns></returns>
        public T GetToken<T>(string tokenName, string cf)
        {
            T token = default(T);
            string key = tokenName + "_" + cf;
            if (tokensMap.ContainsKey(key) && DateTime.UtcNow < expiresMap[key].ToUniversalTime())
            {
                token = (T)tokensMap[key];
            }
            return token;
        }

        /// <summary>
        /// Salva il token sulla chiave formata da nome del token + _ + codice fiscale
        /// </summary>
        /// <typeparam name="T">tipo del token</typeparam>
        /// <param name="token">il token da salvare</param>
        /// <param name="tokenName">il nome del token</param>
        /// <param name="cf">il codice fiscale dell'assistito per il quale voglio salvare il token</param>
        /// <returns></returns>
        public bool PutToken<T>(T token, string tokenName, string cf , DateTime Expires)
        {
            string key = tokenName + "_" + cf;
            if (tokensMap.ContainsKey(key))
            {
                tokensMap.Remove(key);
            }

            tokensMap.Add(key, token);
            expiresMap[key] = Expires;
            return true;
        }

        /// <summary>
        /// Elimina l'informazione archiviata nel dizionaro in corrispondenza della chiave composta da tokenName + _ + cf
        /// </summary>
        /// <param name="tokenName"> nome del token</param>
        /// <param name="cf">codice fiscale dell'assistito per il quale ho salvato il token</param>
        /// <returns></returns>
        public bool RemoveToken(string tokenName, string cf)
        {
            string key = tokenName + "_" + cf;
            if (tokensMap.ContainsKey(key))
            {
                return tokensMap.Remove(key);
            }

            return true;
        }

        private Dictionary<string, object> tokensMap = new Dictionary<string, object>();
        private Dictionary<string, DateTime> expiresMap = new Dictionary<string, DateTime>();
    }
}
