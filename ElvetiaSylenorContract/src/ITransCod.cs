/*
 * Code lookup that must be disposed: Seek returns a bool, Get reads a named field, and the SetTag
 * methods pick the code tag.
 */
using System;

namespace Elvetia.Sylenor.Contract
{
    public interface ITransCod : IDisposable
    {
        void SetTagCodiceMw();

        void SetTagCodiceEs();

        void SetTagCodiceBrancaEs();

        void SetTagCodiceBrancaMW();

        bool Seek(string value);

        string Get(string FieldName);
    }
}
