using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Linq.Expressions;
using static System.Convert;
namespace CalbeRen
{
    internal partial struct Int24 : IComparable, IComparable<Int24>, IEquatable<Int24>, IFormattable, IConvertible
    {
    }
}
