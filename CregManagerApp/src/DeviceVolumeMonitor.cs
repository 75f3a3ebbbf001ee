using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CregManagerApp
{
    /// <summary>
    /// Gestore degli eventi di inserimento e rimozione di un volume
    /// </summary>
    /// <param name="aMask">maschera delle unità del volume</param>
    public delegate void DeviceVolumeAction(int aMask);

    /// <summary>
    /// Ascolta i messaggi WM_DEVICECHANGE della finestra indicata e segnala l'arrivo e la rimozione
    /// dei volumi con la loro maschera delle unità. Sotto Mono questi messaggi non arrivano mai.
    /// </summary>
    public class DeviceVolumeMonitor : NativeWindow
    {
        private const int WM_DEVICECHANGE = 0x0219;
        private const int DBT_DEVICEARRIVAL = 0x8000;
        private const int DBT_DEVICEREMOVECOMPLETE = 0x8004;
        private const int DBT_DEVTYP_VOLUME = 0x00000002;

        [StructLayout(LayoutKind.Sequential)]
        private struct DEV_BROADCAST_VOLUME
        {
            public int dbcv_size;
            public int dbcv_devicetype;
            public int dbcv_reserved;
            public int dbcv_unitmask;
            public short dbcv_flags;
        }

        private readonly IntPtr fHandle;
        private bool fEnabled;

        public event DeviceVolumeAction OnVolumeInserted;
        public event DeviceVolumeAction OnVolumeRemoved;

        /// <summary>
        /// Eventi sollevati fuori dal ciclo dei messaggi della finestra
        /// </summary>
        public bool AsynchronousEvents { get; set; }

        public DeviceVolumeMonitor(IntPtr aHandle)
        {
            if (aHandle == IntPtr.Zero)
                throw new DeviceVolumeMonitorException("Handle della finestra non valido.");
            fHandle = aHandle;
        }

        /// <summary>
        /// Attiva o disattiva l'ascolto dei messaggi della finestra
        /// </summary>
        public bool Enabled
        {
            get { return fEnabled; }
            set
            {
                if (value == fEnabled)
                    return;
                if (value)
                    AssignHandle(fHandle);
                else
                    ReleaseHandle();
                fEnabled = value;
            }
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_DEVICECHANGE && m.LParam != IntPtr.Zero)
            {
                int evento = m.WParam.ToInt32();
                if (evento == DBT_DEVICEARRIVAL || evento == DBT_DEVICEREMOVECOMPLETE)
                {
                    var volume = (DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(m.LParam, typeof(DEV_BROADCAST_VOLUME));
                    if (volume.dbcv_devicetype == DBT_DEVTYP_VOLUME)
                        Solleva(evento == DBT_DEVICEARRIVAL ? OnVolumeInserted : OnVolumeRemoved, volume.dbcv_unitmask);
                }
            }
            base.WndProc(ref m);
        }

        private void Solleva(DeviceVolumeAction azione, int aMask)
        {
            if (azione == null)
                return;
            if (AsynchronousEvents)
                azione.BeginInvoke(aMask, azione.EndInvoke, null);
            else
                azione(aMask);
        }
    }
}
