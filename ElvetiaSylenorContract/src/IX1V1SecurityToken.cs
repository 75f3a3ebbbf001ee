/*
 * Obsolete token contract holding username, creation and expiry times, assertion, value type and
 * request context; isValid takes a context and a caller-supplied time.
 */
using System;

namespace Elvetia.Sylenor.Contract
{
    [Obsolete("")]
    public interface IX1V1SecurityToken
    {
        string Username { get; set; }

        DateTime Created { get; set; }

        DateTime Expires { get; set; }

        string Assertion { get; set; }

        string ValueType { get; set; }

        string RequestContext { get; set; }

        bool isValid(string context, DateTime now);
    }
}
