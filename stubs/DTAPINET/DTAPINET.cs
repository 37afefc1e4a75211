// Stand-in for the DVB-ASI card library DTAPINET: a simulated card in the process. Its scan lists
// four ASI ports (two bidirectional, one fixed input, one fixed output), and SetIoConfig changes a
// bidirectional port's direction so that the next scan shows it.
using System.Linq;

namespace DTAPINET
{
    public enum DTAPI_RESULT { DTAPI_OK = 0, DTAPI_E_NOT_ATTACHED = 1, DTAPI_E_INVALID_MODE = 2 }

    public class DtDeviceDesc
    {
        public int m_PciBusNumber;
        public int m_SlotNumber;
    }

    /// <summary>One hardware function (port) of a card.</summary>
    public class DtHwFuncDesc
    {
        public DtDeviceDesc m_DvcDesc = new DtDeviceDesc();
        public int m_Port;
        public int m_ChanType;      // 1 output, 2 input
        public int m_Flags;         // 2: bidirectional
    }

    public static class DtGlobal
    {
        internal static readonly DtHwFuncDesc[] Ports =
        {
            Port(1, 2, 2), Port(2, 1, 2), Port(3, 2, 0), Port(4, 1, 0)
        };

        static DtHwFuncDesc Port(int port, int chanType, int flags)
        {
            var f = new DtHwFuncDesc { m_Port = port, m_ChanType = chanType, m_Flags = flags };
            f.m_DvcDesc.m_PciBusNumber = 1;
            f.m_DvcDesc.m_SlotNumber = 4;
            return f;
        }

        /// <summary>Fills funcs with copies of the card's ports and sets count to how many there are.</summary>
        public static DTAPI_RESULT DtapiHwFuncScan(int max, ref int count, DtHwFuncDesc[] funcs)
        {
            lock (Ports)
            {
                count = Ports.Length;
                for (int i = 0; i < Ports.Length && i < max && i < funcs.Length; i++)
                {
                    DtHwFuncDesc p = Ports[i];
                    funcs[i] = Port(p.m_Port, p.m_ChanType, p.m_Flags);
                }
            }
            return DTAPI_RESULT.DTAPI_OK;
        }
    }

    public class DtDevice
    {
        private bool attached;

        public DTAPI_RESULT AttachToSlot(int bus, int slot)
        {
            attached = DtGlobal.Ports.Any(p => p.m_DvcDesc.m_PciBusNumber == bus && p.m_DvcDesc.m_SlotNumber == slot);
            return attached ? DTAPI_RESULT.DTAPI_OK : DTAPI_RESULT.DTAPI_E_NOT_ATTACHED;
        }

        /// <summary>Sets a bidirectional port to input (1) or output (2).</summary>
        public DTAPI_RESULT SetIoConfig(int port, int value)
        {
            if (!attached) return DTAPI_RESULT.DTAPI_E_NOT_ATTACHED;
            lock (DtGlobal.Ports)
            {
                DtHwFuncDesc p = DtGlobal.Ports.FirstOrDefault(f => f.m_Port == port);
                if (p == null || (p.m_Flags & 2) == 0 || (value != 1 && value != 2))
                    return DTAPI_RESULT.DTAPI_E_INVALID_MODE;
                p.m_ChanType = value == 1 ? 2 : 1;
            }
            return DTAPI_RESULT.DTAPI_OK;
        }

        public DTAPI_RESULT Detach()
        {
            attached = false;
            return DTAPI_RESULT.DTAPI_OK;
        }
    }
}
