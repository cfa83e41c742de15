/*
 * Lock modes as bit flags; Upgradeable (3) equals Read | Write.
 */
using System;

namespace Origin.Threading
{
    [Flags]
    public enum LockMode
    {
        None = 0, 
        Read = 1, 
        Write = 2, 
        Upgradeable = 3
    }
}
