/*
 * Base class that records whether a derived object has been changed. It keeps a one-way modified
 * flag, set through SetModified only once recording is enabled, either by the constructor or later
 * through EnableRegister.
 */
using System;

namespace Beans.Beans
{
    public abstract class AbstractRegister
    {
        //true se la classe è stata modificata
        private bool _modified = false;
        //true se la registrazione è abilitata
        private bool _canRegister = false;
        /// <summary>
        /// By default recording is on from construction. Passing false means that setter calls made
        /// before EnableRegister leave Modified false.
        /// </summary>
        protected AbstractRegister(bool enableRegister = true)
        {
            if(enableRegister)
                EnableRegister();
        }
        //per la modifica degli attributi passando dai setter
        protected void SetModified()
        {
            // The flag only goes from false to true. Nothing here resets it, so Modified stays
            // true for the life of the object once set.
            if (_canRegister && !_modified) _modified = true;
        }
        //abilita la registrazione delle modifiche
        public void EnableRegister()
        {
            _canRegister = true;
        }

        /// <summary>
        /// Read-only from outside; only derived classes can change it, through SetModified.
        /// </summary>
        public Boolean Modified { get { return _modified; } }
    }
}
