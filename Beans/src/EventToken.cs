/*
 * Parses a pipe-separated tag into service, function and action strings, each left empty unless
 * parsing succeeds.
 */
using System;

namespace Beans
{
    public class EventToken
    {
        private string _service = string.Empty;
        private string _function = string.Empty;
        private string _action = string.Empty;

        bool isValid = false;

        public string service => _service;

        public string function => _function;

        public string action => _action;

        /// <summary>
        /// "a|b|c" gives service a, function b and action c. "a|b" or "a|b|c|d" returns early with
        /// all three empty, and a null TAG throws inside the try, is swallowed, and also leaves
        /// them empty.
        /// </summary>
        public EventToken(string TAG)
        {
            try
            {
                string[] event_tag = TAG.Split('|');
                if (event_tag.Length != 3)
                    return;

                _service = event_tag[0];
                _function = event_tag[1];
                _action = event_tag[2];
                isValid = true;
            }
            catch { }
        }

    }
}
