/*
 * Wraps a native DBF table handle for code translation lookups. The constructor creates the
 * handle, registers four index tags keyed on uppercased TIPO_COD followed by a code and optionally
 * a branch field, opens the file and selects TRA_CB_MW. Callers then pick a tag, Seek a key and
 * read fields with Get; Dispose frees the handle.
 */
using System;
using System.Runtime.InteropServices;
using Elvetia.Sylenor.Contract;

namespace DAO.Transcod {
    // classe wrapper di transcod
    public class TransCod : ITransCod, IDisposable {

		/// <summary>
		/// Integer handle from NewDbfObj; every native call takes it, and it is freed by Dispose.
		/// </summary>
		private int handler;

        [DllImport("dedfox.dll")]
        private static extern int NewDbfObj();

        [DllImport("dedfox.dll")]
        private static extern int ObjAddTag(int h_dbf, string s_nome_tag, string s_espressione, int i_unico, int i_descend);

        [DllImport("dedfox.dll")]
        private static extern int ObjUse(int h_dbf, string fn_dbf);

        [DllImport("dedfox.dll")]
        private static extern int ObjSetTag(int h_dbf, string s_nome_tag);

        [DllImport("dedfox.dll")]
        private static extern int ObjSeek(int h_dbf, string s_seek);

        [DllImport("dedfox.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        internal static extern unsafe sbyte* ObjFieldGet(int h_dbf, string s_nome_campo);

        [DllImport("dedfox.dll")]
        private static extern void DeleteDbfObj(int h_dbf);

		public TransCod(string Filename){
            handler = NewDbfObj();

			// Tags are registered before ObjUse opens the file; each key uppercases its fields, so
			// Seek values should be uppercase and follow tag order, e.g. TIPO_COD then CODICE_MW
			// for TRA_CO_MW.
			ObjAddTag( handler,  "TRA_CO_MW", "UPPER(TIPO_COD)+UPPER(CODICE_MW)", 0, 0 );
			ObjAddTag( handler,  "TRA_CO_ES", "UPPER(TIPO_COD)+UPPER(CODICE_ES)", 0, 0 );

			ObjAddTag( handler,  "TRA_CB_MW", "UPPER(TIPO_COD)+UPPER(CODICE_MW)+UPPER(BRANCA_MW)", 0, 0 );
			ObjAddTag( handler,  "TRA_CB_ES", "UPPER(TIPO_COD)+UPPER(CODICE_ES)+UPPER(BRANCA_ES)", 0, 0 );

			ObjUse(handler, Filename);

			ObjSetTag(handler, "TRA_CB_MW");
		}


		public void SetTagCodiceMw(){
			ObjSetTag(handler, "TRA_CO_MW");
		}

		public void SetTagCodiceEs(){
			ObjSetTag(handler, "TRA_CO_ES");
		}

		public void SetTagCodiceBrancaEs(){
			ObjSetTag(handler, "TRA_CB_ES");
		}

		public void SetTagCodiceBrancaMW(){
			ObjSetTag(handler, "TRA_CB_MW");
		}

		public bool Seek( string value ){
			int result = ObjSeek(handler, value);
			// Searches the active tag; a nonzero native result is taken as a match.
			return (result != 0);
		}

		public unsafe string Get(string FieldName){
            // Copies the field of the current record and strips the trailing spaces that pad
            // fixed-width DBF fields.
            string res = new string(ObjFieldGet(handler, FieldName));

			if(!string.IsNullOrEmpty(res))
				res = res.TrimEnd();

			return res;
		}

        public void Dispose()
        {
            DeleteDbfObj( handler );
        }

	}
}
