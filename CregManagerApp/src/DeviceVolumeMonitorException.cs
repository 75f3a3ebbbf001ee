using System;

using Microsoft.Win32.SafeHandles;

namespace CregManagerApp
{
    public class DeviceVolumeMonitorException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the DeviceVolumeMonitorException class.
        /// </summary>
        /// <param name="aMessage">The message that describes the error.</param>
        public DeviceVolumeMonitorException(string aMessage) : base(aMessage) {}
    }
}
