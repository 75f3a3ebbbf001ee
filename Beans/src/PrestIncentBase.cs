/*
 * Holds an item's id, type, name and optional price. The strings start empty and Prezzo starts
 * null.
 */
using System;
using Beans.Abstract;


namespace Beans
{
    public class PrestIncentBase
    {
        String _id=String.Empty;
        String _tipo = String.Empty;
        String _nome = String.Empty;
        Nullable<decimal> _prezzo = null;

        public String Id 
        {
            get { return this._id; }
            set { this._id = value; }
        }
        public String Tipo
        {
            get { return this._tipo; }
            set { this._tipo = value; }
        }

        public String Nome
        {
            get { return this._nome; }
            set { this._nome = value; }
        }

        /// <summary>
        /// Nullable, so a missing price (null) stays distinct from a price of zero.
        /// </summary>
        public Nullable<decimal> Prezzo
        {
            get { return this._prezzo; }
            set { this._prezzo = value; }
        }
        
    }
	
}
