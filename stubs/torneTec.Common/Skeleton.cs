// Stand-in for host types of torneTec.Common: the members the library uses.

namespace torneTec.Common
{
    public enum ErrorsCOM
    {
        S_OK = 0
    }

}
