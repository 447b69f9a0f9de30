/*
 * Flag set for input coupling; AC_COUPLED is its only nonzero bit.
 */
using System;

[Flags]
public enum Coupling {
    None = 0,
    AC_COUPLED = 0x1
}
