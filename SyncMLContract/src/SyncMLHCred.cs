/*
 * Credential for the SyncML header: its kind (Trust, Basic or X509) and a data string.
 */
using System;

namespace SyncMLContract
{
    public enum SyncMLHCredType
    {
        Trust,
        Basic,
        X509
    }

    public class SyncMLHCred
    {
        public SyncMLHCredType Type { get; set; }

        public string Data { get; set; }
    }
}
