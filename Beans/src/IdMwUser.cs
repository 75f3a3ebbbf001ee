/*
 * Keeps one id in two forms, plain text in idStr and uppercase hex in idEsa. Both property setters
 * and the constructor go through setIdMwUser, which picks the form by input length. GetIdMw is a
 * factory that returns null for empty or error-marked text.
 */
using System;
using Beans.Interface;

namespace Beans
{
    
    
    public class IdMwUser:IIdUser
    {
        private String idEsa;
        private String idStr;
        
        /// <summary>
        /// Only another IdMwUser, or a subclass reached through as, can be equal, and both forms
        /// must match. GetHashCode uses idStr alone, which stays consistent because equal objects
        /// share idStr.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;
                
            IdMwUser mw = obj as IdMwUser;
            if (mw == null)
                return false;
            else
                return idEsa==mw.idEsa && idStr==mw.IdStr;
        }

        public override int GetHashCode()
        {
            return idStr == null ? 0 : idStr.GetHashCode();
        }

        public String IdEsa
        {
            get { return this.idEsa; }
            set { this.setIdMwUser(value); }
        }
        
        public String IdStr
        {
            get { return this.idStr; }
            set { this.setIdMwUser(value); }
        }
        
        /// <summary>
        /// Leaves both forms null, so such an object hashes to 0.
        /// </summary>
        public IdMwUser() { }
        public IdMwUser(String idMw) {
            this.setIdMwUser(idMw);
        }
        
        /// <summary>
        /// Seven characters means plain text: "ABCDEFG" gives idStr "ABCDEFG" and idEsa
        /// "41424344454647". Any other length is read as hex and decoded in pairs, which throws on
        /// an odd length. Null input throws on Length.
        /// </summary>
        private void setIdMwUser(String idMw) {
            this.idEsa =  (idMw.Length == 7) ? Utils.ConvertToHex(idMw) : idMw;
            this.idStr = (idMw.Length != 7) ? Utils.ConvertHexToString(idMw) : idMw;
        }

        public static IdMwUser GetIdMw(String idMw) {
            
            IdMwUser id_mmg = null;

            if (idMw.Length > 0 && !idMw.Contains("ERRORE")) {
                id_mmg = new IdMwUser(idMw);
            }
            
            return id_mmg;
        }
        
    }
}
