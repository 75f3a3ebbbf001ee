/*
 * Pairs an in-memory stream with an Entry string; both start null.
 */
using System.IO;

namespace Beans
{
    public class PromemeoriaMailToken
    {
        public MemoryStream PromemmoriaStream { get; set; }

        public string Entry { get; set; }

    }
}
