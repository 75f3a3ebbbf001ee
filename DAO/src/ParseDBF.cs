/*
 * Reads a dBase file into a DataTable with one string column per field: the 32-byte header gives
 * the record count and the header and record lengths, each 32-byte field descriptor gives a name
 * and a width, and each record is sliced by those widths, decoded as code page 1252 and trimmed.
 */
using System;
using System.Data;
using System.IO;
using System.Text;

namespace DAO
{
    /// <summary>
    /// Lettura di un file dBase (III e successivi) in una DataTable: una colonna di testo per campo, valori senza spazi finali
    /// </summary>
    public static class ParseDBF
    {
        public static DataTable ReadDBF(string path, bool includiCancellati)
        {
            DataTable tabella = new DataTable(Path.GetFileNameWithoutExtension(path));
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                reader.ReadBytes(4);
                int numeroRecord = reader.ReadInt32();
                int lunghezzaHeader = reader.ReadInt16();
                int lunghezzaRecord = reader.ReadInt16();
                reader.ReadBytes(20);

                Encoding encoding = Encoding.GetEncoding(1252);
                // The descriptor count is the header length minus the 32 fixed bytes and the
                // terminator byte, divided by 32; for example (129 - 33) / 32 = 3 fields.
                int[] larghezze = new int[(lunghezzaHeader - 33) / 32];
                for (int i = 0; i < larghezze.Length; i++)
                {
                    byte[] campo = reader.ReadBytes(32);
                    // An early 0x0D terminator shrinks the array, so records are sliced only by
                    // the fields actually found.
                    if (campo[0] == 0x0D) { Array.Resize(ref larghezze, i); break; }
                    tabella.Columns.Add(encoding.GetString(campo, 0, 11).TrimEnd('\0', ' '));
                    larghezze[i] = campo[16];
                }

                reader.BaseStream.Seek(lunghezzaHeader, SeekOrigin.Begin);
                for (int r = 0; r < numeroRecord; r++)
                {
                    byte[] record = reader.ReadBytes(lunghezzaRecord);
                    if (record.Length < lunghezzaRecord) break;
                    if (record[0] == (byte)'*' && !includiCancellati) continue;
                    DataRow riga = tabella.NewRow();
                    // Byte 0 of a record is the deletion flag, so field data starts at 1.
                    int pos = 1;
                    for (int i = 0; i < larghezze.Length; i++)
                    {
                        riga[i] = encoding.GetString(record, pos, larghezze[i]).TrimEnd();
                        pos += larghezze[i];
                    }
                    tabella.Rows.Add(riga);
                }
            }
            return tabella;
        }
    }
}
