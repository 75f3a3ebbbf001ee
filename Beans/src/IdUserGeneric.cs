/*
 * Stores a single identifier string, IdStr, and derives IdEsa from it on demand, so only one form
 * is ever stored.
 */
using System;
using Beans.Interface;

namespace Beans
{
    public class IdUserGeneric : IIdUser
    {
        private String idStr;

        /// <summary>
        /// Equal to any IIdUser, an IdMwPatient included, whose IdStr matches this one; a null
        /// IdStr equals another null IdStr.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            IIdUser pat = obj as IIdUser;
            if (pat == null)
                return false;
            else
                return idStr == pat.IdStr;
        }
        public override int GetHashCode()
        {
            return idStr == null ? 0 : idStr.GetHashCode();
        }
        /// <summary>
        /// Reading returns String.Empty for a null or empty IdStr, and Utils.ConvertToHex of IdStr
        /// otherwise. Writing stores Utils.ConvertHexToString of the value in IdStr.
        /// </summary>
        public String IdEsa
        {
            get
            {
                if (String.IsNullOrEmpty(idStr))
                    return String.Empty;
                else
                    return Utils.ConvertToHex(idStr);
            }
            set
            {
                idStr = Utils.ConvertHexToString(value);
            }
        }

        public String IdStr
        {
            get { return this.idStr; }
            set
            {
                idStr = value;
            }
        }

        public IdUserGeneric()
        {
            idStr = String.Empty;
        }
        public IdUserGeneric(String id)
        {
            idStr = id;
        }

    }
}
